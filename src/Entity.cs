/*
 * Tree node holding a name, a child collection, and flags for selection, expansion and
 * load-on-demand state. It raises PropertyChanged when any of these changes so bound controls
 * update. Every setter except SubEntities notifies only when the value actually differs.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace LoadOnDemandBinding
{
    public class Entity : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name and does nothing when no handler is
        /// subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyname)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }

        #endregion

        #region Private Members

        private ObservableCollection<Entity> subEntities;
        private bool isLoadOnDemandEnabled = true;
        private bool isLoadingOnDemand = false;
        private bool isSelected = false;
        private bool isExpanded = false;
        /// <summary>
        /// Starts as an empty string, so constructing with an empty name raises no notification
        /// while any other name does.
        /// </summary>
        private string name = string.Empty;

        #endregion


        #region Constructor

        public Entity(string name)
        {
            // This goes through the property, but no handler can be attached yet, so nothing
            // observes the notification.
            Name = name;
        }

        #endregion

        #region Properties
        
        public string Name
        {
            get { return this.name; }
            set
            {
                if (this.name != value)
                {
                    this.name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public ObservableCollection<Entity> SubEntities
        {
            get 
            {
                // The collection is created lazily on first read, so the getter never returns
                // null, even after null was assigned.
                if (this.subEntities == null)
                {
                    this.subEntities = new ObservableCollection<Entity>();
                }
                return this.subEntities; 
            }
            set
            {
                // The old and new collections are not compared, so every assignment notifies, and
                // views must rebind to the new collection.
                this.subEntities = value;
                OnPropertyChanged("SubEntities");
            }
        }

        public bool IsLoadOnDemandEnabled
        {
            get { return this.isLoadOnDemandEnabled; }
            set
            {
                if (this.isLoadOnDemandEnabled != value)
                {
                    this.isLoadOnDemandEnabled = value;
                    this.OnPropertyChanged("IsLoadOnDemandEnabled");
                }
            }
        }

        public bool IsLoadingOnDemand
        {
            get { return this.isLoadingOnDemand; }
            set
            {
                if (this.isLoadingOnDemand != value)
                {
                    this.isLoadingOnDemand = value;
                    this.OnPropertyChanged("IsLoadingOnDemand");
                }
            }
        }

        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public bool IsExpanded
        {
            get { return this.isExpanded; }
            set
            {
                if (this.isExpanded != value)
                {
                    this.isExpanded = value;
                    this.OnPropertyChanged("IsExpanded");
                }
            }
        }

        #endregion
    }
}
