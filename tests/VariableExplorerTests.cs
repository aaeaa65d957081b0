/*
 * Checks the Variable Explorer against small in-memory trees. It covers browsing nodes and their
 * paths, turning attribute values into text by type code, and listing indexed arrays in row order.
 * It also covers the view model's grids, selection, refresh and unload. Node tests build
 * VariableExplorerNode directly, while view-model tests go through Open, which resolves the view
 * model from a container and runs its first update as a loaded page would. xUnit makes a new class
 * instance for each test, so a test that adds to _tree leaves every other test's tree as declared.
 */
namespace BelneLia.LanroVex.Tools.VariableExplorer.Tests
{
    using System.Collections.Generic;
    using System.Linq;
    using BelneLia.AspenCxs.CxsViewModel;
    using BelneLia.LanroVex.Happ;
    using BelneLia.LanroVex.Localization;
    using Unity;
    using Xunit;
    using Row = BelneLia.LanroVex.Tools.VariableExplorer.VariableExplorerViewModel.Attributes_Template;

    public class VariableExplorerTests
    {
        /// <summary>
        /// B1 has a value, a completion status and two lines each of options and prompts. B2 has
        /// empty option and prompt texts, which check that an empty text gives no rows.
        /// </summary>
        private readonly MemoryNode _tree = new MemoryNode(
            "Tree",
            new MemoryNode(
                "Data",
                new MemoryNode("B1")
                    .Set(0, 2, 3.5)
                    .Set((int) HAPAttributeNumber.HAP_COMPSTATUS, 1, 0x81)
                    .Set((int) HAPAttributeNumber.HAP_OPTIONLIST, 3, "first\nsecond")
                    .Set((int) HAPAttributeNumber.HAP_PROMPT, 3, "one\ntwo"),
                new MemoryNode("B2")
                    .Set((int) HAPAttributeNumber.HAP_OPTIONLIST, 3, "")
                    .Set((int) HAPAttributeNumber.HAP_PROMPT, 3, "")));

        // Made as the page makes it: through the host's container, then the first update.
        private VariableExplorerViewModel Open(IHapp simulation)
        {
            var container = new UnityContainer();
            // With no simulation nothing is registered, and the root then holds no node, as
            // OpenWithoutSimulationHoldsNoNode checks.
            if (simulation != null)
            {
                container.RegisterInstance<object>("RootApplicationObject", simulation);
            }
            // Resolving through the container sets the view model's UnityContainer dependency.
            var viewModel = container.Resolve<VariableExplorerViewModel>();
            // This is the first update, the one that sees IsInitialUpdate true; the grids are read
            // only after it.
            viewModel.UpdateData();
            return viewModel;
        }

        private static VariableExplorerNode Find(VariableExplorerViewModel viewModel, params string[] names)
        {
            var node = viewModel.RootNode.Single();
            foreach (var name in names)
            {
                node = node.Children.Single(n => n.Name == name);
            }
            return node;
        }

        private static List<object> Values(object grid)
        {
            // Each grid row is a Row whose Value item holds the shown value.
            return ((CxvVectorPropertyData) grid).Cast<Row>().Select(r => r.Value.Value).ToList();
        }

        [Fact]
        public void BrowseListsChildrenWithNamesAndPaths()
        {
            // Paths are built from the root's name Application.Tree downward, so the child Data
            // becomes Application.Tree.Data.
            var root = new VariableExplorerNode(null, "Root", this._tree, false, null);
            var data = root.Children.Single();
            Assert.Equal("Data", data.Name);
            Assert.Equal("Application.Tree.Data", data.Path);
            Assert.Equal(new[] { "B1", "B2" }, data.Children.Select(n => n.Name));
            Assert.Equal("Application.Tree.Data.B2", data.Children[1].Path);
            // B1 has no elements, so it lists no children.
            Assert.Empty(data.Children[0].Children);
        }

        /// <summary>
        /// Each case gives a type code, a stored value and the expected text. For example, code 6
        /// with 42L shows the text "42", while code 2 with a text that is not a number shows the
        /// unexpected-value placeholder.
        /// </summary>
        [Theory]
        [InlineData(1, 7, 7)]
        [InlineData(2, 2.5, 2.5)]
        [InlineData(3, "text", "text")]
        [InlineData(5, null, VariableExplorerResources.strMemoryBlock)]
        [InlineData(6, 42L, "42")]
        [InlineData(0, 1, VariableExplorerResources.strNoAttribute)]
        [InlineData(2, "not a number", VariableExplorerResources.strUnexpected)]
        public void InspectConvertsAValueByItsTypeCode(int typeCode, object value, object expected)
        {
            var node = new VariableExplorerNode(null, new MemoryNode("B1").Set(0, typeCode, value), false, null);
            Assert.Equal(expected, node.AttributeValue(0));
        }

