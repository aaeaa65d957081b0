/*
 * Wraps IHNode COM objects as tree nodes for the variable explorer. Children builds a fresh list
 * of child wrappers from the node's elements on each read, using indexed access for two- and
 * three-dimensional indexed nodes and plain enumeration otherwise. Before building, it disposes
 * the previous wrappers so that their COM references are released. AttributeValue turns a numbered
 * attribute into an int, double or string for display, or into a resource message when the
 * attribute is absent, unreadable or a memory block. Each wrapper keeps its parent and the shared
 * view model, so Path is built by walking up the parents and IsSelected can report selection to
 * the view model.
 */
namespace BelneLia.LanroVex.Tools.VariableExplorer
{
    using BelneLia.LanroVex.Happ;
    using BelneLia.LanroVex.Localization;
    using System;
    using System.Collections.ObjectModel;
    using System.Runtime.InteropServices;

    public class VariableExplorerNode : IDisposable
    {
        /// <summary>
        /// Holds the wrappers made by the last read of Children; they are disposed at the start of
        /// the next read.
        /// </summary>
        public ObservableCollection<VariableExplorerNode> _children;
        /// <summary>
        /// Shared view model that receives this node as its Selection whenever IsSelected is set to
        /// true.
        /// </summary>
        private VariableExplorerViewModel _explorer;
        private bool _isSelected;
        private string _name;
        /// <summary>
        /// Null for the root; Path follows these links upward.
        /// </summary>
        private VariableExplorerNode _parent;
        /// <summary>
        /// When true, Dispose releases the COM node; Children always builds its wrappers with true,
        /// so child wrappers own their nodes.
        /// </summary>
        private bool _releaseOnDelete;
        private IHNode _node;

        /// <summary>
        /// Leaves the name unset, so Name reads it from the node on first access.
        /// </summary>
        public VariableExplorerNode(VariableExplorerNode parent, IHNode node, bool releaseOnDelete, VariableExplorerViewModel explorer)
        {
            this._releaseOnDelete = releaseOnDelete;
            this._node = node;
            this._explorer = explorer;
            this._parent = parent;
        }

        /// <summary>
        /// Takes the display name directly, so Name does not query the node while this name is
        /// non-null.
        /// </summary>
        public VariableExplorerNode(VariableExplorerNode parent, string name, IHNode node, bool releaseOnDelete, VariableExplorerViewModel explorer)
        {
            this._releaseOnDelete = releaseOnDelete;
            this._node = node;
            this._name = name;
            this._explorer = explorer;
            this._parent = parent;
        }

        /// <summary>
        /// Converts the attribute according to the node's reported attribute type. It returns null
        /// when there is no node, strNoAttribute when the attribute is missing or HasAttribute
        /// throws a COMException, and strUnexpected when any later call or cast throws. A type code
        /// outside 0 to 6 falls out of the switch and returns null.
        /// </summary>
        internal object AttributeValue(HAPAttributeNumber attributeNumber)
        {
            object value;
            if (this._node == null)
            {
                return null;
            }
            try
            {
                if (!this._node.get_HasAttribute((short) attributeNumber))
                {
                    return VariableExplorerResources.strNoAttribute;
                }
            }
            catch (COMException)
            {
                return VariableExplorerResources.strNoAttribute;
            }
            try
            {
                // A stored value that does not match its reported type makes the unboxing cast
                // below throw, and the outer catch then returns strUnexpected.
                switch (this._node.get_AttributeType((short) attributeNumber))
                {
                    case 0:
                        return VariableExplorerResources.strNoAttribute;

                    case 1:
                        value = this._node.get_AttributeValue((short) attributeNumber, Type.Missing);
                        if (value == null)
                        {
                            return null;
                        }
                        return (int) value;

                    case 2:
                        value = this._node.get_AttributeValue((short) attributeNumber, Type.Missing);
                        if (value == null)
                        {
                            return null;
                        }
                        return (double) value;

                    case 3:
                        value = this._node.get_AttributeValue((short) attributeNumber, Type.Missing);
                        if (value == null)
                        {
                            return null;
                        }
                        return (string) value;

                    case 4:
                    {
                        // Type 4 holds a node whose elements' attribute 0 values are joined with
                        // newlines; three elements a, b and c give "a\nb\nc", with no trailing
                        // newline. If the value is not a node, the switch breaks and null is
                        // returned.
                        IHNode node = this._node.get_AttributeValue((short) attributeNumber, Type.Missing) as IHNode;
                        if (node != null)
                        {
                            string text = "";
                            IHNodeCol col = node.Elements;
                            if (col != null)
                            {
                                for (int i = 0; i < col.Count; i++)
                                {
                                    IHNode element = col.get_Item(i, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                                    if (element != null)
                                    {
                                        text = text + ((string) element.get_AttributeValue(0, Type.Missing));
                                        if (i != col.Count - 1)
                                        {
                                            text = text + "\n";
                                        }
                                        // Each element, and afterwards the collection, is released
                                        // once read, since only the text is kept.
                                        Marshal.ReleaseComObject(element);
                                    }
                                }
                                Marshal.ReleaseComObject(col);
                            }
                            return text;
                        }
                        break;
                    }
                    case 5:
                        // Memory blocks are not read; only a resource label is returned.
                        return VariableExplorerResources.strMemoryBlock;

                    case 6:
                    {
                        // Type 6 is shown through the value's own ToString, and a null value gives
                        // null.
                        value = this._node.get_AttributeValue((short) attributeNumber, Type.Missing);
                        if (value != null)
                        {
                            return value.ToString();
                        }
                        break;
                    }
                }
            }
            catch (Exception)
            {
                return VariableExplorerResources.strUnexpected;
            }
            return null;
        }

