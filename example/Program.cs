// The start: a short program doing the host's part and no more. It builds a sample flowsheet with the
// in-memory simulation stand-in, loads the module, resolves the page by its ProgId and shows it.
namespace BelneLia.LanroVex.Tools.VariableExplorer.Example
{
    using System;
    using System.Windows;
    using BelneLia.LanroVex.Happ;
    using Unity;

    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var container = new UnityContainer();
            // The page's view model reads the simulation from the container under this name, so it
            // must be registered before the page is resolved.
            container.RegisterInstance<object>("RootApplicationObject", new MemoryApplication(SampleFlowsheet()));
            // Initialize stores this container as the pages' host container and registers each
            // page type under its ProgId, so the Resolve below depends on it running first.
            new VariableExplorerModule(container).Initialize();
            // The page's view model is made now, but its first update runs only when the page is
            // loaded into the window.
            var page = container.Resolve<object>("VariableExplorer.VariableExplorer");
            new Application().Run(new Window { Title = "Variable Explorer", Content = page, Width = 900, Height = 600 });
        }

        private static MemoryNode SampleFlowsheet()
        {
            // This makes a 2 by 3 array; its six elements must be added in row order.
            var fractions = new MemoryNode("MOLEFRAC").Indexed(2, 3);
            for (int i = 0; i < 6; i++)
            {
                // The names run from "0,0" to "1,2", and the values (i + 1) / 21 for i from 0 to 5
                // add up to 21 / 21 = 1.
                fractions.Add(new MemoryNode((i / 3) + "," + (i % 3)).Set(0, 2, (i + 1) / 21.0));
            }
            // The options and their prompts are newline-separated texts, and the explorer shows
            // one row per line.
            var method = new MemoryNode("OPSETNAME")
                .Set(0, 3, "NRTL")
                .Set((int) HAPAttributeNumber.HAP_OPTIONLIST, 3, "IDEAL\nNRTL\nPENG-ROB")
                .Set((int) HAPAttributeNumber.HAP_PROMPT, 3, "Ideal\nNon-random two-liquid\nPeng-Robinson");
            var temperature = new MemoryNode("TEMP").Set(0, 2, 80.0).Set(3, 3, "C").Set(7, 1, 1);
            var flow = new MemoryNode("TOTFLOW").Set(0, 2, 120.5).Set(3, 3, "kmol/hr");
            // The explorer shows FLASH's status 0x81 as HAP_RESULTS_SUCCESS|HAP_INPUT_COMPLETE.
            return new MemoryNode(
                "Tree",
                new MemoryNode(
                    "Data",
                    new MemoryNode(
                        "Blocks",
                        new MemoryNode("FLASH", new MemoryNode("Input", temperature, method), new MemoryNode("Output", fractions))
                            .Set((int) HAPAttributeNumber.HAP_COMPSTATUS, 1, 0x81)),
                    new MemoryNode(
                        "Streams",
                        new MemoryNode("FEED", flow).Set((int) HAPAttributeNumber.HAP_COMPSTATUS, 1, 0x01))));
        }
    }
}
