// What Silverlight's build makes from MainPage.xaml.
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace LoadOnDemandBinding
{
    public partial class MainPage : UserControl
    {
        internal StackPanel LayoutRoot;
        internal RadTreeView SampleTreeView;
        internal Button AllowChildrenFor2;
        internal Button ChangeLoDFor5;
        private bool contentLoaded;

        public void InitializeComponent()
        {
            if (this.contentLoaded)
            {
                return;
            }
            this.contentLoaded = true;
            Application.LoadComponent(this, new Uri("/LoadOnDemandBinding;component/MainPage.xaml", UriKind.Relative));
            this.LayoutRoot = (StackPanel)this.FindName("LayoutRoot");
            this.SampleTreeView = (RadTreeView)this.FindName("SampleTreeView");
            this.AllowChildrenFor2 = (Button)this.FindName("AllowChildrenFor2");
            this.ChangeLoDFor5 = (Button)this.FindName("ChangeLoDFor5");
        }
    }
}
