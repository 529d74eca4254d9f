using System.Windows;
using BelsaTra.GarmeRix;
using ManagedInterfaces;

namespace Example
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            MainWindow = new MainWindow();
            // The tab brushes are read from the main window's resources, so the window comes first.
            SkinHelper.LoadSkin("a2019dark01");
            SkinHelper.UpdateSelectedTabBrushes(TormeraTabs.music);
            MainWindow.Show();
        }
    }
}
