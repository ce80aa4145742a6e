// Stand-in for the browser plug-in: creates the application, raises Startup, prints the page as
// text, takes the user's clicks as typed lines, printing the page after each, and raises Exit at
// the end of input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            LoadOnDemandBinding.App app = new LoadOnDemandBinding.App();
            app.RaiseStartup();
            Deployment.Current.Dispatcher.RunUntilIdle();
            Console.Write(Show(app.RootVisual));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Run(app.RootVisual, line);
                Console.WriteLine("> " + line);
                Console.Write(Show(app.RootVisual));
            }
            app.RaiseExit();
        }

        /// <summary>
        /// Runs a typed line on the page's dispatcher until it is idle.
        /// </summary>
        public static void Run(UIElement page, string line)
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                string[] words = line.Split(' ', 2);
                if (words[0] == "click")
                {
                    Elements(page).OfType<Button>().Single(b => (string)b.Content == words[1]).OnClick();
                    return;
                }
                RadTreeViewItem item = Elements(page).OfType<RadTreeView>().SelectMany(t => Visible(t.Items, 0)).Select(v => v.Item)
                    .FirstOrDefault(i => Text(i) == words[1]) ?? throw new InvalidOperationException("No item " + words[1]);
                if (words[0] == "select")
                {
                    item.IsSelected = true;
                }
                else if (words[0] == "expand" || words[0] == "collapse")
                {
                    item.IsExpanded = words[0] == "expand";
                }
                else
                {
                    throw new InvalidOperationException("Unknown line " + line);
                }
            });
            Deployment.Current.Dispatcher.RunUntilIdle();
        }

        /// <summary>
        /// The page as text: a line per visible tree item, then each button.
        /// </summary>
        public static string Show(UIElement page)
        {
            string text = "";
            foreach (UIElement element in Elements(page))
            {
                if (element is RadTreeView tree)
                {
                    foreach ((RadTreeViewItem item, int level) in Visible(tree.Items, 0))
                    {
                        char mark = item.IsLoadingOnDemand ? '~' : item.Items.Count == 0 && !item.IsLoadOnDemandEnabled ? '.' : item.IsExpanded ? '-' : '+';
                        text += new string(' ', 2 * level) + mark + " " + Text(item) + (item.IsSelected ? " *" : "") + "\n";
                    }
                }
                else if (element is Button button)
                {
                    text += "[" + button.Content + "]\n";
                }
            }
            return text;
        }

        private static IEnumerable<UIElement> Elements(UIElement page)
        {
            return ((StackPanel)((UserControl)page).Content).Children;
        }

        private static IEnumerable<(RadTreeViewItem Item, int Level)> Visible(IEnumerable<RadTreeViewItem> items, int level)
        {
            return items.SelectMany(i => new[] { (i, level) }.Concat(i.IsExpanded ? Visible(i.Items, level + 1) : []));
        }

        private static string Text(RadTreeViewItem item)
        {
            return ((TextBlock)item.Header).Text;
        }
    }
}