        /// <summary>
        /// For counts (2, 2, 2) there are 8 elements, and element (1, 0, 1) sits at flat position
        /// (1 * 2 + 0) * 2 + 1 = 5, which is E5. Listing E0 to E7 in order proves the row order is
        /// kept.
        /// </summary>
        [Theory]
        [InlineData(2, 3)]
        [InlineData(2, 2, 2)]
        public void IndexedArrayListsEveryElementInOrder(params int[] counts)
        {
            int total = counts.Aggregate((a, b) => a * b);
            var array = new MemoryNode("Array").Indexed(counts);
            for (int i = 0; i < total; i++)
            {
                array.Add(new MemoryNode("E" + i));
            }
            var node = new VariableExplorerNode(null, array, false, null);
            Assert.Equal(Enumerable.Range(0, total).Select(i => "E" + i), node.Children.Select(n => n.Name));
        }

        [Fact]
        public void OpenReadsTheSimulationAndNamesTheRows()
        {
            var viewModel = this.Open(new MemoryApplication(this._tree));
            var root = viewModel.RootNode.Single();
            Assert.Equal("Root", root.Name);
            Assert.Equal("Data", root.Children.Single().Name);
            var rows = ((CxvVectorPropertyData) viewModel.GridAttributes).Cast<Row>().ToList();
            // The attribute grid always has 19 rows, all empty before anything is selected.
            Assert.Equal(19, rows.Count);
            Assert.Equal(VariableExplorerResources.strPathToNode, rows[0].Name.Value);
            Assert.Equal(VariableExplorerResources.strHasChildren, rows[18].Name.Value);
            Assert.All(rows, r => Assert.Null(r.Value.Value));
            Assert.Empty((CxvVectorPropertyData) viewModel.GridOptions);
            Assert.Empty((CxvVectorPropertyData) viewModel.GridPrompts);
        }

        [Fact]
        public void OpenWithoutSimulationHoldsNoNode()
        {
            var root = this.Open(null).RootNode.Single();
            Assert.Equal("Root", root.Name);
            Assert.Null(root.Path);
        }

        [Fact]
        public void SelectFillsTheAttributeRows()
        {
            var viewModel = this.Open(new MemoryApplication(this._tree));
            // Selecting a node fills all three grids from its attributes.
            Find(viewModel, "Data", "B1").IsSelected = true;
            var values = Values(viewModel.GridAttributes);
            Assert.Equal("Application.Tree.Data.B1", values[0]);
            Assert.Equal("Application.Tree.FindNode(\"\\Data\\B1\")", values[1]);
            Assert.Equal(0, values[2]);
            Assert.Equal(3.5, values[3]);
            Assert.Equal(VariableExplorerResources.strNoAttribute, values[5]);
            Assert.Equal("0x00000081 = HAP_RESULTS_SUCCESS|HAP_INPUT_COMPLETE", values[13]);
        }

        [Theory]
        [InlineData(0x00020000, "0x00020000 = HAP_EODISABLE")]
        [InlineData(0x00200000, "0x00200000 = HAP_NOT_RUN")]
        [InlineData(0, "0x00000000")]
        public void CompletionStatusNamesEachBit(int status, string expected)
        {
            // S is added directly under Tree beside Data, so Find reaches it with one name.
            this._tree.Add(new MemoryNode("S").Set((int) HAPAttributeNumber.HAP_COMPSTATUS, 1, status));
            var viewModel = this.Open(new MemoryApplication(this._tree));
            Find(viewModel, "S").IsSelected = true;
            Assert.Equal(expected, Values(viewModel.GridAttributes)[13]);
        }

        [Fact]
        public void OptionsAndPromptsGiveOneRowPerLine()
        {
            var viewModel = this.Open(new MemoryApplication(this._tree));
            Find(viewModel, "Data", "B1").IsSelected = true;
            Assert.Equal(new object[] { "first", "second" }, Values(viewModel.GridOptions));
            Assert.Equal(new object[] { "one", "two" }, Values(viewModel.GridPrompts));
            // Selecting B2 after B1 must shrink both grids to no rows, so an empty text yields no
            // line rather than one empty line.
            Find(viewModel, "Data", "B2").IsSelected = true;
            Assert.Empty((CxvVectorPropertyData) viewModel.GridOptions);
            Assert.Empty((CxvVectorPropertyData) viewModel.GridPrompts);
        }

        [Fact]
        public void RefreshRebuildsTheTreeFromTheSimulation()
        {
            var viewModel = this.Open(new MemoryApplication(this._tree));
            var changed = new List<string>();
            viewModel.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            this._tree.Add(new MemoryNode("Added"));
            // Refresh must raise PropertyChanged for RootNode alone. It must also show the node
            // added after Open, which proves the tree is read again from the simulation.
            viewModel.RefreshCommand.Execute(null);
            Assert.Equal(new[] { "RootNode" }, changed);
            Assert.Equal(new[] { "Data", "Added" }, viewModel.RootNode.Single().Children.Select(n => n.Name));
        }

        [Fact]
        public void CloseReleasesTheRootWithoutFailing()
        {
            var viewModel = this.Open(new MemoryApplication(this._tree));
            // Unload is what the page calls when it is unloaded; here it must not throw.
            Assert.Null(Record.Exception(() => viewModel.Unload()));
        }
    }
}