        public virtual ObservableCollection<VariableExplorerNode> Children
        {
            get
            {
                // A new collection is built on every read, so each access makes fresh child
                // wrappers that own their COM references; the wrappers of the previous read are
                // disposed first so that their COM references are released.
                if (this._children != null)
                {
                    foreach (VariableExplorerNode child in this._children)
                    {
                        child.Dispose();
                    }
                }
                this._children = new ObservableCollection<VariableExplorerNode>();
                // A node of dimension 0 gets an empty list.
                if (this._node.Dimension != 0)
                {
                    bool isIndexed = false;
                    try
                    {
                        // Any exception here, including one from the dynamic comparison, leaves
                        // isIndexed false, so the node is listed by plain enumeration instead.
                        if (this._node.get_HasAttribute(0x17) && (((dynamic) this._node.get_AttributeValue(0x17, Type.Missing)) == 1))
                        {
                            isIndexed = true;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    if (isIndexed)
                    {
                        try
                        {
                            IHNodeCol elements = this._node.Elements;
                            // Element 0 of the collection gives the outer count.
                            int count = (int) elements[0];
                            // Only dimensions 2 and 3 are read on this path; any other dimension
                            // returns an empty list.
                            if (this._node.Dimension == 2)
                            {
                                // Element 1 gives the inner count; every element (i, j) is listed
                                // in row order.
                                int innerCount = (int) elements[1];
                                for (int i = 0; i < count; i++)
                                {
                                    for (int j = 0; j < innerCount; j++)
                                    {
                                        IHNode child = elements.get_Item(i, j, Type.Missing, Type.Missing, Type.Missing);
                                        if (child != null)
                                        {
                                            this._children.Add(new VariableExplorerNode(this, child, true, this._explorer));
                                        }
                                    }
                                }
                            }
                            else if (this._node.Dimension == 3)
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    // Element 1 gives the middle count and element 2 the innermost;
                                    // with counts of 2, 3 and 2 this lists (0,0,0) through
                                    // (1,2,1), twelve children.
                                    int middleCount = (int) elements[1];
                                    int innerCount = (int) elements[2];
                                    for (int j = 0; j < middleCount; j++)
                                    {
                                        for (int k = 0; k < innerCount; k++)
                                        {
                                            IHNode item = elements.get_Item(i, j, k, Type.Missing, Type.Missing);
                                            if (item != null)
                                            {
                                                this._children.Add(new VariableExplorerNode(this, item, true, this._explorer));
                                            }
                                        }
                                    }
                                }
                            }
                            // The collection is fetched only to reach the elements, so it is
                            // released as in AttributeValue.
                            Marshal.ReleaseComObject(elements);
                        }
                        catch (Exception)
                        {
                        }
                        // If an exception stops the listing, the children added before it are
                        // still returned.
                        return this._children;
                    }
                    // Non-indexed nodes are listed by enumerating Elements, and each element
                    // becomes an owning child wrapper.
                    foreach (IHNode element in this._node.Elements)
                    {
                        this._children.Add(new VariableExplorerNode(this, element, true, this._explorer));
                    }
                }
                return this._children;
            }
        }

        /// <summary>
        /// Releases only this wrapper's own node; the wrappers in _children are disposed only when
        /// Children is read again.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Wrappers built with releaseOnDelete false leave the COM node alone, and a failing
            // release is ignored.
            if (disposing && this._releaseOnDelete)
            {
                try
                {
                    Marshal.ReleaseComObject(this._node);
                }
                catch (Exception)
                {
                }
            }
        }

        internal int Dimension
        {
            get
            {
                // Reports 0 instead of throwing when there is no node or the COM call fails.
                if (this._node == null)
                {
                    return 0;
                }
                try
                {
                    return this._node.Dimension;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }
            set
            {
                // Setting false only clears the flag, and the view model's Selection stays as it
                // was.
                this._isSelected = value;
                if (this._isSelected)
                {
                    this._explorer.Selection = this;
                }
            }
        }

        public virtual string Name
        {
            get
            {
                // The name is read once through the node's default indexer and cached. A failure
                // caches the text "Threw exception", so later reads do not retry.
                if ((this._name == null) && (this._node != null))
                {
                    try
                    {
                        this._name = this._node[Type.Missing];
                    }
                    catch (Exception)
                    {
                        this._name = "Threw exception";
                    }
                }
                return this._name;
            }
        }

        /// <summary>
        /// Builds a dotted path from the root. The root gives "Application.Tree", its child named
        /// Speed gives "Application.Tree.Speed", and a child of that named Max gives
        /// "Application.Tree.Speed.Max". A wrapper with no node returns null.
        /// </summary>
        internal string Path
        {
            get
            {
                if (this._node == null)
                {
                    return null;
                }
                string path = "Application.Tree";
                if (this._parent != null)
                {
                    path = this._parent.Path + "." + this.Name;
                }
                return path;
            }
        }
    }
}
