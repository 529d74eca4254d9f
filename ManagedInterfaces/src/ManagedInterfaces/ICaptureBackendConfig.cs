/*
 * A read-only update switch and address; neither can be changed through this interface.
 */
namespace ManagedInterfaces
{
	public interface ICaptureBackendConfig
	{
		bool UpdateEnabled { get; }
		string UpdateUrl { get; }
	}
}
