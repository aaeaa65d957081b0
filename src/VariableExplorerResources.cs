/*
 * Holds the fixed English texts the Variable Explorer shows: placeholders for values it cannot
 * show, the Go To request, and a label with a prompt for each row of the attribute grid. The tests
 * show where the placeholders go. A node may lack the attribute, the attribute may hold a memory
 * block, or its value may not match its type code. Each label strX is paired by name with
 * strXPrompt. These are const fields, so their texts are built into every assembly that uses them,
 * and a changed text reaches a caller only once that caller is rebuilt.
 */
namespace BelneLia.LanroVex.Localization
{
    /// <summary>
    /// The texts of the Variable Explorer.
    /// </summary>
    public static class VariableExplorerResources
    {
        /// <summary>
        /// The tests expect this when the type code is 0, and in the Units row of node B1, which
        /// has no unit attribute.
        /// </summary>
        public const string strNoAttribute = "<no attribute>";
        /// <summary>
        /// The tests expect this for type code 5, whatever value the attribute holds.
        /// </summary>
        public const string strMemoryBlock = "<memory block>";
        /// <summary>
        /// The tests expect this when a value does not fit its code, such as the text "not a
        /// number" under type code 2.
        /// </summary>
        public const string strUnexpected = "<unexpected value>";
        public const string strGoto = "Go To";
        public const string strGotoPrompt = "Path of the variable to go to:";

        /// <summary>
        /// The 19 label pairs from here down follow the row order that the tests check: Path at row
        /// 0, Call at 1, Dimension at 2, Value at 3, Units at 5, Completion status at 13 and Has
        /// children at 18. For node B1 the Path row reads Application.Tree.Data.B1.
        /// </summary>
        public const string strPathToNode = "Path";
        public const string strPathToNodePrompt = "Path of the node in the tree";
        /// <summary>
        /// For the same node the tests expect Application.Tree.FindNode("\Data\B1"), which uses
        /// backslashes where the path uses dots.
        /// </summary>
        public const string strCall = "Call";
        public const string strCallPrompt = "Script call that finds the node";
        /// <summary>
        /// A node without elements shows 0 here.
        /// </summary>
        public const string strDimension = "Dimension";
        public const string strDimensionPrompt = "Number of dimensions of the node's elements";
        public const string strValue = "Value";
        public const string strValuePrompt = "Value of the variable";
        public const string strPhysicalQuantity = "Physical quantity";
        public const string strPhysicalQuantityPrompt = "Physical quantity of the value";
        public const string strUom = "Units";
        public const string strUomPrompt = "Unit of measure of the value";
        public const string strBasis = "Basis";
        public const string strBasisPrompt = "Basis of the value";
        public const string strRecordType = "Record type";
        public const string strRecordTypePrompt = "Record type of the node";
        public const string strOutput = "Output";
        public const string strOutputPrompt = "Whether the variable is calculated";
        public const string strEnterable = "Enterable";
        public const string strEnterablePrompt = "Whether the value can be entered";
        public const string strUpperLimit = "Upper limit";
        public const string strUpperLimitPrompt = "Upper limit of the value";
        public const string strLowerLimit = "Lower limit";
        public const string strLowerLimitPrompt = "Lower limit of the value";
        public const string strDefaultValue = "Default value";
        public const string strDefaultValuePrompt = "Default value of the variable";
        /// <summary>
        /// The value is eight hex digits followed by the names of the set bits, such as 0x00000081
        /// = HAP_RESULTS_SUCCESS|HAP_INPUT_COMPLETE. Zero shows only 0x00000000.
        /// </summary>
        public const string strCompletionStatus = "Completion status";
        public const string strCompletionStatusPrompt = "Completion status bits of the node";
        public const string strInOrOut = "In or out";
        public const string strInOrOutPrompt = "Whether the cell is an input or a result";
        public const string strGender = "Gender";
        public const string strGenderPrompt = "Direction of the port";
        public const string strMultiport = "Multiport";
        public const string strMultiportPrompt = "Whether the port takes several connections";
        public const string strPortType = "Port type";
        public const string strPortTypePrompt = "Type of the port";
        public const string strHasChildren = "Has children";
        public const string strHasChildrenPrompt = "Whether the node has child nodes";
    }
}
