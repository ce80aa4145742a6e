using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace LoadOnDemandBinding
{
    public partial class MainPage : UserControl
    {
        #region Private Members
        
        private SampleViewModel sampleVM = new SampleViewModel();
        
        #endregion

        #region Initialization

        public MainPage()
        {
            InitializeComponent();

            // Set the view model as a DataContext of the control
            this.SampleTreeView.DataContext = sampleVM;
        }

        #endregion
    
        #region Event Handlers
        
        /// <summary>
        /// Fires when a branch whose container has load on demand enabled is expanded; items that
        /// are not Entity are ignored.
        /// </summary>
        private void SampleTreeView_LoadOnDemand(object sender, RadRoutedEventArgs e)
        {
            // Get the item container
            RadTreeViewItem itemContainer = e.OriginalSource as RadTreeViewItem;

            if (itemContainer != null && (itemContainer.Item as Entity) != null)
            {
                #region --------------------------
                // PSEUDO-ASYNCHRONOUS LOAD ON DEMAND
                // The processing that takes place in SampleViewModel.ProcessLoadOnDemand is performed synchronously.
                // To keep it out of the LoadOnDemand event itself, the call to the view model is deferred by a timer,
                // so the children of a RadTreeViewItem are generated after the event has been handled.
                DispatcherTimer timer = new DispatcherTimer();
                // The lambda captures the timer and the container, so each expansion gets its own
                // one-shot timer.
                timer.Tick += new EventHandler((tickSender, tickArgs) => 
                {
                    // Stopping first makes the tick run only once; otherwise the view model would
                    // be asked to load again every half second.
                    timer.Stop();
                    this.sampleVM.ProcessLoadOnDemand(itemContainer.Item as Entity);
                });
                // The half-second delay stands in for slow loading.
                timer.Interval = TimeSpan.FromSeconds(0.5);
                timer.Start();
				#endregion
            }
            
        }

        private void AllowChildrenFor2_Click(object sender, RoutedEventArgs e)
        {
            this.sampleVM.AllowChildrenFor2();
        }

        private void ChangeLoDFor5_Click(object sender, RoutedEventArgs e)
        {
            this.sampleVM.ChangeLoDFor5();
        }
        
        #endregion

    }
}
