namespace Converter
{
	/// <summary>
	/// Contracts of the converter module, which implements them.
	/// </summary>
	public interface IConverterTrackCollectionAdder
	{
	}

	public interface IConverterService
	{
	}
}
