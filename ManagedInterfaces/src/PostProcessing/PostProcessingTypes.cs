namespace PostProcessing
{
	/// <summary>
	/// Contracts of the post-processing module, which implements and fills them.
	/// </summary>
	public interface IPostProcessing
	{
	}

	public class PPQJob
	{
	}
}
