/*
 * An options page built on IUnmanagedDialogWrapper; pageCannotBeClosed gives its reason as an out
 * string.
 */
namespace ManagedInterfaces
{
	public interface IOptionsPage
		: IUnmanagedDialogWrapper
	{
		EMfcOptionsPages getType();
		void setActive(bool value);
		bool pageCannotBeClosed(out string message);
		void refreshPage();
	}
}
