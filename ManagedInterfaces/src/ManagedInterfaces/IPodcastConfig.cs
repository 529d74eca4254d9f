/*
 * Podcast settings; the folder is read-only and the language values are read-write.
 */
namespace ManagedInterfaces
{
	public interface IPodcastConfig
	{
		string PodcastFolder { get; }
		string PrimaryLanguage { get; set; }
		bool IsSecondaryLanguageActive { get; set; }
		string SecondaryLanguage { get; set; }
	}
}
