/*
 * Contract for a local player plugin. A single listener, set and removed without arguments,
 * receives state changes. The state can be read as an enum or as localized text chosen by a
 * language string.
 */
using System;

namespace ManagedInterfaces
{
	public interface ILocalPlayerPluginStateListener
	{
		void OnStateChanged(EnumPluginState state);
	}

	/// <summary>
	/// Two groups cover the same ten states. Plain texts run from 0 to 9 and dialog texts from 100
	/// to 109, so a dialog key is its plain key plus 100; StateNotInstalled, for example, is 1 and
	/// 101. Prestopping, at 110, exists only as dialog text.
	/// </summary>
	public enum EnumPluginTextKey
	{
		ePluginText_StateUnknown = 0,
		ePluginText_StateNotInstalled,
		ePluginText_StateNotRunning,
		ePluginText_StateRunningNoncontrolled,
		ePluginText_StateStarting,
		ePluginText_StateStopping,
		ePluginText_StateRunningControlled,
		ePluginText_StateNotAvailable,
		ePluginText_StateNotAvailableKnownReason,
		ePluginText_StateNotAvailableUnknownReason,

		ePluginDialogText_StateUnknown = 100,
		ePluginDialogText_StateNotInstalled,
		ePluginDialogText_StateNotRunning,
		ePluginDialogText_StateRunningNoncontrolled,
		ePluginDialogText_StateStarting,
		ePluginDialogText_StateStopping,
		ePluginDialogText_StateRunningControlled,
		ePluginDialogText_StateNotAvailable,
		ePluginDialogText_StateNotAvailableKnownReason,
		ePluginDialogText_StateNotAvailableUnknownReason,
		ePluginDialogText_StatePrestopping
	}

	public interface ILocalPlayerPluginManaged
	{
		void SetListener(ILocalPlayerPluginStateListener cb);
		void RemoveListener();
		EnumPluginState GetCurrentState();
		String GetCurrentStateAsText(String language);
		String GetCurrentStateAsDialogText(String language);
		String GetDialogText(EnumPluginTextKey key, String language);
		void Connect();
		void Disconnect();

		String GetName();

		UInt32 GetPluginId();

		Boolean IsAutoload { get; set; }
	}
}
