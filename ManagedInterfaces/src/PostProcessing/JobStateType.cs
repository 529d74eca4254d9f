/*
 * Job states numbered 0 to 3, with idle first as the zero default.
 */
namespace PostProcessing
{
	public enum JobStateType
	{
		StateIdle = 0,
		StateActive,
		StateFailed,
		StateFinished
	};
}
