// Stand-in for the third-party tree-view library that MainPage uses: the tree, its item containers
// that load their children on demand, the hierarchical template and the container bindings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Telerik.Windows
{
    public class RadRoutedEventArgs : RoutedEventArgs
    {
    }
}

namespace Telerik.Windows.Controls
{
    public class ContainerBindingCollection : List<ContainerBinding>
    {
    }

    public class ContainerBinding
    {
        private static readonly Dictionary<DataTemplate, ContainerBindingCollection> containerBindings = new Dictionary<DataTemplate, ContainerBindingCollection>();

        public string PropertyName { get; set; }

        public Binding Binding { get; set; }

        public static ContainerBindingCollection GetContainerBindings(DataTemplate template)
        {
            return containerBindings.GetValueOrDefault(template) ?? new ContainerBindingCollection();
        }

        public static void SetContainerBindings(DataTemplate template, ContainerBindingCollection value)
        {
            containerBindings[template] = value;
        }
    }

    public class HierarchicalDataTemplate : DataTemplate
    {
        public Binding ItemsSource { get; set; }
    }

    public class RadTreeView : FrameworkElement
    {
        private IEnumerable itemsSource;

        internal RadTreeViewItem selected;

        /// <summary>
        /// Holds containers here. In Telerik's tree, as in any ItemsControl given an ItemsSource,
        /// Items holds the data items instead.
        /// </summary>
        public List<RadTreeViewItem> Items { get; private set; } = new List<RadTreeViewItem>();

        public DataTemplate ItemTemplate { get; set; }

        public bool IsLoadOnDemandEnabled { get; set; }

        public event EventHandler<RadRoutedEventArgs> LoadOnDemand;

        public IEnumerable ItemsSource
        {
            get { return this.itemsSource; }
            set
            {
                this.itemsSource = value;
                this.Items = this.CreateItems(value);
            }
        }

        internal List<RadTreeViewItem> CreateItems(IEnumerable items)
        {
            return items.Cast<object>().Select(item => new RadTreeViewItem(this, item)).ToList();
        }

        internal void RaiseLoadOnDemand(RadTreeViewItem container)
        {
            this.LoadOnDemand?.Invoke(this, new RadRoutedEventArgs { OriginalSource = container });
        }
    }

    /// <summary>
    /// An item's container. A load ends when children arrive, when IsLoadingOnDemand is cleared or
    /// when load on demand goes off; with no children the item collapses.
    /// </summary>
    public class RadTreeViewItem : INotifyPropertyChanged
    {
        private readonly RadTreeView tree;
        private IEnumerable itemsSource;
        private bool isExpanded;
        private bool isSelected;
        private bool isLoadOnDemandEnabled;
        private bool isLoadingOnDemand;

        internal RadTreeViewItem(RadTreeView tree, object item)
        {
            this.tree = tree;
            this.Item = item;
            this.isLoadOnDemandEnabled = tree.IsLoadOnDemandEnabled;
            FrameworkElement header = (FrameworkElement)tree.ItemTemplate.LoadContent();
            header.DataContext = item;
            this.Header = header;
            foreach (ContainerBinding containerBinding in ContainerBinding.GetContainerBindings(tree.ItemTemplate))
            {
                containerBinding.Binding.Bind(item, this, typeof(RadTreeViewItem).GetProperty(containerBinding.PropertyName));
            }
            if (tree.ItemTemplate is HierarchicalDataTemplate template && template.ItemsSource != null)
            {
                template.ItemsSource.Bind(item, this, typeof(RadTreeViewItem).GetProperty("ItemsSource"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public object Item { get; private set; }

        public object Header { get; private set; }

        public List<RadTreeViewItem> Items { get; private set; } = new List<RadTreeViewItem>();

        public IEnumerable ItemsSource
        {
            get { return this.itemsSource; }
            set
            {
                if (this.itemsSource != value)
                {
                    this.itemsSource = value;
                    this.Items = this.tree.CreateItems(value);
                    if (this.Items.Count > 0)
                    {
                        this.IsLoadingOnDemand = false;
                    }
                }
            }
        }

        public bool IsExpanded
        {
            get { return this.isExpanded; }
            set
            {
                if (this.Set(ref this.isExpanded, value, "IsExpanded") && value && this.IsLoadOnDemandEnabled)
                {
                    this.IsLoadingOnDemand = true;
                    this.tree.RaiseLoadOnDemand(this);
                }
            }
        }

        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                if (this.Set(ref this.isSelected, value, "IsSelected") && value)
                {
                    RadTreeViewItem previous = this.tree.selected;
                    this.tree.selected = this;
                    if (previous != null)
                    {
                        previous.IsSelected = false;
                    }
                }
            }
        }

        public bool IsLoadOnDemandEnabled
        {
            get { return this.isLoadOnDemandEnabled; }
            set
            {
                if (this.Set(ref this.isLoadOnDemandEnabled, value, "IsLoadOnDemandEnabled") && !value)
                {
                    this.IsLoadingOnDemand = false;
                }
            }
        }

        public bool IsLoadingOnDemand
        {
            get { return this.isLoadingOnDemand; }
            set
            {
                if (this.Set(ref this.isLoadingOnDemand, value, "IsLoadingOnDemand") && !value && this.Items.Count == 0)
                {
                    this.IsExpanded = false;
                }
            }
        }

        /// <summary>
        /// Drops a set to the value already held; otherwise stores it and raises PropertyChanged.
        /// </summary>
        private bool Set(ref bool field, bool value, string propertyName)
        {
            if (field == value)
            {
                return false;
            }
            field = value;
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}
