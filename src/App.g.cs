// What Silverlight's build makes from App.xaml.
using System;
using System.Windows;

namespace LoadOnDemandBinding
{
    public partial class App : Application
    {
        private bool contentLoaded;

        public void InitializeComponent()
        {
            if (this.contentLoaded)
            {
                return;
            }
            this.contentLoaded = true;
            Application.LoadComponent(this, new Uri("/LoadOnDemandBinding;component/App.xaml", UriKind.Relative));
        }
    }
}
