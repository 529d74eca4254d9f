/*
 * Receives the major components through twelve setters, one per component. Each setter has a
 * matching getter on ITormeraInterfaces, which also exposes three components that are not set
 * here.
 */
using System;

namespace ManagedInterfaces
{
	public interface InterfacesCollector
	{
		void setAutoRipper4TrackCutRealignmentManager(IAutoRipper4TrackCutRealignmentManager ripper);
		/// <summary>
		/// Uses fully qualified PostProcessing, CaptureCore and Converter types, because this file
		/// imports only System.
		/// </summary>
		void setPostProcessing(PostProcessing.IPostProcessing postProcessing);
		void setCaptureCoreManaged(CaptureCore.ICaptureCoreManaged captureCoreManaged);
		void setMusicOrganizerManaged(IMusicOrganizerManaged mobl);
		void setFeaturesValidator(IFeaturesValidator featuresValidator);
		void setLicenseManager(ILicenseManager lm);
		void setTormeraLogin(ITormeraLogin al);
		void setMediaDetector(IMediaDetector mediaDetector);
		void setConverterTrackCollectionAdder(Converter.IConverterTrackCollectionAdder trackCollectionAdder);
		void setConverterService(Converter.IConverterService converterService);
		void setSearchResultDownloader(ISearchResultDownloader srd);
		void setAdaptiveStreamingJoiner(IAdaptiveStreamingJoiner value);
	}
}
