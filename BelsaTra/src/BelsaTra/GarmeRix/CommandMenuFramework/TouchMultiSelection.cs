/*
 * Keeps one shared state for multi-selection on touch across all registered ListBoxes. It counts
 * how many of them are visible, and IsVisible is true only in tablet mode with at least one
 * visible. A selection change in tablet mode schedules the element's first overlay menu to hide
 * and recomputes IsMultiSelectionEnabled. Changing that flag switches every registered ListBox
 * between Multiple and Extended selection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ManagedInterfaces;
using BelsaTra.Utils;

namespace BelsaTra.GarmeRix.CommandMenuFramework
{
  public class TouchMultiSelection : BindableObject
  {
    #region Fields

    private bool isMultiSelectionEnabled;
    /// <summary>
    /// Guards against reentry: clearing SelectedItems raises SelectionChanged, and without this
    /// flag UpdateIsMultiSelectionEnabled would run again in the middle of the switch.
    /// </summary>
    private bool isUpdating;
    private TimerWrapper timer = new TimerWrapper(2000);
    private List<ListBox> listBoxes = new List<ListBox>();
    private int visibleCounter = 0;

    #endregion

    #region Constructor

    private TouchMultiSelection()
    {
      // IsTabletMode and IsVisible both read TabletUtils, so both are announced again whenever the
      // tablet mode changes.
      TabletUtils.TabletModeChanged += (s, e) =>
      {
        Notify(nameof(IsTabletMode));
        Notify(nameof(IsVisible));
      };
    } 
    #endregion

    #region Public properties

    public static TouchMultiSelection Instance { get; } = new TouchMultiSelection();
            
    public int VisibleCounter
    {
      get { return visibleCounter; }
      set { SetAndNotify(ref visibleCounter, value, nameof(VisibleCounter), nameof(IsVisible)); }
    }

    public bool IsTabletMode => TabletUtils.IsTabletMode;

    public bool IsVisible => IsTabletMode && VisibleCounter > 0;

    public bool IsMultiSelectionEnabled
    {
      get { return isMultiSelectionEnabled; }
      set { if (SetAndNotify(ref isMultiSelectionEnabled, value)) IsMultiSelectionEnabledChanged(); }
    } 
    #endregion

    #region Helper methods

    private void IsMultiSelectionEnabledChanged()
    {
      isUpdating = true;
      try
      {
        foreach (var lb in listBoxes)
        {
          // Turning the flag off also clears every selection, and Extended mode restores normal
          // click selection.
          if (!isMultiSelectionEnabled)
          {
            lb.SelectedItems.Clear();
            lb.SelectionMode = SelectionMode.Extended;
          }
          else
            lb.SelectionMode = SelectionMode.Multiple;
        }
      }
      finally
      {
        isUpdating = false;
      }
    }

    internal void RegisterListBox(ListBox listBox)
    {
      listBoxes.Add(listBox);
      listBox.SelectionChanged += ListBox_SelectionChanged;
      listBox.IsVisibleChanged += ListBox_IsVisibleChanged;
      // Counts a ListBox that is already visible, because IsVisibleChanged reports only later
      // changes; UnregisterListBox subtracts it again on the same condition.
      if (listBox.IsVisible)
        VisibleCounter++;
    }

    internal void UnregisterListBox(ListBox listBox)
    {
      listBoxes.Remove(listBox);
      listBox.SelectionChanged -= ListBox_SelectionChanged;
      listBox.IsVisibleChanged -= ListBox_IsVisibleChanged;
      if (listBox.IsVisible)
        VisibleCounter--;
    }
            
    private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (IsTabletMode)
      {
        CommandMenu commandMenu = OverlayHelper.GetOverlayCommandMenu(sender as ListBox);
        // Reads only the first slot, OverlayCommandMenu, of the sending ListBox, and passes the
        // hide to the shared timer.
        timer.Schedule(() => OverlayHelper.Hide(commandMenu, sender as ListBox));
        UpdateIsMultiSelectionEnabled();
      }
    }

    private void ListBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if ((bool)e.NewValue)
        VisibleCounter++;
      else
        VisibleCounter--;
    }

    private void UpdateIsMultiSelectionEnabled()
    {
      if (isUpdating)
        return;
      isUpdating = true;
      // Example: selections of 2 and 0 turn the flag on; 0 and 0 turn it off; 1 and 0 leave it as
      // it is.
      if (listBoxes.All(l => l.SelectedItems.Count == 0))
        IsMultiSelectionEnabled = false;
      else if (listBoxes.Any(l => l.SelectedItems.Count > 1))
        IsMultiSelectionEnabled = true;
      isUpdating = false;
    } 
    #endregion
  }
}
