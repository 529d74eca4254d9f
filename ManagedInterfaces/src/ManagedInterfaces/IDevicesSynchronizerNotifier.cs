/*
 * A callback that takes a device description as an XML string and answers with a bool.
 */
namespace ManagedInterfaces
{
	public interface IDevicesSynchronizerNotifier
	{
		bool devicesSynchronizerKeepLocal(string deviceXML);
	}
}
