/*
 * Per-dialog display bookkeeping keyed by an Int32 dialog class. The display count and
 * already-displayed values also take the caption and text, while the don't-show checkbox value
 * takes only the class.
 */
using System;

namespace ManagedInterfaces
{
	public interface IDialogClassesConfig
	{
		void SetDontShowCheckboxValue(Int32 dialogClass, Boolean newValue);

		Int32 GetDialogClassPopupHintDisplayCount(Int32 dialogClass, String caption, String text);
		void SetDialogClassPopupHintDisplayCount(Int32 dialogClass, String caption, String text, Int32 displayCount);

		Boolean IsDialogClassAlreadyDisplayed(Int32 dialogClass, String caption, String text);
		void SetDialogClassAlreadyDisplayed(Int32 dialogClass, String caption, String text, Boolean alreadyDisplayed);
	}
}
