/*
 * Attaches command menus to elements through five numbered attached slots and one attached
 * collection, and records for each menu, in an attached property on the menu itself, one wrapper
 * per element it is attached to. Setting a slot or replacing the collection unregisters the old
 * menu, which disposes its wrapper and removes it, and then registers the new menu with a wrapper
 * from CommandMenuWrapperFactory. Hide and GetAdornedElement find the wrapper again by menu and
 * element. The alignment, margin and PropertiesSelector properties only store values for other
 * code to read.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace BelsaTra.GarmeRix.CommandMenuFramework
{
  public class OverlayHelper
  {
    #region DependencyProperties

    /// <summary>
    /// Private, so wrappers can only be reached through the methods below; the value lives on the
    /// CommandMenu, not on the element.
    /// </summary>
    private static readonly DependencyProperty CommandMenuWrapperCollectionProperty = DependencyProperty.RegisterAttached(
      "CommandMenuWrapperCollection", typeof(CommandMenuWrapperCollection), typeof(OverlayHelper));

    internal static CommandMenuWrapperCollection GetCommandMenuWrappers(CommandMenu commandMenu)
    { 
      // The collection is created on first access and stored on the menu, so every later call for
      // the same menu gets the same instance.
      CommandMenuWrapperCollection wrapperCollection = (CommandMenuWrapperCollection)commandMenu.GetValue(CommandMenuWrapperCollectionProperty);
      if (wrapperCollection == null)
      {
        wrapperCollection = new CommandMenuWrapperCollection();
        commandMenu.SetValue(CommandMenuWrapperCollectionProperty, wrapperCollection);
      }
      return wrapperCollection;
    }

    private static CommandMenuWrapper GetCommandMenuWrapper(CommandMenu commandMenu, FrameworkElement parent)
    {
      // Wrappers are keyed by element alone, so one menu has at most one entry per element,
      // whichever slot or collection registered it.
      return GetCommandMenuWrappers(commandMenu)[parent];
    }

    private static void SetCommandMenuWrapper(CommandMenu commandMenu, FrameworkElement parent, CommandMenuWrapper value)
    {
      GetCommandMenuWrappers(commandMenu)[parent] = value;
    }

    #endregion

    #region OverlayCommandMenu

    /// <summary>
    /// All five numbered slots share OverlayCommandMenuChanged and behave the same way; they differ
    /// only in that an element can hold up to five menus this way.
    /// </summary>
    public static readonly DependencyProperty OverlayCommandMenuProperty = DependencyProperty.RegisterAttached(
      "OverlayCommandMenu", typeof(CommandMenu), typeof(OverlayHelper),
      new PropertyMetadata(null, OverlayCommandMenuChanged));

    public static CommandMenu GetOverlayCommandMenu(DependencyObject obj)
    {
      return (CommandMenu)obj.GetValue(OverlayCommandMenuProperty);
    }

    public static void SetOverlayCommandMenu(DependencyObject obj, CommandMenu value)
    {
      obj.SetValue(OverlayCommandMenuProperty, value);
    }

    // --------------------------------------

    private static void OverlayCommandMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // The old menu is unregistered before the new one is registered. On the first assignment
      // OldValue is null, and UnregisterCommandMenu returns at once.
      UnregisterCommandMenu(d, e.OldValue as CommandMenu);
      RegisterCommandMenu(d, e.NewValue as CommandMenu);
    }
    #endregion

    #region OverlayCommandMenu2

    public static readonly DependencyProperty OverlayCommandMenu2Property = DependencyProperty.RegisterAttached(
      "OverlayCommandMenu2", typeof(CommandMenu), typeof(OverlayHelper),
      new PropertyMetadata(null, OverlayCommandMenuChanged));

    public static CommandMenu GetOverlayCommandMenu2(DependencyObject obj)
    {
      return (CommandMenu)obj.GetValue(OverlayCommandMenu2Property);
    }

    public static void SetOverlayCommandMenu2(DependencyObject obj, CommandMenu value)
    {
      obj.SetValue(OverlayCommandMenu2Property, value);
    }
    #endregion

    #region OverlayCommandMenu3

    public static readonly DependencyProperty OverlayCommandMenu3Property = DependencyProperty.RegisterAttached(
      "OverlayCommandMenu3", typeof(CommandMenu), typeof(OverlayHelper),
      new PropertyMetadata(null, OverlayCommandMenuChanged));

    public static CommandMenu GetOverlayCommandMenu3(DependencyObject obj)
    {
      return (CommandMenu)obj.GetValue(OverlayCommandMenu3Property);
    }

    public static void SetOverlayCommandMenu3(DependencyObject obj, CommandMenu value)
    {
      obj.SetValue(OverlayCommandMenu3Property, value);
    }
    #endregion

    #region OverlayCommandMenu4

    public static readonly DependencyProperty OverlayCommandMenu4Property = DependencyProperty.RegisterAttached(
      "OverlayCommandMenu4", typeof(CommandMenu), typeof(OverlayHelper),
      new PropertyMetadata(null, OverlayCommandMenuChanged));

    public static CommandMenu GetOverlayCommandMenu4(DependencyObject obj)
    {
      return (CommandMenu)obj.GetValue(OverlayCommandMenu4Property);
    }

    public static void SetOverlayCommandMenu4(DependencyObject obj, CommandMenu value)
    {
      obj.SetValue(OverlayCommandMenu4Property, value);
    }
    #endregion

    #region OverlayCommandMenu5

    public static readonly DependencyProperty OverlayCommandMenu5Property = DependencyProperty.RegisterAttached(
      "OverlayCommandMenu5", typeof(CommandMenu), typeof(OverlayHelper),
      new PropertyMetadata(null, OverlayCommandMenuChanged));

    public static CommandMenu GetOverlayCommandMenu5(DependencyObject obj)
    {
      return (CommandMenu)obj.GetValue(OverlayCommandMenu5Property);
    }

    public static void SetOverlayCommandMenu5(DependencyObject obj, CommandMenu value)
    {
      obj.SetValue(OverlayCommandMenu5Property, value);
    }
    #endregion

    #region AdditionalCommandMenus

    /// <summary>
    /// A collection alternative to the numbered slots. A replacement of the whole collection is
    /// handled here; once assigned, the collection registers and unregisters the menus added to
    /// or removed from it.
    /// </summary>
    public static readonly DependencyProperty AdditionalCommandMenusProperty = DependencyProperty.RegisterAttached(
        "AdditionalCommandMenus", typeof(CommandMenuCollection), typeof(OverlayHelper),
      new PropertyMetadata(null, AdditionalCommandMenusChanged));

    /// <summary>
    /// When no collection is set yet, one is created and stored through SetAdditionalCommandMenus.
    /// That runs AdditionalCommandMenusChanged with an empty collection, which registers nothing
    /// but sets Owner to this element.
    /// </summary>
    public static CommandMenuCollection GetAdditionalCommandMenus(DependencyObject obj)
    {
      CommandMenuCollection value = (CommandMenuCollection)obj.GetValue(AdditionalCommandMenusProperty);
      if (value == null)
      {
        value = new CommandMenuCollection();
        SetAdditionalCommandMenus(obj, value);
      }
      return value;
    }

    public static void SetAdditionalCommandMenus(DependencyObject obj, CommandMenuCollection value)
    {
      obj.SetValue(AdditionalCommandMenusProperty, value);
    }

    private static void AdditionalCommandMenusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // A null old or new value is replaced by an empty collection, so the loop simply runs zero
      // times.
      foreach (CommandMenu oldItem in (e.OldValue as CommandMenuCollection)?.OfType<CommandMenu>() ?? new CommandMenuCollection())
        UnregisterCommandMenu(d, oldItem);
      foreach (CommandMenu newItem in (e.NewValue as CommandMenuCollection)?.OfType<CommandMenu>() ?? new CommandMenuCollection())
        RegisterCommandMenu(d, newItem);
      // Owner is moved only after the explicit loops, so the items already in the new collection
      // are registered here once. With Owner null, later inserts into the old collection reach
      // RegisterCommandMenu with a null element, which returns without doing anything.
      if (e.OldValue is CommandMenuCollection oldCollection)
        oldCollection.Owner = null;
      if (e.NewValue is CommandMenuCollection newCollection)
        newCollection.Owner = d;
    }
    #endregion

    #region HorizontalAlignment

    /// <summary>
    /// Defaults to Center when no value is set; VerticalAlignment below does the same, and Margin
    /// defaults to a zero Thickness.
    /// </summary>
    public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.RegisterAttached(
     "HorizontalAlignment", typeof(HorizontalAlignment), typeof(OverlayHelper),
     new PropertyMetadata(HorizontalAlignment.Center));

    public static HorizontalAlignment GetHorizontalAlignment(DependencyObject obj)
    {
      return (HorizontalAlignment)obj.GetValue(HorizontalAlignmentProperty);
    }

    public static void SetHorizontalAlignment(DependencyObject obj, HorizontalAlignment value)
    {
      obj.SetValue(HorizontalAlignmentProperty, value);
    }
    #endregion

    #region VerticalAlignment

    public static readonly DependencyProperty VerticalAlignmentProperty = DependencyProperty.RegisterAttached(
      "VerticalAlignment", typeof(VerticalAlignment), typeof(OverlayHelper),
     new PropertyMetadata(VerticalAlignment.Center));

    public static VerticalAlignment GetVerticalAlignment(DependencyObject obj)
    {
      return (VerticalAlignment)obj.GetValue(VerticalAlignmentProperty);
    }

    public static void SetVerticalAlignment(DependencyObject obj, VerticalAlignment value)
    {
      obj.SetValue(VerticalAlignmentProperty, value);
    }
    #endregion

    #region Margin

    public static readonly DependencyProperty MarginProperty = DependencyProperty.RegisterAttached(
      "Margin", typeof(Thickness), typeof(OverlayHelper), new PropertyMetadata(new Thickness()));

    public static Thickness GetMargin(DependencyObject obj)
    {
      return (Thickness)obj.GetValue(MarginProperty);
    }

    public static void SetMargin(DependencyObject obj, Thickness value)
    {
      obj.SetValue(MarginProperty, value);
    }
    #endregion

    #region PropertiesSelector

    /// <summary>
    /// Has no default value and no change callback; it is stored for readers elsewhere.
    /// </summary>
    public static readonly DependencyProperty PropertiesSelectorProperty = DependencyProperty.RegisterAttached(
        "PropertiesSelector", typeof(CmfPropertiesSelector), typeof(OverlayHelper));

    public static CmfPropertiesSelector GetPropertiesSelector(DependencyObject obj)
    {
      return (CmfPropertiesSelector)obj.GetValue(PropertiesSelectorProperty);
    }

    public static void SetPropertiesSelector(DependencyObject obj, CmfPropertiesSelector value)
    {
      obj.SetValue(PropertiesSelectorProperty, value);
    }
    #endregion

    // ---------------------------------------------------------------

    internal static void RegisterCommandMenu(DependencyObject d, CommandMenu commandMenu)
    { 
      FrameworkElement parent = d as FrameworkElement;
      // A null menu, as passed when a slot is cleared or the collection was empty, makes the call
      // do nothing.
      if (commandMenu == null || d == null)
        return;
      // A new wrapper replaces any existing entry for this element, which is disposed first.
      GetCommandMenuWrapper(commandMenu, parent)?.Dispose();
      SetCommandMenuWrapper(commandMenu, parent, CommandMenuWrapperFactory.Create(parent, commandMenu));
    }

    internal static void UnregisterCommandMenu(DependencyObject d, CommandMenu commandMenu)
    {
      // The wrapper collection is looked up after the null check, because GetCommandMenuWrappers
      // calls GetValue on the menu.
      if (commandMenu == null)
        return;
      // The wrapper is disposed and dropped from the menu's collection.
      GetCommandMenuWrapper(commandMenu, d as FrameworkElement)?.Dispose();
      GetCommandMenuWrappers(commandMenu).Remove(d as FrameworkElement);
    }

    // ---------------------------------------------------------------

    public static void Hide(CommandMenu commandMenu, FrameworkElement parent)
    {
      // Only the wrapper for this particular element is hidden; wrappers the same menu has on
      // other elements stay as they are.
      GetCommandMenuWrapper(commandMenu, parent)?.Hide();
    }

    public static FrameworkElement GetAdornedElement(CommandMenu commandMenu, FrameworkElement parent = null)
    {
      // With no element given, the menu's wrapper collection chooses the wrapper through
      // LastVisibleWrapper; with an element, that element's own wrapper is used. Either way, the
      // result is null when no wrapper is found.
      if (parent == null)
        return GetCommandMenuWrappers(commandMenu)?.LastVisibleWrapper?.AdornedElement;
      else
        return GetCommandMenuWrapper(commandMenu, parent)?.AdornedElement;
    }
  }
}
