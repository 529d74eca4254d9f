/*
 * The credentials and the save choice are write-only; of this interface's own members, only
 * isRetry can be read.
 */
namespace PluginsManager
{
	public interface ILoginImpediment : IManagedImpediment
	{
		string username { set; }
		string password { set; }
		bool isRetry { get; }
		bool shouldSave { set; }
	}
}
