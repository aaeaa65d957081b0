// Stand-in for the simulation's automation interface (a COM server of the host program), with only the
// members the Variable Explorer calls, and beside it an in-memory simulation that the example and the
// tests build trees with.
namespace BelneLia.LanroVex.Happ
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public enum HAPAttributeNumber
    {
        HAP_PROMPT = 1,
        HAP_OUTPUT = 4,
        HAP_COMPSTATUS = 5,
        HAP_OPTIONLIST = 11,
        HAP_INPUTCELLTYPE = 12,
        HAP_PORTDIR = 14,
        HAP_PORTCARDTYPE = 15,
        HAP_PORTTYPE = 16,
        HAP_HASCHILDREN = 17,
    }

    public interface IHapp
    {
        IHNode Tree { get; }
    }

    public interface IHNode
    {
        string this[object location] { get; }

        int Dimension { get; }

        IHNodeCol Elements { get; }

        bool get_HasAttribute(short attributeNumber);

        int get_AttributeType(short attributeNumber);

        object get_AttributeValue(short attributeNumber, object location);
    }

    public interface IHNodeCol : IEnumerable
    {
        int Count { get; }

        int this[int dimension] { get; }

        IHNode get_Item(object loc1, object loc2, object loc3, object loc4, object loc5);
    }

    public class MemoryApplication : IHapp
    {
        public MemoryApplication(MemoryNode tree)
        {
            this.Tree = tree;
        }

        public IHNode Tree { get; private set; }
    }

    /// <summary>
    /// A named node with attributes (number to type code 1-6 and value) and elements. An indexed array
    /// (see <see cref="Indexed"/>) keeps its elements in row order and addresses them by (i, j[, k]).
    /// </summary>
    public class MemoryNode : IHNode
    {
        private readonly Dictionary<short, KeyValuePair<int, object>> _attributes = new Dictionary<short, KeyValuePair<int, object>>();
        private readonly MemoryNodeCol _elements = new MemoryNodeCol();
        private int _dimension = 1;

        public MemoryNode(string name, params MemoryNode[] elements)
        {
            this.Name = name;
            this._elements.Nodes.AddRange(elements);
        }

        public string Name { get; private set; }

        public string this[object location] => this.Name;

        public int Dimension => this._elements.Nodes.Count == 0 ? 0 : this._dimension;

        public IHNodeCol Elements => this._elements;

        public MemoryNode Add(MemoryNode element)
        {
            this._elements.Nodes.Add(element);
            return this;
        }

        public MemoryNode Set(int attributeNumber, int typeCode, object value)
        {
            this._attributes[(short) attributeNumber] = new KeyValuePair<int, object>(typeCode, value);
            return this;
        }

        /// <summary>Makes this node an indexed array with these counts along each dimension.</summary>
        public MemoryNode Indexed(params int[] counts)
        {
            this._dimension = counts.Length;
            this._elements.Counts = counts;
            return this.Set(0x17, 1, 1);
        }

        public bool get_HasAttribute(short attributeNumber) => this._attributes.ContainsKey(attributeNumber);

        public int get_AttributeType(short attributeNumber) => this.Attribute(attributeNumber).Key;

        public object get_AttributeValue(short attributeNumber, object location) => this.Attribute(attributeNumber).Value;

        private KeyValuePair<int, object> Attribute(short attributeNumber)
        {
            KeyValuePair<int, object> attribute;
            if (!this._attributes.TryGetValue(attributeNumber, out attribute))
            {
                throw new ArgumentException("No attribute " + attributeNumber + " on " + this.Name);
            }
            return attribute;
        }
    }

    public class MemoryNodeCol : IHNodeCol
    {
        internal readonly List<MemoryNode> Nodes = new List<MemoryNode>();

        internal int[] Counts { get; set; }

        public int Count => this.Nodes.Count;

        public int this[int dimension] => this.Counts == null ? this.Nodes.Count : this.Counts[dimension];

        public IHNode get_Item(object loc1, object loc2, object loc3, object loc4, object loc5)
        {
            // Row order: the flat position of (i, j, k) is (i * count[1] + j) * count[2] + k.
            int position = 0, dimension = 0;
            foreach (object location in new[] { loc1, loc2, loc3, loc4, loc5 }.TakeWhile(l => l != Type.Missing))
            {
                int index = Convert.ToInt32(location);
                if (index < 0 || index >= this[dimension])
                {
                    throw new IndexOutOfRangeException("Index " + index + " along dimension " + dimension);
                }
                position = (position * this[dimension]) + index;
                dimension++;
            }
            return this.Nodes[position];
        }

        public IEnumerator GetEnumerator() => this.Nodes.GetEnumerator();
    }
}
