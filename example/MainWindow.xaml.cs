using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BelsaTra.GarmeRix.CommandMenuFramework;
using SolneTor;

namespace Example
{
    /// <summary>
    /// A list of tracks with a command menu for the hovered track, or for the selected tracks when
    /// it is one of them: Play as an overlay button for one track, Remove in the flyout and on
    /// Ctrl+D while the overlay shows.
    /// </summary>
    public partial class MainWindow : Window
    {
        public static readonly RoutedCommand Play = new RoutedCommand();
        public static readonly RoutedCommand Remove = new RoutedCommand();

        private readonly ObservableCollection<ItemDisplayData> items = new ObservableCollection<ItemDisplayData>
        {
            new ItemDisplayData { Artist = "Nora Vale", Title = "Harbour Lights", TrackNumber = "1" },
            new ItemDisplayData { Artist = "Nora Vale", Title = "Paper Boats", TrackNumber = "2" },
            new ItemDisplayData { Artist = "The Quiet Hours", Title = "Long Way Home" },
            new ItemDisplayData { Title = "Untitled Demo" }
        };

        public MainWindow()
        {
            InitializeComponent();
            tracks.ItemsSource = items;
        }

        private void Play_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            List<object> related = (List<object>)e.Parameter;
            foreach (ItemDisplayData item in items)
                item.IsPlaying = related.Contains(item);
        }

        private void Remove_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (ItemDisplayData item in ((List<object>)e.Parameter).OfType<ItemDisplayData>().ToList())
                items.Remove(item);
        }
    }

    public class SingleTrackFilter : SingleItemFilter<ItemDisplayData>
    {
    }
}
