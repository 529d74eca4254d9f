/*
 * Player and embedded-browser helpers: TV playing and stream testing, followed by page, scroll and
 * zoom control, where a string ID names each browser.
 */
using System;

namespace ManagedInterfaces
{
	public interface IGlobalPlayerCLIHelper
	{
		bool PlayTV(String stationURL, bool isFlash, String stationName, System.Windows.Int32Rect? playScrollInfo, bool bZoomedIn);
		bool TestTV(String stationURL);
		/// <summary>
		/// The test result comes back both as the return value and through the isWMV out parameter.
		/// </summary>
		bool IsTestDone(out bool isWMV);
		void CancelTest();

		bool ShowPageInScrollBrowser(string browserID, string url);
		int GetScrollMax(string browserID);
		void ActionAfterBrowserScrollSizeChange(string browserID, System.Action action);
		void ActionAfterBrowserScrollPositionChange(string browserID, System.Action action);
		void ActionAfterBrowserCreationFinished(string browserID, System.Action action);

		void ScrollToY(string browserID, int Y);

		void SetGUIZoom(string browserID, int zoom);

		int GetScrollPos(string browserID);

		void SetExtraBorderColor(string browserID, int red, int green, int blue);
	}
}
