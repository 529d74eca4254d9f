/*
 * Switches the application's skin resource dictionary and keeps a set of tab-colour brushes live
 * through data binding. LoadSkin removes the brush resources it set before, swaps the merged skin
 * dictionary, stores the skin name in lower case, then rebinds those brushes to the BindableColors
 * singleton and re-reads the size thresholds. The stored name gates each later colour update, so
 * nothing changes colour until LoadSkin has run. A colour change goes through BindableColors:
 * setting one of its properties raises PropertyChanged, and each brush bound to that property
 * updates in place without being replaced. Image accent colours are computed through a shared
 * SingleTaskScheduler and written straight into a gradient brush held in the main window's
 * resources.
 */
using ManagedInterfaces;
using BelsaTra.BaseServices.DebugUtils;
using BelsaTra.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace BelsaTra.GarmeRix
{
    public class SkinHelper
    {
        /// <summary>
        /// Set from the loaded skin's resources each time LoadSkin runs; until the first load these
        /// four thresholds hold 0.
        /// </summary>
        public static double small_height_threshold { get; set; }
        public static double large_height_threshold { get; set; }
        public static double normal_height_threshold { get; set; }
        public static double large_width_threshold { get; set; }

        /// <summary>
        /// Order matters here: old calculated brushes are removed, the dictionary is swapped, and
        /// the name is stored before the brushes are rebuilt, because InitTabDependentBrushes reads
        /// that name. A skin named "A2019Dark01" loads its dictionary file with the name as given
        /// but is stored as "a2019dark01".
        /// </summary>
        public static void LoadSkin(string skinName)
        {
            using (new HpcHelperNET("SkinHelper.LoadSkin"))
            using (new ScopedTraceNET("SkinHelper.LoadSkin"))
            {
                // A null, empty or all-whitespace name stops the load before any resource is
                // touched, so the previous skin stays in place.
                if (string.IsNullOrWhiteSpace(skinName))
                {
                    throw new ArgumentException("currentSkinName is empty");
                }
                
                // Brushes bound by the previous load are dropped first and rebuilt below for the
                // new skin. The key set itself is not cleared, and re-adding a key it already
                // holds leaves one entry.
                RemoveCalculatedResources();

                // On the first load there is no earlier dictionary to take out; later loads remove
                // only the dictionary this class merged and leave other merged dictionaries alone.
                if(skinResourceDictionary!=null)
                {
                    Application.Current.Resources.MergedDictionaries.Remove(skinResourceDictionary);
                }
                skinResourceDictionary = GUIUtils.LoadResourceDictionary("TormeraResources", skinName + ".xaml");
                // Lower-casing lets the name checks in IsOldSkin and
                // UpdateImageAccentColorBrushesAsync match however the caller cased the name.
                currentSkinName = skinName.ToLower();

                // Must follow the assignment above, since InitTabDependentBrushes returns early
                // while the name is null or names an old skin.
                InitTabDependentBrushes();
                LookupSkinDependentResources();

                // The last computed accent colour is applied again to the new skin's gradient
                // brush. The lambda ignores its token and returns the stored colour. The colour is
                // set only by an earlier accent update, so nothing runs here on the first load.
                if(imageAccentOriginalColor!=null)
                {
                    UpdateImageAccentColorBrushes(_ => imageAccentOriginalColor.Value);
                }
            }
        }

        /// <summary>
        /// Matches the whole name against exactly two names, and case counts: "Dark" does not
        /// match. Old skins get none of the tab colour updates. A null name throws from
        /// Regex.IsMatch.
        /// </summary>
        public static bool IsOldSkin(string skinName)
        {
            return Regex.IsMatch(skinName, @"^(dark|a12dark01)$");
        }

        /// <summary>
        /// Saves the panel's current background so EnableMainWindowBackgroundBrush can restore it.
        /// A second Disable in a row saves the null set by the first, and Enable then restores
        /// null.
        /// </summary>
        public static void DisableMainWindowBackgroundBrush()
        {
            var p = GetParentOfMainWndLayout();
            savedBrush = p.Background;
            p.Background = null;
        }

        /// <summary>
        /// Puts back the brush saved by DisableMainWindowBackgroundBrush and clears the saved copy;
        /// without an earlier Disable it sets the background to null.
        /// </summary>
        public static void EnableMainWindowBackgroundBrush()
        {
            var p = GetParentOfMainWndLayout();
            p.Background = savedBrush;
            savedBrush = null;
        }

        /// <summary>
        /// Looks the element up in the main window's name scope; the as-cast yields null when the
        /// element is missing or is not a Panel.
        /// </summary>
        private static Panel GetParentOfMainWndLayout()
        {
            return Application.Current.MainWindow.FindName("parentOfMainWndLayout") as Panel;
        }

        /// <summary>
        /// Runs on every LoadSkin after the new dictionary is merged, so the thresholds follow the
        /// skin just loaded.
        /// </summary>
        private static void LookupSkinDependentResources()
        {
            small_height_threshold  = GUIUtils.GetDoubleResource("small_height_threshold" , 115);
            large_height_threshold  = GUIUtils.GetDoubleResource("large_height_threshold" , 200);
            normal_height_threshold = GUIUtils.GetDoubleResource("normal_height_threshold", 250);
            large_width_threshold   = GUIUtils.GetDoubleResource("large_width_threshold"  , 1000);
        }

        #region Change Colors

        /// <summary>
        /// Copies colours from per-tab brushes in the skin into the bindable colours, and every
        /// brush bound by InitTabDependentBrushes changes with them. For the music tab,
        /// "Brush_TabSelectionItem_Mo" becomes the key "Brush_TabSelectionItem_Mo_music". Five
        /// properties take the plain selection colour, the two control properties take the _Mo and
        /// _Do variants, and the favourites background is set transparent.
        /// </summary>
        public static void UpdateSelectedTabBrushes(TormeraTabs tabSelection)
        {
            using (new HpcHelperNET("SkinHelper.UpdateSelectedTabBrushes"))
            using (new ScopedTraceNET("SkinHelper.UpdateSelectedTabBrushes"))
            {
                if (currentSkinName == null || IsOldSkin(currentSkinName))
                {
                    return;
                }

                BindableColors.Instance.TabSelectionItem         = GetTabDependentColor(tabSelection, "Brush_TabSelectionItem");

                BindableColors.Instance.TabArea_ListItemBackground    = GetTabDependentColor(tabSelection, "Brush_TabSelectionItem");
                BindableColors.Instance.TabArea_TileItemBackground    = GetTabDependentColor(tabSelection, "Brush_TabSelectionItem");
                BindableColors.Instance.TabArea_SelectedSubTabIndicator = GetTabDependentColor(tabSelection, "Brush_TabSelectionItem");
                BindableColors.Instance.TabArea_Control_Up    = GetTabDependentColor(tabSelection, "Brush_TabSelectionItem");
                BindableColors.Instance.TabArea_Control_Mo    = GetTabDependentColor(tabSelection, "Brush_TabSelectionItem_Mo");
                BindableColors.Instance.TabArea_Control_Do    = GetTabDependentColor(tabSelection, "Brush_TabSelectionItem_Do");
                BindableColors.Instance.TabArea_ContentAreaFavBg = Colors.Transparent;
            }
        }

        /// <summary>
        /// Overrides the same tab-area colours with values from the caller. TabSelectionItem is
        /// left as it is, so brushes bound to it keep the tab colour. styleColorTabAreaBg replaces
        /// the transparent background set by UpdateSelectedTabBrushes.
        /// </summary>
        public static void UpdateStyleColors(Color styleColor, Color styleColorUp, Color styleColorMo, Color styleColorDo, Color listItemBackgroundColor, Color styleColorTabAreaBg)
        {
            if (currentSkinName == null || IsOldSkin(currentSkinName))
            {
                return;
            }

            BindableColors.Instance.TabArea_ListItemBackground = listItemBackgroundColor;
            BindableColors.Instance.TabArea_TileItemBackground = listItemBackgroundColor;
            BindableColors.Instance.TabArea_SelectedSubTabIndicator = styleColor;
            BindableColors.Instance.TabArea_Control_Up = styleColorUp;
            BindableColors.Instance.TabArea_Control_Mo = styleColorMo;
            BindableColors.Instance.TabArea_Control_Do = styleColorDo;
            BindableColors.Instance.TabArea_ContentAreaFavBg = styleColorTabAreaBg;
        }

        /// <summary>
        /// Creates one fresh brush for each resource key and binds its Color to a BindableColors
        /// property, so later colour updates need no resource lookup. Many keys share one property:
        /// all six BRUSH_LargeActionButton _MO and _MODO keys follow TabArea_Control_Mo.
        /// </summary>
        private static void InitTabDependentBrushes()
        {
            using (new HpcHelperNET("SkinHelper.InitTabDependentBrushes"))
            using (new ScopedTraceNET("SkinHelper.InitTabDependentBrushes"))
            {
                if (currentSkinName == null || IsOldSkin(currentSkinName))
                {
                    return;
                }

                // Keys in this first group follow only the tab colour, never the tab-area values
                // that UpdateStyleColors sets.
                var dashboardProp = "TabSelectionItem";

                AddBrushWithColorBinding("BRUSH_MiniplayerListItem_InnerBackground_Selected", dashboardProp);
                AddBrushWithColorBinding("TormeraSkinListSelectedBGColor_Dropdown", dashboardProp);
                AddBrushWithColorBinding("Brush_SliderBarOverlayFromLeftToThumbPosition", dashboardProp);
                AddBrushWithColorBinding("Brush_FilterBoxForegroundActive", dashboardProp);

                AddBrushWithColorBinding("RSTB_BRUSH_EqualizerSliderBar_BG", dashboardProp);
                AddBrushWithColorBinding("Color_MOP_UsedSpace", dashboardProp);
                AddBrushWithColorBinding("Color_MOP_NeededSpace", dashboardProp);

                AddBrushWithColorBinding("TormeraSkinListSelectedBGColor", "TabArea_ListItemBackground");
                AddBrushWithColorBinding("Brush_SelectedTabColor", "TabArea_SelectedSubTabIndicator");

                AddBrushWithColorBinding("Brush_CommandMenu_Background", "TabArea_ListItemBackground");
                AddBrushWithColorBinding("BRUSH_TilesItem_Background_Selected", "TabArea_TileItemBackground");
                AddBrushWithColorBinding("BRUSH_FilterBox_ProminentButton_BGUP", "TabArea_Control_Up");
                AddBrushWithColorBinding("BRUSH_FilterBox_ProminentButton_BGDA", "TabArea_Control_Up");
                AddBrushWithColorBinding("BRUSH_FilterBox_ProminentButton_BGMO", "TabArea_Control_Mo");
                AddBrushWithColorBinding("BRUSH_FilterBox_ProminentButton_BGDO", "TabArea_Control_Do");

                AddBrushWithColorBinding("Brush_MusicStyleControl_TabArea_BG", "TabArea_ContentAreaFavBg");


                AddBrushWithColorBinding("Brush_ToggleSwitch_ControlBackground_Outline_Checked", "TabArea_SelectedSubTabIndicator");
                AddBrushWithColorBinding("Brush_ToggleSwitch_ControlBackground_Background_Checked", "TabArea_SelectedSubTabIndicator");

                AddBrushWithColorBinding("BRUSH_LargeActionButton_Background_UP", "TabArea_Control_Up");
                AddBrushWithColorBinding("BRUSH_LargeActionButton_OuterBorderBrush_UP", "TabArea_Control_Up");
                AddBrushWithColorBinding("BRUSH_LargeActionButton_InnerBorderBrush_UP", "TabArea_Control_Up");

                AddBrushWithColorBinding("BRUSH_LargeActionButton_Background_UP_Dropdown", "TabArea_Control_Up");
                AddBrushWithColorBinding("BRUSH_LargeActionButton_OuterBorderBrush_UP_Dropdown", "TabArea_Control_Up");
                AddBrushWithColorBinding("BRUSH_LargeActionButton_InnerBorderBrush_UP_Dropdown", "TabArea_Control_Up");

                AddBrushWithColorBinding("BRUSH_LargeActionButton_Background_MO", "TabArea_Control_Mo");
                AddBrushWithColorBinding("BRUSH_LargeActionButton_OuterBorderBrush_MODO", "TabArea_Control_Mo");
                AddBrushWithColorBinding("BRUSH_LargeActionButton_InnerBorderBrush_MODO", "TabArea_Control_Mo");

                AddBrushWithColorBinding("BRUSH_LargeActionButton_Background_MO_Dropdown", "TabArea_Control_Mo");
                AddBrushWithColorBinding("BRUSH_LargeActionButton_OuterBorderBrush_MODO_Dropdown", "TabArea_Control_Mo");
                AddBrushWithColorBinding("BRUSH_LargeActionButton_InnerBorderBrush_MODO_Dropdown", "TabArea_Control_Mo");

                AddBrushWithColorBinding("BRUSH_LargeActionButton_Background_DO", "TabArea_Control_Do");
                AddBrushWithColorBinding("BRUSH_LargeActionButton_Background_DO_Dropdown", "TabArea_Control_Do");
            }
        }

        /// <summary>
        /// Singleton source for every brush binding in this class. Each property raises
        /// PropertyChanged with its own name, so only the brushes bound to that name refresh. Every
        /// value starts as the default Color, with all four channels at zero, until an update sets
        /// it.
        /// </summary>
        private class BindableColors : INotifyPropertyChanged
        {
            public static BindableColors Instance = new BindableColors();

            private Color _TabSelectionItem;
            private Color _TabArea_ListItemBackground;
            private Color _TabArea_TileItemBackground;
            private Color _TabArea_SelectedSubTabIndicator;
            private Color _TabArea_Control_Up;
            private Color _TabArea_Control_Mo;
            private Color _TabArea_Control_Do;
            private Color _TabArea_ContentAreaFavBg;

            public event PropertyChangedEventHandler PropertyChanged;

            public Color TabSelectionItem
            {
                get { return _TabSelectionItem; }
                set { SetAndNotify(ref _TabSelectionItem, value); }
            }

            public Color TabArea_ListItemBackground
            {
                get { return _TabArea_ListItemBackground; }
                set { SetAndNotify(ref _TabArea_ListItemBackground, value); }
            }
            public Color TabArea_TileItemBackground
            {
                get { return _TabArea_TileItemBackground; }
                set { SetAndNotify(ref _TabArea_TileItemBackground, value); }
            }
            public Color TabArea_SelectedSubTabIndicator
            {
                get { return _TabArea_SelectedSubTabIndicator; }
                set { SetAndNotify(ref _TabArea_SelectedSubTabIndicator, value); }
            }
            public Color TabArea_Control_Up
            {
                get { return _TabArea_Control_Up; }
                set { SetAndNotify(ref _TabArea_Control_Up, value); }
            }
            public Color TabArea_Control_Mo
            {
                get { return _TabArea_Control_Mo; }
                set { SetAndNotify(ref _TabArea_Control_Mo, value); }
            }
            public Color TabArea_Control_Do
            {
                get { return _TabArea_Control_Do; }
                set { SetAndNotify(ref _TabArea_Control_Do, value); }
            }

            public Color TabArea_ContentAreaFavBg
            {
                get { return _TabArea_ContentAreaFavBg; }
                set { SetAndNotify(ref _TabArea_ContentAreaFavBg, value); }
            }

            /// <summary>
            /// Raises the event only when the value differs, so setting the same colour twice sends
            /// one notification. The property name comes from the calling setter through
            /// CallerMemberName.
            /// </summary>
            private void SetAndNotify<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            {
                if (!field.Equals(value))
                {
                    field = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <summary>
        /// Hands the accent computation to the shared scheduler under a fixed name and returns
        /// without waiting; fn receives the cancellation token the scheduler passes in.
        /// </summary>
        public static void UpdateImageAccentColorBrushes(Func<CancellationToken, Color?> fn)
        {
            updateColorTaskScheduler.Run("UpdateImageAccentColorBrushes", ct => UpdateImageAccentColorBrushesAsync(ct, fn));
        }

        /// <summary>
        /// Only the skin stored as a2019dark01 uses image accent colours. For any other skin, or
        /// before any skin is loaded, the call does nothing.
        /// </summary>
        public static async Task UpdateImageAccentColorBrushesAsync(CancellationToken ct, Func<CancellationToken, Color?> fn)
        {
            if (currentSkinName == "a2019dark01")
            {
                try
                {
                    // The colour function runs through TaskUtil.Exec; a null result or an
                    // exception from fn yields black, but a cancellation ends the request.
                    var color = await TaskUtil.Exec("GetColorOrDefault", () => GetColorOrDefault(fn, Colors.Black, ct));
                    // Stored before the brush is touched, so LoadSkin can apply it again after a
                    // later skin switch even if the brush update below throws.
                    imageAccentOriginalColor = color;

                    using (new HpcHelperNET("SkinHelper.UpdateImageAccentColorBrushes"))
                    using (new ScopedTraceNET("SkinHelper.UpdateImageAccentColorBrushes"))
                    {
                        // Color is a struct, so colorAlpha is a copy and color keeps its own
                        // alpha. An alpha of 210 out of 255 makes the second stop about 82%
                        // opaque.
                        var colorAlpha = color;
                        colorAlpha.A = 210;

                        // Edits the brush found in the main window's resources in place, so every
                        // element using it sees the new stops. It needs at least two gradient
                        // stops; a missing resource or too few stops ends in the general catch
                        // below, which logs the full exception.
                        var gradient = Application.Current.MainWindow.FindResource("BRUSH_SelectedItem_ImageAccentColor_Gradient") as LinearGradientBrush;
                        gradient.GradientStops[0].Color = color;
                        gradient.GradientStops[1].Color = colorAlpha;
                    }      
                }
                catch (OperationCanceledException ex)
                {
                    // Cancellation is logged by its message only, without a stack trace.
                    Logger.Instance().WriteLog(LogLevels.Error, ex.Message);
                }
                catch (Exception ex)
                {
                    Logger.Instance().WriteLog(LogLevels.Error, ex.ToString());
                }
            }
        }

        /// <summary>
        /// A null result, or any exception from fn other than cancellation, becomes defaultColor.
        /// The filter lets OperationCanceledException pass on, so the caller can tell a cancelled
        /// request from a failed one.
        /// </summary>
        private static Color GetColorOrDefault(Func<CancellationToken, Color?> fn, Color defaultColor, CancellationToken ct)
        {
            try
            {
                var color = fn(ct);
                return color != null ? color.Value : defaultColor;
            }
            catch(Exception ex) when (!(ex is OperationCanceledException))
            {
                Logger.Instance().WriteLog(LogLevels.Error, $"{nameof(SkinHelper)}.{nameof(GetColorOrDefault)}() failed: {ex.Message}");
                return defaultColor;
            }
        }

        /// <summary>
        /// Reads the colour of the skin's per-tab brush; the key must resolve to a SolidColorBrush.
        /// </summary>
        private static Color GetTabDependentColor(TormeraTabs tabSelection, string resKeyBase)
        {
            var resKey = GetTabDependentResKey(tabSelection, resKeyBase);
            return GetSolidColorBrush(resKey).Color;
        }

        /// <summary>
        /// Appends the tab's suffix to the base key: dashboard with "Brush_TabSelectionItem" gives
        /// "Brush_TabSelectionItem_dashboard". A tab value not listed here yields null.
        /// </summary>
        private static string GetTabDependentResKey(TormeraTabs tabSelection, string resKeyBase)
        {
            switch (tabSelection)
            {
                case TormeraTabs.dashboard:         return resKeyBase + "_dashboard";
                case TormeraTabs.radio:             return resKeyBase + "_radio";
                case TormeraTabs.music:             return resKeyBase + "_music";
                case TormeraTabs.podcasts:          return resKeyBase + "_podcasts";
                case TormeraTabs.movies_entertainment:     return resKeyBase + "_movies_entertainment";
                case TormeraTabs.media_files:       return resKeyBase + "_media_files";
                case TormeraTabs.capture_video:     return resKeyBase + "_capture_video";
                case TormeraTabs.capture_audio:     return resKeyBase + "_capture_audio";
                case TormeraTabs.convert:           return resKeyBase + "_convert";
                case TormeraTabs.playlist:          return resKeyBase + "_playlist";
                case TormeraTabs.tv:                return resKeyBase + "_tv";
                case TormeraTabs.tormera_apps:      return resKeyBase + "_tormera_apps";
            }
            return null;
        }

        #endregion

        #region Resources

        //AddBrushWithColorBinding() calls SetCalculatedResource() so that those resource keys are reset before next skin is loaded
        static HashSet<string> resourceKeysToReset = new HashSet<string>();

        /// <summary>
        /// Each call makes a new brush, so a key added again after a skin switch gets a new brush
        /// object instead of the old one. The binding path is propName on the BindableColors
        /// singleton.
        /// </summary>
        private static void AddBrushWithColorBinding(string resKey, string propName)
        {
            var brush = new System.Windows.Media.SolidColorBrush();
            var binding = new System.Windows.Data.Binding(propName) { Source = BindableColors.Instance };
            System.Windows.Data.BindingOperations.SetBinding(brush, System.Windows.Media.SolidColorBrush.ColorProperty, binding);

            SetCalculatedResource(resKey, brush);
        }
        /// <summary>
        /// Can also be called from outside this class. Every key passed here is removed at the
        /// start of the next LoadSkin.
        /// </summary>
        public static void SetCalculatedResource(string resKey, object value)
        {
            GUIUtils.SetResource(resKey, value);
            resourceKeysToReset.Add(resKey);
        }

        /// <summary>
        /// Removes each recorded key from the application's own resources; the set keeps its keys,
        /// and they are used again on later loads.
        /// </summary>
        private static void RemoveCalculatedResources()
        {
            foreach (var resKey in resourceKeysToReset)
            {
                RemoveResourceKey(resKey);
            }
        }

        private static void RemoveResourceKey(string resKey)
        {
            Application.Current.Resources.Remove(resKey);
        }

        /// <summary>
        /// Passes the main window's resources to GUIUtils.GetResource; the as-cast yields null when
        /// the value found is not a SolidColorBrush.
        /// </summary>
        private static SolidColorBrush GetSolidColorBrush(string resKey)
        {
            return GUIUtils.GetResource(resKey, Application.Current.MainWindow.Resources) as SolidColorBrush;
        }
        #endregion Resources

        /// <summary>
        /// One scheduler shared by every UpdateImageAccentColorBrushes call.
        /// </summary>
        private static global::Utils.SingleTaskScheduler updateColorTaskScheduler = new global::Utils.SingleTaskScheduler();
        /// <summary>
        /// The dictionary this class merged for the current skin, kept so the next LoadSkin can
        /// remove exactly that one.
        /// </summary>
        private static ResourceDictionary skinResourceDictionary;

        /// <summary>
        /// Lower-cased name of the loaded skin. It stays null until LoadSkin has loaded a
        /// dictionary, and the colour methods do nothing while it is null.
        /// </summary>
        private static string currentSkinName;

        /// <summary>
        /// Last accent colour computed; null means none has been computed yet.
        /// </summary>
        private static Color? imageAccentOriginalColor;

        /// <summary>
        /// Background saved by DisableMainWindowBackgroundBrush; null while no brush is saved.
        /// </summary>
        private static System.Windows.Media.Brush savedBrush;
    }         
}
