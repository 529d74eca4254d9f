/*
 * Exposes the captcha address for reading and takes the solution as write-only.
 */
namespace PluginsManager
{
	public interface ICaptchaImpediment : IManagedImpediment
	{
		string captchaUri { get; }
		string solution { set; }
	}
}
