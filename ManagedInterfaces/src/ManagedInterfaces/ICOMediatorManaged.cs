/*
 * Couples the initiator and disturber given to its two setters; FinalizeCO takes no operation
 * type, unlike InitiateCO.
 */
namespace ManagedInterfaces
{
	public interface ICOMediatorManaged
	{
		void SetInitiator(ICOInitiatorManaged initiator);
		void SetDisturber(ICODisturberManaged disturber);
		bool InitiateCO(CriticalOperationType coType);
		bool FinalizeCO();
		bool AllowDisturbingCO(bool silent);
		bool IsCOInProgress();
		void RegisterDisturber();
		void UnregisterDisturber();
	}
}
