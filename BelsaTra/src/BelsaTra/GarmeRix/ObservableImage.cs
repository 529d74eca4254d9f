using System.Windows;
using System.Windows.Controls;

namespace BelsaTra.GarmeRix
{
	//C# implementation to create an Image class with Source dependency property with OnSourceChanged event provided:
	public class ObservableImage : Image
	{
		//SourceChanged event
		public static readonly RoutedEvent SourceChangedEvent;

		/// <summary>
		/// Registers the event and hooks Source changes for this type only; plain Image is
		/// unaffected.
		/// </summary>
		static ObservableImage()
		{
			//Create SourceChanged event
			SourceChangedEvent = EventManager.RegisterRoutedEvent("SourceChanged", RoutingStrategy.Direct,
							typeof(RoutedEventHandler), typeof(ObservableImage));

			//Override the metadata of Image's SourceProperty
			SourceProperty.OverrideMetadata(typeof(ObservableImage),
					new FrameworkPropertyMetadata(SourcePropertyChanged));
		}

		public event RoutedEventHandler SourceChanged
		{
			add { AddHandler(SourceChangedEvent, value); }
			remove { RemoveHandler(SourceChangedEvent, value); }
		}

		/// <summary>
		/// Raised on every Source change, including a change to null.
		/// </summary>
		private static void SourcePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			if (obj is Image image)
			{
				// Direct routing: only handlers on this image receive it, and it does not bubble.
				image.RaiseEvent(new RoutedEventArgs(SourceChangedEvent));
			}
		}
	}
}
