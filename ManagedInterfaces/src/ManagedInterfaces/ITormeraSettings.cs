/*
 * Exposes objects as raw IntPtr values, and accepts command-line executors registered under an
 * integer id.
 */
using System;

namespace ManagedInterfaces
{
	public interface ITormeraSettings
	{
		IntPtr getUnmanagedInterfacesSetter();
		IntPtr getUnmanagedRSConfig();
		IntPtr getUnmanagedModuleInfo();
		IntPtr getTranslatableStrings();

		void SetLanguageInDll(int moduleId);

		void RegisterCommandLineExecutor(ICommandLineExecutor executor, int executorId);
	}
}
