/*
 * A service locator that hands out the application's components through getters. Twelve of them
 * match the setters on InterfacesCollector. getTormeraManager, getTormeraKernel and
 * getGlobalPlayerCLIHelper have no setter there, and getTormeraManager returns a raw IntPtr handle
 * rather than a managed object.
 */
using CaptureCore;
using Converter;
using PostProcessing;

namespace ManagedInterfaces
{
	public interface ITormeraInterfaces
	{
		/// <summary>
		/// return handle of MFC TormeraManager app
		/// </summary>
		/// <returns>handle of MFC TormeraManager app</returns>
		System.IntPtr getTormeraManager();

		ITormeraKernel getTormeraKernel();
		IAutoRipper4TrackCutRealignmentManager getAutoRipper4TrackCutRealignmentManager();
		IPostProcessing getPostProcessing();
		ICaptureCoreManaged getCaptureCoreManaged();
		IMusicOrganizerManaged getMusicOrganizerManaged();
		IFeaturesValidator getFeaturesValidator();
		ILicenseManager getLicenseManager();
		IGlobalPlayerCLIHelper getGlobalPlayerCLIHelper();
		ITormeraLogin getTormeraLogin();
		IMediaDetector getMediaDetector();
		ISearchResultDownloader getSearchResultDownloader();
		IConverterTrackCollectionAdder getConverterTrackCollectionAdder();
		IConverterService getConverterService();
		IAdaptiveStreamingJoiner getAdaptiveStreamingJoiner();
	}
}
