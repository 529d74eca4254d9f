using System.Collections.Generic;
using System.Windows;

namespace ManagedInterfaces
{
	/// <summary>
	/// Registered per executor id through ITormeraSettings, so command lines can be routed to the
	/// right module.
	/// </summary>
	public interface ICommandLineExecutor
	{
		/// <summary>
		/// Executes command line in the application where the instance is valid.
		/// </summary>
		/// <param name="commandLineParameters">command line parameters</param>
		/// <param name="wasInitiatedByOtherInstance">true, when main app executes command line from another tormera instance, the application parameters were set by user interface</param>
		/// <returns></returns>
		int ExecuteCommandLine(List<string> commandLineParameters, bool wasInitiatedByOtherInstance);
	}

	/// <summary>
	/// Hooks the options dialog calls when it loads and when the user confirms.
	/// </summary>
	public interface ITormeraOptionsBusinessLogic
	{
		void onLoaded();
		/// <summary>
		/// The flag tells whether the user should be asked before the application restarts.
		/// </summary>
		void onOK(bool askForRestart);
	}


	/// <summary>
	/// Pages are supplied through initPages; showDialog then runs the dialog with the given
	/// business logic.
	/// </summary>
	public interface ITormeraOptionsDialog
	{
		bool showDialog(ITormeraOptionsBusinessLogic bl);
		void initPages(IEnumerable<IOptionsPage> pages);
		void restartRequiredFromOptionsPage();
	}
}
