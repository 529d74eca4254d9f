namespace DragDropManager {
    
    /// <summary>
    /// DropManagerHelper
    /// 
    /// A collection of static helper methods to verify the types of dragging & droping operations
    /// </summary>
    public class DropManagerHelper {
        
        /// <summary>
        /// Compares the o target with the data object.
        /// </summary>
        /// <param name="target">The source.</param>
        /// <param name="data">The object.</param>
        /// <returns>True if the types are compatible</returns>
        public static bool TestCompatibleTypes(System.Collections.IEnumerable target, object data) {
            System.Reflection.TypeFilter typeFilter = new System.Reflection.TypeFilter(((System.Type t, object o) => (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IEnumerable<>)))));
            System.Type[] genericInterfaces = target.GetType().FindInterfaces(typeFilter, null);
            System.Collections.Generic.IEnumerable<System.Type> genericTypes = System.Linq.Enumerable.Select(genericInterfaces, ((System.Type i) => System.Linq.Enumerable.Single(i.GetGenericArguments())));
            if ((System.Linq.Enumerable.Count(genericTypes) > 0)) {
                System.Type dataType = DropManagerHelper.GetCommonBaseClass(DropManagerHelper.ExtractData(data));
                // at least one of the collections generic types must be assignable from the drag data
                return System.Linq.Enumerable.Any(genericTypes, ((System.Type t) => t.IsAssignableFrom(dataType)));
            }
            return (target is System.Collections.IList);
        }
        
        /// <summary>
        /// Extracts the data.
        /// If it is an IEnumerable, it will enmurate itin the other case it will just repeat one time.
        /// </summary>
        /// <param name="data">The data object (singular or IEnumerable).</param>
        /// <returns>The unboxed object(s)</returns>
        protected static System.Collections.IEnumerable ExtractData(object data) {
            if (((data is System.Collections.IEnumerable) 
                        && !(data is string))) {
                return ((System.Collections.IEnumerable)(data));
            }
            return System.Linq.Enumerable.Repeat(data, 1);
        }
        
        /// <summary>
        /// Gets the list.
        /// </summary>
        /// <param name="enumerable">The object.</param>
        /// <returns>
        /// if the enumerable is a IList or a ICollectionView based on a IList it will be returned for further analysis
        /// otherwise null
        /// </returns>
        public static System.Collections.IList GetList(System.Collections.IEnumerable enumerable) {
            if ((enumerable is System.ComponentModel.ICollectionView)) {
                return (((System.ComponentModel.ICollectionView)(enumerable)).SourceCollection as System.Collections.IList);
            }
            return (enumerable as System.Collections.IList);
        }
        
        /// <summary>
        /// Determines whether [is child of] [the specified target item].
        /// </summary>
        /// <param name="targetItem">The target item.</param>
        /// <param name="sourceItem">The source item.</param>
        /// <returns>
        /// 	<c>true</c> if [is child of] [the specified target item]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsChildOf(System.Windows.UIElement targetItem, System.Windows.UIElement sourceItem) {
            for (System.Windows.Controls.ItemsControl targetItemsControl = System.Windows.Controls.ItemsControl.ItemsControlFromItemContainer(targetItem); (targetItemsControl != null); targetItemsControl = System.Windows.Controls.ItemsControl.ItemsControlFromItemContainer(targetItemsControl)) {
                if ((targetItemsControl == sourceItem)) {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Determines whether this instance can accept data in drop info and its properties.
        /// </summary>
        /// <param name="dropInfo">The drop info container.</param>
        /// <returns>
        /// 	<c>true</c> if this instance can accept data in drop info and its properties; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAcceptData(DropInfo dropInfo) {
            if ((dropInfo.DragInfo.SourceCollection == dropInfo.TargetCollection)) {
                return (GetList(dropInfo.TargetCollection) != null);
            }
            if ((dropInfo.DragInfo.SourceCollection is System.Windows.Controls.ItemCollection)) {
                return false;
            }
            if (TestCompatibleTypes(dropInfo.TargetCollection, dropInfo.Data)) {
                return !IsChildOf(dropInfo.VisualTargetItem, dropInfo.DragInfo.VisualSourceItem);
            }
            return false;
        }
        
        /// <summary>
        /// Determines if the mouseclick hits a scrollbar.
        /// </summary>
        /// <param name="sender">The object.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        /// <returns>
        /// 	<c>true</c> if the specified sender is scrollbar; otherwise, <c>false</c>.
        /// </returns>
        public static bool HitTestScrollBar(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            System.Windows.Media.HitTestResult htr = System.Windows.Media.VisualTreeHelper.HitTest(((System.Windows.Media.Visual)(sender)), e.GetPosition(((System.Windows.IInputElement)(sender))));
            if ((htr != null)) {
                return (BelsaTra.Utils.GUIUtils.FindAncestor<System.Windows.Controls.Primitives.ScrollBar>(htr.VisualHit, null) 
                            != null);
            }
            return false;
        }
        
        /// <summary>
        /// Creates the dynamically typed list.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>The created datatype</returns>
        public static System.Collections.IEnumerable CreateDynamicallyTypedList(System.Collections.IEnumerable source) {
            System.Type commonBaseClass = DropManagerHelper.GetCommonBaseClass(source);
            System.Type genericListType = typeof(System.Collections.Generic.List<>).MakeGenericType(commonBaseClass);
            System.Reflection.MethodInfo mi = genericListType.GetMethod("Add");
            object list = genericListType.GetConstructor(System.Type.EmptyTypes).Invoke(null);
            foreach (object obj in source) {
                mi.Invoke(list, new object[] { obj });
            }
            return ((System.Collections.IEnumerable)(list));
        }

        /// <summary>
        /// Gets the common base class of the all objects in the specified enumerable.
        /// </summary>
        /// <param name="e">The e enumerable to analyze</param>
        /// <returns> The closest common base class of all items </returns>
        public static System.Type GetCommonBaseClass(System.Collections.IEnumerable e)
        {
            System.Type[] types = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<object>(e), (object o) => o.GetType()));
            return GetCommonBaseClass(types);
        }


        /// <summary>
        /// Gets the common base class of all types in the specified array.
        /// </summary>
        /// <param name="types">The array of types to analyze</param>
        /// <returns> The closest common base class of all specified types </returns>
        public static System.Type GetCommonBaseClass(System.Type[] types)
        {
            if (types.Length == 0)
                return typeof(object);

            System.Type ret = types[0];
            for (int i = 1; i < types.Length; ++i)
            {
                if (types[i].IsAssignableFrom(ret))
                    ret = types[i];
                else
                {
                    // This loop will fail (NullReferenceException) if a null reference, 
                    // a generic parameter or an interface is passed. 
                    while (!ret.IsAssignableFrom(types[i]))
                        ret = ret.BaseType;
                }
            }
            return ret;
        }
    }
}
