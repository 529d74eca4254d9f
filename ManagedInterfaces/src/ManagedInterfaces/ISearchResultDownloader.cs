/*
 * A single call that starts downloading a sequence of search-link entries.
 */
using System.Collections.Generic;
using System.Windows;

namespace ManagedInterfaces
{
	public interface ISearchResultDownloader
	{
		void start_Download(IEnumerable<DownloadingSearchLinkData> downloaderData);
	}
}
