/*
 * Only startJoin takes an item; the other members take no arguments and act on the current join.
 */
namespace ManagedInterfaces
{
	public interface IAdaptiveStreamingJoiner
	{
		bool startJoin(CaptureCore.CaptureCoreTormeraItemBase item);
        void stopCurrentJoin();
        int getJoinProgress();
        bool isCurrentJoinReady();
        AdaptiveStreamingJoinResult getCurrentJoinResult();

	}
}
