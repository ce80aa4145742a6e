// Stand-in for the Silverlight runtime classes that src/ and its XAML use: the application, its
// dispatcher, the elements of the page, bindings and the browser's script engine.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class StartupEventArgs : EventArgs
    {
    }

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; internal set; }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }

        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public UIElement RootVisual { get; set; }

        public Dictionary<object, object> Resources { get; } = new Dictionary<object, object>();

        public event StartupEventHandler Startup;

        public event EventHandler Exit;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Builds the component from the XAML resource that the Uri names after ";component/".
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string name = resourceLocator.OriginalString.Split(";component/")[1];
            using (IO.Stream stream = component.GetType().Assembly.GetManifestResourceStream(name))
            {
                new XamlLoader(component).Build(Xml.Linq.XElement.Load(stream), component);
            }
        }

        public void RaiseStartup()
        {
            this.Startup?.Invoke(this, new StartupEventArgs());
        }

        public void RaiseExit()
        {
            this.Exit?.Invoke(this, EventArgs.Empty);
        }

        internal void RaiseUnhandledException(ApplicationUnhandledExceptionEventArgs e)
        {
            this.UnhandledException?.Invoke(this, e);
        }
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new Deployment();

        public Dispatcher Dispatcher { get; } = new Dispatcher();
    }

    public class UIElement
    {
    }

    public class FrameworkElement : UIElement
    {
        private object dataContext;

        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();

        /// <summary>
        /// Bindings of this element's properties, applied when the DataContext is set.
        /// </summary>
        internal readonly Dictionary<PropertyInfo, Data.Binding> bindings = new Dictionary<PropertyInfo, Data.Binding>();

        public Dictionary<object, object> Resources { get; } = new Dictionary<object, object>();

        /// <summary>
        /// Silverlight passes DataContext down to child elements; this stub applies only the
        /// element's own bindings and gives nothing to its children.
        /// </summary>
        public object DataContext
        {
            get { return this.dataContext; }
            set
            {
                this.dataContext = value;
                foreach (KeyValuePair<PropertyInfo, Data.Binding> binding in this.bindings)
                {
                    binding.Value.Bind(value, this, binding.Key);
                }
            }
        }

        public object FindName(string name)
        {
            return this.names.GetValueOrDefault(name);
        }
    }

    public class DataTemplate
    {
        internal Func<object> content;

        public object LoadContent()
        {
            return this.content();
        }
    }
}

namespace System.Windows.Controls
{
    public class UserControl : FrameworkElement
    {
        public UIElement Content { get; set; }
    }

    public class StackPanel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();

        /// <summary>
        /// This is a string in the stub, whereas Silverlight's Panel.Background is a Brush.
        /// </summary>
        public string Background { get; set; }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
    }

    public class Button : FrameworkElement
    {
        public object Content { get; set; }

        public event RoutedEventHandler Click;

        public void OnClick()
        {
            this.Click?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }
    }
}

namespace System.Windows.Data
{
    public enum BindingMode
    {
        OneWay,
        TwoWay
    }

    public class Binding
    {
        public string Path { get; set; }

        public BindingMode Mode { get; set; }

        /// <summary>
        /// Sets the target's property from the source (the source itself when there is no path),
        /// again on each change that the source raises, and, TwoWay, writes target changes back.
        /// </summary>
        internal void Bind(object source, object target, PropertyInfo property)
        {
            PropertyInfo sourceProperty = this.Path == null ? null : source.GetType().GetProperty(this.Path);
            Action update = () => property.SetValue(target, sourceProperty == null ? source : sourceProperty.GetValue(source));
            update();
            if (source is INotifyPropertyChanged notifyingSource)
            {
                notifyingSource.PropertyChanged += (sender, e) => { if (e.PropertyName == this.Path) update(); };
            }
            if (this.Mode == BindingMode.TwoWay && target is INotifyPropertyChanged notifyingTarget)
            {
                notifyingTarget.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == property.Name)
                    {
                        sourceProperty.SetValue(source, property.GetValue(target));
                    }
                };
            }
        }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private readonly Queue<Action> queue = new Queue<Action>();

        internal readonly List<DispatcherTimer> timers = new List<DispatcherTimer>();

        /// <summary>
        /// Silverlight's Dispatcher runs queued work on the UI thread by itself; this stub only
        /// queues it, and the work runs when RunUntilIdle is called.
        /// </summary>
        public void BeginInvoke(Action work)
        {
            this.queue.Enqueue(work);
        }

        /// <summary>
        /// Runs the queued work and the due timers until none is left. An exception goes to the
        /// application's UnhandledException and is rethrown when no handler marked it handled.
        /// </summary>
        public void RunUntilIdle()
        {
            while (this.queue.Count > 0 || this.timers.Count > 0)
            {
                if (this.queue.Count == 0)
                {
                    DispatcherTimer timer = this.timers.MinBy(t => t.due);
                    TimeSpan wait = timer.due - DateTime.Now;
                    Thread.Sleep(wait > TimeSpan.Zero ? wait : TimeSpan.Zero);
                    timer.due += timer.Interval;
                    this.queue.Enqueue(timer.RaiseTick);
                }
                try
                {
                    this.queue.Dequeue()();
                }
                catch (Exception ex)
                {
                    ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = ex };
                    Application.Current?.RaiseUnhandledException(args);
                    if (!args.Handled)
                    {
                        throw;
                    }
                }
            }
        }
    }

    public class DispatcherTimer
    {
        internal DateTime due;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        public void Start()
        {
            this.due = DateTime.Now + this.Interval;
            this.Stop();
            Deployment.Current.Dispatcher.timers.Add(this);
        }

        public void Stop()
        {
            Deployment.Current.Dispatcher.timers.Remove(this);
        }

        internal void RaiseTick()
        {
            this.Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public class HtmlWindow
    {
        /// <summary>
        /// Stands in for the browser's script engine: writes the script to standard error.
        /// </summary>
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            // The browser's HtmlWindow.Eval returns the script's result; this stub always returns
            // null.
            return null;
        }
    }
}
