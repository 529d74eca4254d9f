/*
 * The base impediment, with a requester, a numeric id and a Processed call that takes a solved
 * flag.
 */
using System;
namespace PluginsManager
{
	public interface IManagedImpediment : IDisposable
	{
		string requester { get; }
		int id { get; }
		void Processed(Boolean bSolvedOk);
	}
}
