/*
 * Each test drives a fresh page through the host's Run and Show helpers and compares the printed
 * text. In that text, '+' marks an item that can still load, '-' an expanded item, '.' a leaf, '~'
 * an item still loading, and a trailing ' *' the selected item. The constructor builds a new App
 * and raises Startup for every test, and Root reads an entity back out of the tree's containers.
 * Tests must run one at a time because the dispatcher, Application.Current and the standard error
 * writer are shared statics.
 */
using System;
using System.Windows;
using Host;
using Telerik.Windows.Controls;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LoadOnDemandBinding.Tests
{
    public class PageTests
    {
        private readonly FrameworkElement page;

        public PageTests()
        {
            App app = new App();
            app.RaiseStartup();
            this.page = (FrameworkElement)app.RootVisual;
        }

        /// <summary>
        /// The index is zero-based in the tree's root order, so Root(2) is the third root, the one
        /// printed as 3.
        /// </summary>
        private Entity Root(int index)
        {
            return (Entity)((RadTreeView)this.page.FindName("SampleTreeView")).Items[index].Item;
        }

        [Fact]
        public void StartShowsRootsAndButtons()
        {
            // Every root prints '+' because it is not loading, has no children yet, has load on
            // demand enabled and is not expanded.
            Assert.Equal("+ 1\n+ 2\n+ 3\n+ 4\n+ 5\n[Allow children for 2]\n[Disable load on demand for 5]\n", Program.Show(this.page));
        }

        [Fact]
        public void ExpandingLoadsGeneratedChildren()
        {
            Program.Run(this.page, "expand 1");
            Program.Run(this.page, "expand 1.1");
            Assert.StartsWith("- 1\n  - 1.1\n    + 1.1.1\n    + 1.1.2\n  + 1.2\n+ 2\n", Program.Show(this.page));
        }

        [Fact]
        public void Entity3BecomesALeaf()
        {
            Program.Run(this.page, "expand 3");
            Assert.Contains("+ 2\n. 3\n+ 4", Program.Show(this.page));
            // This reads the entity rather than the container, so it passes only if the container
            // binding writes the collapse back to the entity.
            Assert.False(this.Root(2).IsExpanded);
        }

        [Fact]
        public void Entity2GetsChildrenOnlyAfterTheClick()
        {
            Program.Run(this.page, "expand 2");
            Assert.Contains("+ 1\n+ 2\n+ 3", Program.Show(this.page));
            Program.Run(this.page, "click Allow children for 2");
            Program.Run(this.page, "expand 2");
            Assert.Contains("- 2\n  + 2.1\n  + 2.2\n+ 3", Program.Show(this.page));
        }

        [Fact]
        public void DisablingLoadOnDemandFor5LoadsNothing()
        {
            Program.Run(this.page, "click Disable load on demand for 5");
            Program.Run(this.page, "expand 5");
            Assert.Contains("+ 4\n. 5\n", Program.Show(this.page));
            Assert.Empty(this.Root(4).SubEntities);
        }

        [Fact]
        public void ContainerBindingsWorkBothWays()
        {
            Program.Run(this.page, "select 4");
            Program.Run(this.page, "select 1");
            Assert.True(this.Root(0).IsSelected);
            Assert.False(this.Root(3).IsSelected);
            // IsExpanded is set on the entity rather than through Run, so the dispatcher has not
            // been drained yet. The assertions on either side of RunUntilIdle therefore show that
            // the children arrive only from queued work.
            this.Root(3).IsExpanded = true;
            Assert.True(this.Root(3).IsLoadingOnDemand);
            Deployment.Current.Dispatcher.RunUntilIdle();
            Assert.Contains("- 4\n  + 4.1\n  + 4.2\n", Program.Show(this.page));
            Assert.False(this.Root(3).IsLoadingOnDemand);
        }

        [Fact]
        public void DispatcherErrorIsReportedThroughEval()
        {
            System.IO.StringWriter error = new System.IO.StringWriter();
            Console.SetError(error);
            // No root is printed as 9, so Run's queued work throws inside RunUntilIdle. Run
            // returns normally only if the application's UnhandledException handler marks the
            // error handled; otherwise it is rethrown here.
            Program.Run(this.page, "expand 9");
            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application No item 9", error.ToString());
        }
    }
}
