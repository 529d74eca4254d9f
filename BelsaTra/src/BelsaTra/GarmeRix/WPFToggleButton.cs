using System.Windows.Controls.Primitives;

namespace BelsaTra.GarmeRix
{
    /// <summary>
    /// The library's toggle button, base of WPFDropDownToggleButton.
    /// </summary>
    public class WPFToggleButton : ToggleButton
    {
    }
}
