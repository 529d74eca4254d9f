/*
 * A monitor with Start, Stop and one listener, which receives the current source keys as strings.
 */
using System.Collections.Generic;

namespace ManagedInterfaces
{
	public interface IOpenedSourcesMonitorListenerCS
	{
		void OnStateChanged(List<string> SourceKeys);
	}

	public interface IOpenedSourcesMonitorCS
	{
		void Start();
		void Stop();
		void SetListener(IOpenedSourcesMonitorListenerCS listener);
	}
}
