using System.Windows.Controls;

namespace BelsaTra.GarmeRix
{
    /// <summary>
    /// The library's text box; in-place editing looks for it by its exact type.
    /// </summary>
    public class WPFTextBox : TextBox
    {
    }
}
