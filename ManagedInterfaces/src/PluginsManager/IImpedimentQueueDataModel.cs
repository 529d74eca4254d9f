/*
 * A disposable queue of impediments; RemoveImpediment takes an IManagedImpediment id and a solved
 * flag.
 */
using System;

namespace PluginsManager
{
	public interface IImpedimentQueueDataModel : IDisposable
	{
		void Init();
		MTObservableCollection<IManagedImpediment> impediments { get; }
		void RemoveImpediment(int id, bool bSolvedOk);
		void Refresh();
	}
}
