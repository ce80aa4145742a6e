using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Telerik.Windows.Controls;
using System.Diagnostics;

namespace LoadOnDemandBinding
{
    /// <summary>
    /// The view model is itself the root collection, so the tree binds directly to it.
    /// </summary>
    public class SampleViewModel : ObservableCollection<Entity>
    {
        #region Private Members

        /// <summary>
        /// Stays false until the button allows children for entity "2"; nothing sets it back.
        /// </summary>
        private bool shouldPerformLoD = false;

        #endregion

        #region Constructor

        public SampleViewModel()
        {
            InitializeDataSource();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Processes the load on demand of a specific entity.
        /// </summary>
        /// <remarks>
        /// The logic for enabling and disabling load on demand until loading on demand is performed is contained in this method.
        /// </remarks>
        public void ProcessLoadOnDemand(Entity item)
        {
            // Entity "2" gets children only after they have been allowed
            if (item.Name.Equals("2"))
            {
                // Clearing IsLoadingOnDemand alone leaves load on demand enabled, so expanding "2"
                // again retries and succeeds once allowed.
                if (this.shouldPerformLoD)
                {
                    // Children are created before load on demand is switched off, so the branch
                    // already has its items when the container stops treating it as loadable.
                    this.CreateChildren(item);
                    item.IsLoadOnDemandEnabled = false;
                }
                else
                {
                    item.IsLoadingOnDemand = false;
                }
            }
            // Entity "3" never gets children
            else if (item.Name.Equals("3"))
            {
                // Switching load on demand off with no children leaves "3" an empty branch.
                item.IsLoadOnDemandEnabled = false;
            }
            else
            {
                // Entities "1" and "4" also come here, so their initial children are replaced by
                // two generated ones.
                this.CreateChildren(item);
                item.IsLoadOnDemandEnabled = false;
            }
        }

        public void AllowChildrenFor2()
        {
            this.shouldPerformLoD = true;
        }

        public void ChangeLoDFor5()
        {
            // Index 4 is the fifth root added in InitializeDataSource, entity "5"; this assumes
            // the root order is unchanged.
            this[4].IsLoadOnDemandEnabled = false;
        }

        #endregion

        #region Private Methods

        private void InitializeDataSource()
        {
            Entity currentEntity = new Entity("1");
            // Create three children for first-level Entity
            currentEntity.SubEntities.Add(new Entity("1.1"));
            currentEntity.SubEntities.Add(new Entity("1.2"));
            currentEntity.SubEntities.Add(new Entity("1.3"));
            this.Add(currentEntity);

            currentEntity = new Entity("2");
            this.Add(currentEntity);

            // First-level Entity without children
            currentEntity = new Entity("3");
            this.Add(currentEntity);

            // Create two children for first-level Entity
            currentEntity = new Entity("4");
            currentEntity.SubEntities.Add(new Entity("4.1"));
            currentEntity.SubEntities.Add(new Entity("4.2"));
            this.Add(currentEntity);

            currentEntity = new Entity("5");
            // The field already defaults to false, so this leaves "5" unchanged.
            currentEntity.IsLoadingOnDemand = false;
            this.Add(currentEntity);
        }

        /// <summary>
        /// Children are named by appending ".1" and ".2", e.g. "4" gets "4.1" and "4.2", and "4.1"
        /// later gets "4.1.1".
        /// </summary>
        private void CreateChildren(Entity entityUnderAction)
        {
            string sub1Name = entityUnderAction.Name + ".1";
            string sub2Name = entityUnderAction.Name + ".2";

            //Create new entities
            List<Entity> subEntities = new List<Entity>();
            subEntities.Add(new Entity(sub1Name));
            subEntities.Add(new Entity(sub2Name));

            //Create collection and bind
            ObservableCollection<Entity> subEntitiesCollection = new ObservableCollection<Entity>(subEntities);
            // Assigning a new collection raises a SubEntities change, so the template's
            // ItemsSource binding picks it up.
            entityUnderAction.SubEntities = subEntitiesCollection;

            Debug.WriteLine("New element: " + sub1Name);
            Debug.WriteLine("New element: " + sub2Name);
        }

        #endregion
    }
}
