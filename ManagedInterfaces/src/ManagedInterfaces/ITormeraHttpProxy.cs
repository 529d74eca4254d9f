/*
 * An IWebProxy that can also return its proxy setting as a string.
 */
using System.Net;

namespace ManagedInterfaces
{
	public interface ITormeraHttpProxy: IWebProxy
	{
		string getHttpProxyValue();
	}
}
