/*
 * A single parameterless hook for setting up or updating component data; it returns nothing.
 */
namespace ManagedInterfaces
{
	public interface IComponentThreadSafeOperations
	{
		void InitOrUpdateComponentDataOnMyThread();
	}
}
