namespace DragDropManager {
    
    /// <summary>
    /// DragInfo
    /// 
    /// Container for all necessary information for a drag operation
    /// </summary>
    public class DragInfo {
        
        
        public DragInfo(object sender, System.Windows.Input.MouseButtonEventArgs e, string subresourceName) {
            this.DragStartPosition = e.GetPosition(((System.Windows.IInputElement)(sender)));
            this.Effects = System.Windows.DragDropEffects.None;
            this.MouseButton = e.ChangedButton;
            this.VisualSource = (sender as System.Windows.UIElement);
            this.Subresource = subresourceName;
            if ((sender is System.Windows.Controls.ItemsControl)) {
                System.Windows.Controls.ItemsControl itemsControl = (sender as System.Windows.Controls.ItemsControl);
                System.Windows.UIElement itemRepresentation = ItemsControlExtensions.GetItemContainer(itemsControl, (e.OriginalSource as System.Windows.DependencyObject));
                if ((itemRepresentation != null)) {
                    System.Windows.Controls.ItemsControl itemsControlFromItemContainer = System.Windows.Controls.ItemsControl.ItemsControlFromItemContainer(itemRepresentation);
                    this.SourceCollection = (itemsControlFromItemContainer.ItemsSource ?? itemsControlFromItemContainer.Items);
                    this.SourceItem = itemsControlFromItemContainer.ItemContainerGenerator.ItemFromContainer(itemRepresentation);
                    this.SourceItems = ItemsControlExtensions.GetSelectedItems(itemsControl);
                    // if only one item is selected in a multiselect-ListBox-scenario, just drag this item
                    if ((System.Linq.Enumerable.Count(System.Linq.Enumerable.Cast<object>(this.SourceItems)) <= 1)) {
                        this.SourceItems = System.Linq.Enumerable.Repeat(this.SourceItem, 1);
                    }
                    this.VisualSourceItem = itemRepresentation;
                    this.Index = itemsControlFromItemContainer.ItemContainerGenerator.IndexFromContainer(itemRepresentation);
                }
                else {
                    this.SourceCollection = (itemsControl.ItemsSource ?? itemsControl.Items);
                    this.Index = (itemsControl.Items.Count - 1);
                }
            }
            if ((this.SourceItems == null)) {
                this.SourceItems = System.Linq.Enumerable.Empty<object>();
            }
        }
        
        /// <summary>
        /// 
        /// Data to transport accross the drag operation.
        /// Usually only needed for special scenarios.
        /// 
        /// </summary>
        public object Data {
            get;
            set;
        }
        
        /// <summary>
        /// 
        /// Position of the cursor when the dragging was initiated.
        /// Can be used to analyze movement
        /// 
        /// </summary>
        public System.Windows.Point DragStartPosition {
            get;
            private set;
        }
        
        /// <summary>
        /// 
        /// Effects that are allowed to happen for this drag operation.
        /// Should usually set None.
        /// 
        /// </summary>
        public System.Windows.DragDropEffects Effects {
            get;
            set;
        }
        
        /// <summary>
        /// 
        /// The Mousebutton that was used to perform the drag operation.
        /// Relevant for scenarios using both left and right mouse button for drag operations.
        /// 
        /// </summary>
        public System.Windows.Input.MouseButton MouseButton {
            get;
            private set;
        }
        
        /// <summary>
        /// 
        /// Collection that is the source for the drag operation.
        /// 
        /// </summary>
        public System.Collections.IEnumerable SourceCollection {
            get;
            private set;
        }
        
        /// <summary>
        /// 
        /// The Item the user picked up for drag. If the user selects multiple items, this will be one of the selected ones.
        /// 
        /// </summary>
        public object SourceItem {
            get;
            private set;
        }
        
        /// <summary>
        /// 
        /// The selected Items if the source-ItemsControl is a ListBox with multiselect enabled.
        /// 
        /// </summary>
        public System.Collections.IEnumerable SourceItems {
            get;
            private set;
        }
        
        /// <summary>
        /// 
        /// The ItemsControl from which the drag operation originated.
        /// 
        /// </summary>
        public System.Windows.UIElement VisualSource {
            get;
            private set;
        }
        
        /// <summary>
        /// 
        /// The ContainerElement that was hit for the source of the drag operation.
        /// Especially interesting for scenarios with nested collections/treeviews, etc.
        /// 
        /// </summary>
        public System.Windows.UIElement VisualSourceItem {
            get;
            private set;
        }
        
        /// <summary>
        /// 
        /// The Index inside the Source-Collection from which the drag operation was started.
        /// 
        /// </summary>
        public int Index {
            get;
            set;
        }

        public enum eDropTarget
        {
            item_target,
            list_target,
            both,
            none
        }

        public eDropTarget DropTarget { get; set; }

        public string Subresource
        {
            get;
            private set;
        }

        public void UpdateDropTarget( bool isDropOnItemAllowed,
                                      bool isDropOnListAllowed,
                                      bool isReorderAllowed,
                                      System.Windows.UIElement visualTarget
             )
        {
            if (isDropOnItemAllowed && !isDropOnListAllowed)
            {
                DropTarget = eDropTarget.item_target;
            }
            else if (!isDropOnItemAllowed && isDropOnListAllowed)
            {
                DropTarget = eDropTarget.list_target;
            }
            else if (isDropOnItemAllowed && isDropOnListAllowed)
            {
                DropTarget = eDropTarget.both;
            }
            else if (!isDropOnItemAllowed && !isDropOnListAllowed)
            {
                DropTarget = eDropTarget.none;
            }

            if (!isReorderAllowed && visualTarget == VisualSource)
            {
                DropTarget = eDropTarget.none;
            }
        }
    }
}
