using System.Diagnostics.CodeAnalysis;
using BelneLia.LanroVex.MMControls;
using Microsoft.Practices.Composite.Modularity;
using Unity;

namespace BelneLia.LanroVex.Tools.VariableExplorer
{
    /// <summary>
    /// Module initialization for the form.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1649:FileHeaderFileNameDocumentationMustMatchTypeName", Justification = "Reviewed. Suppression is OK here.")]
    [Module(ModuleName = VariableExplorerModuleName)]
    [ModuleDependency("BelneLia.LanroVex.MMControls.MMControlsModule")]
    public class VariableExplorerModule : MMFormsModuleBase
    {
        /// <summary>
        /// The name of this module, used in RegisterModule function.
        /// </summary>
        public const string VariableExplorerModuleName = "BelneLia.LanroVex.Tools.VariableExplorer";

        /// <summary>
        /// Initializes a new instance of the VariableExplorerModule class.
        /// </summary>
        /// <param name="container">The unity container.</param>
        public VariableExplorerModule(IUnityContainer container): base(container)
        {
        }
    }
}
