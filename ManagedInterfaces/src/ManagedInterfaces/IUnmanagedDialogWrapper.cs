/*
 * Creates a dialog under a parent window handle and returns an IntPtr; a second call destroys the
 * dialog.
 */
using System;

namespace ManagedInterfaces
{
	public interface IUnmanagedDialogWrapper
	{
		IntPtr createDialog(IntPtr hwnd);
		void destroyDialog();
	}
}
