namespace ManagedInterfaces
{
	/// <summary>
	/// A component whose activity may disturb a critical operation; the mediator asks it and
	/// reports each operation's start and end.
	/// </summary>
	public interface ICODisturberManaged
	{
		/// <summary>
		/// Defines if a disturber is really disturbing
		/// in respect to current and past activities
		/// </summary>
		bool isDisturbing(CriticalOperationType coType);
		
		/// <summary>
		/// Feedback from the COMediator that indicates
		/// that the given critical operation has been initiated
		/// </summary>
		void onCOInitiated(CriticalOperationType coType);
		
		/// <summary>
		/// Feedback from the COMediator that indicates
		/// that the given critical operation has been finalized
		/// </summary>
		void onCOFinalized(CriticalOperationType coType);
	}
}
