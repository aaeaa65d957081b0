/*
 * Backs a tab page that shows a browsable tree of nodes and three grids describing the selected
 * node: a fixed list of attribute rows, its option list and its prompt list. On the first data
 * update it resolves the root application object from the Unity container, keeps that object's
 * Tree as the root node and fills in the attribute row names. Every assignment to Selection
 * refills all three grids from the chosen node. The Go To commands take a path, either typed by
 * the user or read from XML on the clipboard, and walk the view's TreeView, expanding items part
 * by part and selecting the deepest item that matched. Unload releases the COM reference held for
 * the root node.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using BelneLia.AspenCxs;
using BelneLia.AspenCxs.CxsViewModel;
using BelneLia.AspenCxs.CxsViewModel.CompositeEvents;
using BelneLia.AspenCxs.CxsViewModel.ViewData;
using BelneLia.LanroVex.Happ;
using BelneLia.LanroVex.Infrastructure;
using BelneLia.LanroVex.Localization;
using BelneLia.LanroVex.MMControls;
using BelneLia.WpfControls.Engineering;
using Microsoft.Practices.Composite.Presentation.Commands;
using Unity;

namespace BelneLia.LanroVex.Tools.VariableExplorer
{

    public class VariableExplorerViewModel : MMTabPageViewModel
    {

        #region For Grids
        /// <summary>
        /// One attribute grid row: its display name, its prompt and an attribute number. A number
        /// of -1 marks a row that UpdateAttributes computes from the array index instead of reading
        /// it through AttributeValue.
        /// </summary>
        internal struct AttributeInfo
        {
            public string name;
            public string prompt;
            public int number;
        }
        /// <summary>
        /// Item type shared by all three grid vectors: a name cell and a value cell.
        /// </summary>
        public class Attributes_Template
        {
            public CxvManualVariableData Name { get; set; }
            public CxvManualVariableData Value { get; set; }
        }
        /// <summary>
        /// Order matters. UpdateAttributes switches on the array index for rows whose number is -1,
        /// so indices 0, 1, 2 and 13 must stay path, call, dimension and completion status. The
        /// array length also fixes the attribute grid's row count.
        /// </summary>
        static AttributeInfo[] fields = new AttributeInfo[]{
            new AttributeInfo{name = VariableExplorerResources.strPathToNode, prompt = VariableExplorerResources.strPathToNodePrompt, number = -1},
            new AttributeInfo{name = VariableExplorerResources.strCall, prompt = VariableExplorerResources.strCallPrompt, number = -1},
            new AttributeInfo{name = VariableExplorerResources.strDimension, prompt = VariableExplorerResources.strDimensionPrompt, number = -1},
            new AttributeInfo{name = VariableExplorerResources.strValue, prompt = VariableExplorerResources.strValuePrompt, number = 0},
            new AttributeInfo{name = VariableExplorerResources.strPhysicalQuantity, prompt = VariableExplorerResources.strPhysicalQuantityPrompt, number = 2},
            new AttributeInfo{name = VariableExplorerResources.strUom, prompt = VariableExplorerResources.strUomPrompt, number = 3},
            new AttributeInfo{name = VariableExplorerResources.strBasis, prompt = VariableExplorerResources.strBasisPrompt, number = 13},
            new AttributeInfo{name = VariableExplorerResources.strRecordType, prompt = VariableExplorerResources.strRecordTypePrompt, number = 6},
            new AttributeInfo{name = VariableExplorerResources.strOutput , prompt = VariableExplorerResources.strOutputPrompt , number = (int) HAPAttributeNumber.HAP_OUTPUT },
            new AttributeInfo{name = VariableExplorerResources.strEnterable , prompt = VariableExplorerResources.strEnterablePrompt , number = 7},
            new AttributeInfo{name = VariableExplorerResources.strUpperLimit, prompt = VariableExplorerResources.strUpperLimitPrompt, number = 8},
            new AttributeInfo{name = VariableExplorerResources.strLowerLimit, prompt = VariableExplorerResources.strLowerLimitPrompt, number = 9},
            new AttributeInfo{name = VariableExplorerResources.strDefaultValue, prompt = VariableExplorerResources.strDefaultValuePrompt, number = 10},
            new AttributeInfo{name = VariableExplorerResources.strCompletionStatus, prompt = VariableExplorerResources.strCompletionStatusPrompt, number = -1},
            new AttributeInfo{name = VariableExplorerResources.strInOrOut , prompt = VariableExplorerResources.strInOrOutPrompt , number = (int) HAPAttributeNumber.HAP_INPUTCELLTYPE },
            new AttributeInfo{name = VariableExplorerResources.strGender , prompt = VariableExplorerResources.strGenderPrompt , number = (int) HAPAttributeNumber.HAP_PORTDIR },
            new AttributeInfo{name = VariableExplorerResources.strMultiport , prompt = VariableExplorerResources.strMultiportPrompt , number = (int) HAPAttributeNumber.HAP_PORTCARDTYPE},
            new AttributeInfo{name = VariableExplorerResources.strPortType , prompt = VariableExplorerResources.strPortTypePrompt , number = (int) HAPAttributeNumber.HAP_PORTTYPE},
            new AttributeInfo{name = VariableExplorerResources.strHasChildren , prompt = VariableExplorerResources.strHasChildrenPrompt , number = (int) HAPAttributeNumber.HAP_HASCHILDREN }
        };


        /// <summary>
        /// A fixed count equal to fields.Count() keeps row i of this grid paired with fields[i] in
        /// both OnUpdateData and UpdateAttributes.
        /// </summary>
        public static CxvPropertyDeclaration GridAttributes_Property = CxvPropertyDeclaration.Register("GridAttributes", typeof(VariableExplorerViewModel), new CxvVectorProperty()
        {
            IndexBasis = new CxvFixedCountIndexBasis() { FixedCount = fields.Count() },
            ItemType = typeof(Attributes_Template)
        });

        /// <summary>
        /// The row count follows the "NumOptions" parameter, which UpdateOptions sets to the number
        /// of option lines, or 0.
        /// </summary>
        public static CxvPropertyDeclaration GridOptions_Properties =
    CxvPropertyDeclaration.Register("GridOptions", typeof(VariableExplorerViewModel), new CxvVectorProperty()
    {
        IndexBasis = new CxvParameterIndexBasis() { Parameter = "NumOptions" },
        ItemType = typeof(Attributes_Template),
    });
        /// <summary>
        /// The row count follows the "NumPrompts" parameter, which UpdatePrompts sets to the number
        /// of prompt lines, or 0.
        /// </summary>
        public static CxvPropertyDeclaration GridPrompts_Properties =
CxvPropertyDeclaration.Register("GridPrompts", typeof(VariableExplorerViewModel), new CxvVectorProperty()
{
    IndexBasis = new CxvParameterIndexBasis() { Parameter = "NumPrompts" },
    ItemType = typeof(Attributes_Template),
});
        #endregion

        #region Fields
        /// <summary>
        /// Both Go To commands refuse any path containing this substring and show
        /// FunctionNotAllowedMessage instead.
        /// </summary>
        private const string SharedDataString = "SharedData";
        private const string FunctionNotAllowedMessage = "This function is not allowed for this variable.";
        /// <summary>
        /// Tree of the resolved application object. It stays null if resolution or the Tree read
        /// fails, and it is released in Unload.
        /// </summary>
        private IHNode _rootNode;
        /// <summary>
        /// Written only by the Selection setter, which also refreshes the grids.
        /// </summary>
        private VariableExplorerNode _selection;

        /// <summary>
        /// Created on first read of RefreshCommand and reused afterwards.
        /// </summary>
        private ICommand _refreshCommand;

        #endregion
        /// <summary>
        /// Setup runs only on the initial update. A failure to resolve the application or read its
        /// tree is logged without rethrowing, leaving _rootNode null so the tree shows an empty
        /// root. The Name and Value cells created here are the ones UpdateAttributes writes to, so
        /// it needs this step to have run first.
        /// </summary>
        protected override void OnUpdateData()
        {
            if (IsInitialUpdate)
            {

                #region Initialize the tree
                {
                    IHapp happ = null;
                    try
                    {
                        // Looked up by the registration name "RootApplicationObject" under type
                        // object. The as cast yields null for an object that is not IHapp, which
                        // then skips the tree read.
                        happ = UnityContainer.Resolve(typeof(object), "RootApplicationObject") as IHapp;
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.Log(ex, UnityContainer, SystemEnvironment.ApplicationName, "VariableExplorerViewModel.OnUpdateData", false);
                    }
                    if (happ != null)
                    {
                        try
                        {
                            _rootNode = happ.Tree;
                        }
                        catch (Exception ex)
                        {
                            ExceptionHelper.Log(ex, UnityContainer, SystemEnvironment.ApplicationName, "VariableExplorerViewModel.OnUpdateData", false);
                        }
                    }

                }
                #endregion

                var gridAttributes = GridAttributes as CxvVectorPropertyData;
                for (var i = 0; i < fields.Count(); i++)
                {
                    var item = gridAttributes[i] as Attributes_Template;
                    // The name cell holds fixed localized text. The value cell starts empty and is
                    // filled by UpdateAttributes.
                    item.Name = new CxvManualVariableData() { Value = fields[i].name, ValueType = typeof(String), VariablePrompt = fields[i].prompt };
                    item.Value = new CxvManualVariableData() { ValueType = typeof(String), VariablePrompt = fields[i].prompt };
                }
                // The option and prompt grids start with no rows; they grow only once a selection
                // is made.
                ResolveUpdateParameter("NumOptions", 0);
                ResolveUpdateParameter("NumPrompts", 0);
                // _selection is still null at this point, so this clears every value cell.
                UpdateAttributes();
            }
            base.OnUpdateData();
        }

        /// <summary>
        /// For each attribute row: a null selection clears the value; a row numbered -1 is computed
        /// by its index; any other row reads AttributeValue for its number.
        /// </summary>
        private void UpdateAttributes()
        {
            var gridAttributes = GridAttributes as CxvVectorPropertyData;
            for (var i = 0; i < fields.Count(); i++)
            {
                var item = gridAttributes[i] as Attributes_Template;
                if (_selection == null)
                    item.Value.Value = null;
                else
                {
                    if (fields[i].number == -1)
                    {
                        switch (i)
                        {

                            case 0:
                                item.Value.Value = _selection.Path;
                                break;
                            case 1:
                                // For a path such as "Application.Tree.Data.Blocks", the dots
                                // become backslashes ("Application\Tree\Data\Blocks"), and the
                                // leading pair becomes a FindNode call, giving
                                // Application.Tree.FindNode("\Data\Blocks"). The bare tree path
                                // itself is left as is.
                                string path = _selection.Path;
                                if (path != "Application.Tree")
                                {
                                    path = path.Replace('.', '\\');
                                    path = path.Replace(@"Application\Tree", "Application.Tree.FindNode(\"");
                                    path += "\")";
                                }
                                item.Value.Value = path;
                                break;
                            case 2:
                                item.Value.Value = _selection.Dimension;
                                break;
                            case 13:
                                // A value that is not an int gives a null status and an empty
                                // cell.
                                int? status = _selection.AttributeValue(HAPAttributeNumber.HAP_COMPSTATUS) as int?;
                                if (status.HasValue)
                                {
                                    // Shown as 8 hex digits. For a nonzero value, the name of each
                                    // recognized set bit follows, joined by "|", and the trailing
                                    // "|" is trimmed. For example, 0x81 becomes "0x00000081 =
                                    // HAP_RESULTS_SUCCESS|HAP_INPUT_COMPLETE". Names appear in the
                                    // order of these checks, not in bit order, and bits not
                                    // checked here show only in the hex part.
                                    string result = "0x" + status.Value.ToString("X8");
                                    if (status.Value != 0)
                                    {
                                        result += " = ";
                                        if ((status.Value & 0x00000001) != 0)
                                            result += "HAP_RESULTS_SUCCESS" + "|";
                                        if ((status.Value & 0x00000002) != 0)
                                            result += "HAP_NORESULTS" + "|";
                                        if ((status.Value & 0x00000004) != 0)
                                            result += "HAP_RESULTS_WARNINGS" + "|";
                                        if ((status.Value & 0x00000008) != 0)
                                            result += "HAP_RESULTS_INACCESS" + "|";
                                        if ((status.Value & 0x00000010) != 0)
                                            result += "HAP_RESULTS_INCOMPAT" + "|";
                                        if ((status.Value & 0x00000020) != 0)
                                            result += "HAP_RESULTS_ERRORS" + "|";
                                        if ((status.Value & 0x00000040) != 0)
                                            result += "HAP_INPUT_INCOMPLETE" + "|";
                                        if ((status.Value & 0x00000080) != 0)
                                            result += "HAP_INPUT_COMPLETE" + "|";
                                        if ((status.Value & 0x00000100) != 0)
                                            result += "HAP_INPUT_INACCESS" + "|";
                                        if ((status.Value & 0x00000200) != 0)
                                            result += "HAP_INPUT_NEUTRAL" + "|";
                                        if ((status.Value & 0x00000400) != 0)
                                            result += "HAP_UNRECONCILED" + "|";
                                        if ((status.Value & 0x00000800) != 0)
                                            result += "HAP_RECONCILED" + "|";
                                        if ((status.Value & 0x00001000) != 0)
                                            result += "HAP_DISABLED" + "|";
                                        if ((status.Value & 0x00002000) != 0)
                                            result += "HAP_ENABLED" + "|";
                                        if ((status.Value & 0x00004000) != 0)
                                            result += "HAP_EOSYNC" + "|";
                                        if ((status.Value & 0x00020000) != 0)
                                            result += "HAP_EODISABLE" + "|";
                                        if ((status.Value & 0x00040000) != 0)
                                            result += "HAP_EOFAIL" + "|";
                                        if ((status.Value & 0x00080000) != 0)
                                            result += "HAP_EOERROR" + "|";
                                        if ((status.Value & 0x00008000) != 0)
                                            result += "HAP_EOSYNC_WARNINGS" + "|";
                                        if ((status.Value & 0x00010000) != 0)
                                            result += "HAP_EOSYNC_ERRORS" + "|";
                                        if ((status.Value & 0x00200000) != 0)
                                            result += "HAP_NOT_RUN" + "|";
                                        result = result.Substring(0, result.Length - 1);
                                    }
                                    item.Value.Value = result;
                                }
                                else
                                    item.Value.Value = null;
                                break;
                            default:
                                break;
                        }
                        // Skips the generic AttributeValue read below, since -1 is not an
                        // attribute number.
                        continue;
                    }
                    // The row's number is passed to the node as an HAPAttributeNumber.
                    item.Value.Value = _selection.AttributeValue((HAPAttributeNumber)fields[i].number);
                }
            }
        }
        /// <summary>
        /// Reads the node's option list as one string and splits it on '\n', one row per line. For
        /// example, "A\nB\nC" gives three rows, and a trailing newline adds an empty last row. Rows
        /// get a value cell on first use because OnUpdateData creates none for this grid, and their
        /// name cell is never set. The loop indexes lines by the vector's Count, so it relies on
        /// the parameter update having resized the vector to lines.Count().
        /// </summary>
        private void UpdateOptions()
        {
            var options = _selection == null ? null : (string)_selection.AttributeValue(HAPAttributeNumber.HAP_OPTIONLIST);
            if (String.IsNullOrEmpty(options))
            {
                ResolveUpdateParameter("NumOptions", 0);
                return;
            }
            var lines = options.Split('\n');
            ResolveUpdateParameter("NumOptions", lines.Count());
            var gridOptions = GridOptions as CxvVectorPropertyData;
            for (var i = 0; i < gridOptions.Count; i++)
            {
                var item = gridOptions[i] as Attributes_Template;
                if (item.Value == null)
                    item.Value = new CxvManualVariableData() { ValueType = typeof(String), };
                item.Value.Value = lines[i];
            }
        }
        /// <summary>
        /// Same procedure as UpdateOptions, applied to the node's HAP_PROMPT text and the
        /// "NumPrompts" parameter.
        /// </summary>
        private void UpdatePrompts()
        {
            var prompts = _selection == null ? null : (String)_selection.AttributeValue(HAPAttributeNumber.HAP_PROMPT);
            if (String.IsNullOrEmpty(prompts))
            {
                ResolveUpdateParameter("NumPrompts", 0);
                return;
            }
            var lines = prompts.Split('\n');
            ResolveUpdateParameter("NumPrompts", lines.Count());
            var gridPrompts = GridPrompts as CxvVectorPropertyData;
            for (var i = 0; i < gridPrompts.Count; i++)
            {
                var item = gridPrompts[i] as Attributes_Template;
                if (item.Value == null)
                    item.Value = new CxvManualVariableData() { ValueType = typeof(String), };
                item.Value.Value = lines[i];
            }
        }
        /// <summary>
        /// Releases the COM reference to the tree. Any exception is swallowed so that base.Unload
        /// still runs.
        /// </summary>
        public override void Unload()
        {
            if (_rootNode != null)
            {
                try
                {

                    Marshal.ReleaseComObject(_rootNode);
                }
                catch (Exception)
                {
                }
            }

            base.Unload();
        }
        /// <summary>
        /// Every read builds a new collection with a new root VariableExplorerNode named "Root"
        /// wrapping _rootNode. Raising a change for this property therefore rebuilds the tree,
        /// which is how Refresh works.
        /// </summary>
        public ObservableCollection<VariableExplorerNode> RootNode
        {
            get
            {
                return new ObservableCollection<VariableExplorerNode>() { new VariableExplorerNode(null, "Root", _rootNode, false, this) };
            }
        }
        /// <summary>
        /// The three grids are refreshed in this order on every assignment, including null, which
        /// empties them. No property change is raised here.
        /// </summary>
        public VariableExplorerNode Selection
        {
            get { return this._selection; }
            set
            {

                _selection = value;
                UpdateAttributes();
                UpdateOptions();
                UpdatePrompts();

            }
        }
        /// <summary>
        /// The grid getters return the stored vector data for each declaration; callers cast it to
        /// CxvVectorPropertyData.
        /// </summary>
        public object GridAttributes { get { return GetValue(GridAttributes_Property); } }
        public object GridOptions { get { return GetValue(GridOptions_Properties); } }
        public object GridPrompts { get { return GetValue(GridPrompts_Properties); } }

        #region Refresh command
        /// <summary>
        /// Lazily created once and reused afterwards, unlike the Go To commands, which build a new
        /// instance on each read.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                if (this._refreshCommand == null)
                {
                    this._refreshCommand = new DelegateCommand<object>(this.ExecuteRefreshCommand);
                }
                return this._refreshCommand;
            }
        }

        /// <summary>
        /// The selected path is captured before the tree is rebuilt, then GotoPath expands and
        /// selects the matching item in the new tree. Without a selection, refresh only rebuilds
        /// the tree.
        /// </summary>
        private void ExecuteRefreshCommand(object obj)
        {
            string path = null;
            if (Selection != null)
                path = Selection.Path;
            OnPropertyChanged("RootNode");
            if (!String.IsNullOrEmpty(path))
                GotoPath(path);
            return;
        }
        #endregion

        #region Go To Clipboard Command
        public ICommand GotoClipboardCommand
        {
            get
            {
                // Enabled only while the clipboard holds data in "ASI Format"; see HasClipboard.
                return new DelegateCommand<object>(this.ExecuteGotoClipboardCommand , this.CanExecuteGoToClipboardCommand);
            }
        }

        public bool HasClipboard
        {
            get
            {
                return ClipboardWrapper.ContainsData("ASI Format");
            }
        }
        
        //Check if we can paste something from the clipboard
        private bool CanExecuteGoToClipboardCommand(object parameter)
        {
            return HasClipboard;
        }
        
        //Main guts of the GoTo Clipboard Command
        private void ExecuteGotoClipboardCommand(object parameter)
        {
            // Does nothing when the clipboard yields no path. The value is read again here rather
            // than reused from the CanExecute check.
            String path = GetFirstPath();
            if (!String.IsNullOrEmpty(path))
            {
                //exclude global data (path contains "SharedData")
                if (path.Contains(SharedDataString))
                {
                    MessageBox.Show(FunctionNotAllowedMessage);
                }
                else
                {
                    GotoPath(path);
                }
            }
        }
        #endregion

        #region Go To Command
        public ICommand GotoCommand
        {
            get { return new DelegateCommand<object>(this.ExecuteGotoCommand); }
        }

        /// <summary>
        /// Prefills the input dialog with the clipboard path. A SharedData path is refused with a
        /// message and the dialog opens empty instead. A null DialogResult counts as cancel. On OK
        /// the entered text is passed to GotoPath.
        /// </summary>
        private void ExecuteGotoCommand(object arg)
        {
            string path = GetFirstPath();
            if (path != null && path.Contains(SharedDataString))
            {
                MessageBox.Show(FunctionNotAllowedMessage);
                path = null;
            }
            GetUserInputEventArgs getInputArgs = new GetUserInputEventArgs()
            {
                Title = VariableExplorerResources.strGoto,
                Message = VariableExplorerResources.strGotoPrompt,
                InputMask = 6,
                InputValue = path,
                MaxTextLength = 1024
            };
            this.GetUserInput(getInputArgs);
            if (getInputArgs.DialogResult.GetValueOrDefault(false))
            {
                this.GotoPath(getInputArgs.InputValue.ToString());
            }
        }

       
        /// <summary>
        /// Returns null unless the clipboard holds "ASI Format" data as a MemoryStream with
        /// non-empty text whose XML has a Path element. The content of the first such element is
        /// returned. XML errors are swallowed and also give null.
        /// </summary>
        private String GetFirstPath()
        {
            String path = null;
            if (ClipboardWrapper.ContainsData("ASI Format"))
            {
                MemoryStream memoryStream = ClipboardWrapper.GetData("ASI Format") as MemoryStream;
                if (memoryStream != null)
                {
                    String clipText;
                    using (StreamReader reader = new StreamReader(memoryStream))
                    {
                        clipText = reader.ReadToEnd();
                    }
                    if (!String.IsNullOrEmpty(clipText))
                    {
                        try
                        {
                            using (XmlReader xmlReader = XmlReader.Create(new StringReader(clipText)))
                            {
                                if (xmlReader.ReadToDescendant("Path"))
                                {
                                    path = xmlReader.ReadElementContentAsString();
                                    // The V8 prefix must be replaced first. "cxs:Top.appModel" is
                                    // a prefix of "cxs:Top.appModelV8", so the reverse order would
                                    // turn "cxs:Top.appModelV8.X" into "DataV8.X" instead of
                                    // "Data.X".
                                    path = path.Replace("cxs:Top.appModelV8", "Data");
                                    path = path.Replace("cxs:Top.appModel", "Data");
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            return path;
        }
        #endregion
        
        private void GotoPath(String path)
        {
            // Backslashes become dots and "Application.Tree" is removed, so both call-style and
            // dotted paths reduce to a path relative to the root. For example,
            // "Application\Tree\Data" becomes ".Data" before CxsPath.Split.
            path = path.Replace('\\', '.');
            path = path.Replace(@"Application.Tree", "");
            string[] parts = CxsPath.Split(path);
            TreeView nodeTree = (this.View as VariableExplorer).nodeTree;
            // The walk starts at the container of the single root item. This assumes the view is a
            // VariableExplorer; layout runs first so that a tree just rebuilt by Refresh has its root
            // container generated.
            nodeTree.UpdateLayout();
            var currentNode = (nodeTree.ItemContainerGenerator.ContainerFromItem(nodeTree.Items[0])) as TreeViewItem;
            foreach (var part in parts)
            {
                // Children of a collapsed item have no containers yet. The item is expanded first,
                // and the empty Render-priority Invoke blocks until queued dispatcher work has
                // run, so the child containers can exist before the lookup below.
                if (!currentNode.IsExpanded)
                {
                    currentNode.IsExpanded = true;
                    nodeTree.Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.Render, null);
                }
                TreeViewItem childNode = null;
                foreach (var childObj in currentNode.Items)
                {
                    // A null container, one not yet generated, is skipped. Matching compares the
                    // part with the Name of the VariableExplorerNode in the header.
                    TreeViewItem child = (currentNode.ItemContainerGenerator.ContainerFromItem(childObj)) as TreeViewItem;
                    if (child != null && child.Header != null)
                    {
                        var headerNode = child.Header as VariableExplorerNode;
                        if (headerNode != null && headerNode.Name == part)
                        {
                            childNode = child;
                            break;
                        }
                    }
                }
                // The walk stops at the first part with no matching child.
                if (childNode == null)
                    break;
                currentNode = childNode;
            }
            // The deepest matched item is selected. If the first part fails to match, this is the
            // root item.
            currentNode.IsSelected = true;
        }

    }
}
