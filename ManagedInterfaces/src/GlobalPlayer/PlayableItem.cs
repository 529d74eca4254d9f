using ManagedInterfaces;

namespace GlobalPlayer
{
    /// <summary>
    /// An item the global player can play; base of every display item.
    /// </summary>
    public class PlayableItem : BindableObject
    {
        protected bool isPlaying;
        private string defaultHeadline;

        public PlayableItem()
        {
        }

        /// <summary>
        /// Calls onPlayingStateChanged only when the state really changed.
        /// </summary>
        public bool IsPlaying
        {
            get { return isPlaying; }
            set
            {
                if (SetAndNotify(ref isPlaying, value, "IsPlaying"))
                    onPlayingStateChanged();
            }
        }

        protected virtual void onPlayingStateChanged()
        {
        }

        public string DefaultHeadline
        {
            get { return defaultHeadline; }
            set { SetAndNotify(ref defaultHeadline, value, "DefaultHeadline", "Headline"); }
        }

        public virtual string Headline
        {
            get { return DefaultHeadline; }
        }
    }
}
