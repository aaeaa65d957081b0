/*
 * Hosts the variable explorer tab: it names VariableExplorerViewModel as its view model type,
 * copies tree selection changes into the nodes' IsSelected flags, and enables the tree menu's
 * first item only while the view model has a clipboard.
 */
namespace BelneLia.LanroVex.Tools.VariableExplorer
{
    using BelneLia.LanroVex.MMControls;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;

    [ProgId("VariableExplorer.VariableExplorer")]
    public partial class VariableExplorer : MMTabPage
    {
        public VariableExplorer()
        {
            base.ViewModelType = typeof(VariableExplorerViewModel);
            this.InitializeComponent();
        }

        protected override void DoFocusFirstControl()
        {
        }

        /// <summary>
        /// The new node is marked first; clearing the old one leaves the view model's Selection on
        /// the new node.
        /// </summary>
        private void nodeTree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            VariableExplorerNode oldValue = e.OldValue as VariableExplorerNode;
            VariableExplorerNode newValue = e.NewValue as VariableExplorerNode;
            if (newValue != null)
            {
                newValue.IsSelected = true;
            }
            if (oldValue != null)
            {
                oldValue.IsSelected = false;
            }
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            // Only the tree's own menu is adjusted; menus from other sources get the base
            // handling.
            if (e.Source == this.nodeTree)
            {
                (this.nodeTree.ContextMenu.Items[0] as MenuItem).IsEnabled = (base.ViewModel as VariableExplorerViewModel).HasClipboard;
            }
            else
            {
                base.OnContextMenuOpening(e);
            }
        }
    }
}
