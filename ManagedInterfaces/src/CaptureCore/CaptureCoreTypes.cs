namespace CaptureCore
{
	/// <summary>
	/// Types of the capture core contracts; the capture module implements and fills them.
	/// </summary>
	public class CaptureCoreTormeraItemBase
	{
	}

	public interface ICaptureCoreManaged
	{
	}
}
