// Example for the stand-in SolidWorks host: it does the host's part for the 026 add-in. It creates the add-in,
// connects it to the stand-in application, runs each command with no document and then on a board assembly,
// reaches the add-in's services, and disconnects. Start: xvfb-run -a mono SolidWorksHost.exe
using System;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.SWAddIn;

namespace SolidWorksHost
{
    public static class Program
    {
        public static readonly string[] CommandNames = { "Keep Out", "Text Note", "Hole", "Cutout", "Enclosure", "Bend/Unbend" };

        [STAThread]
        public static int Main(string[] args)
        {
            if (Environment.GetEnvironmentVariable("MELNOTRO_UI_SILENT") == null)
                Environment.SetEnvironmentVariable("MELNOTRO_UI_SILENT", "1");

            var host = new StandInSolidWorks();
            var addin = new MechatronicAddin();
            Console.WriteLine("ConnectToSW: " + addin.ConnectToSW(host.Application, 1));
            Console.WriteLine("Commands: " + string.Join(", ", host.Commands.Select(c => c.Item1)));

            Console.WriteLine("-- no open document");
            RunCommands(host);

            Console.WriteLine("-- board assembly open");
            var board = OpenBoard(host, "Demo.SLDASM");
            RunCommands(host);

            Console.WriteLine("-- services");
            var services = MechatronicAddin.ComponentCompositionService;
            var documents = services.Resolve<ISwDocumentService>();
            Console.WriteLine("Active project: " + documents.ActiveProjectContext?.Name + " (" + documents.ActiveProjectManagedGuid + ")");
            Console.WriteLine("Current project: " + services.Resolve<IProjectService>().CurrentProject?.Name);
            documents.EnclosureModels = new System.Collections.Generic.List<EnclosureBody>
            {
                new EnclosureBody { Name = "Housing" }, new EnclosureBody { Name = "Housing" }
            };
            Console.WriteLine("Enclosures: " + string.Join(", ", documents.EnclosureModels.Select(e => e.Name)));
            var settings = services.Resolve<ISwSettingselneTra>();
            Console.WriteLine("Ignore components lower than (mm): " + settings.IgnoreComponentsSmallerThanHeight);

            var designService = services.Resolve<ISwBoardDesignService>();
            var cache = new ServerSettingsLazyCache(services.Resolve<IServerSettingselneTra>(), services.Resolve<IServerConnectionService>(), services.Resolve<IErrorHandlingService>(), false);
            try
            {
                var design = designService.GetDesignDataForProject(services.Resolve<IProjectService>().CurrentProject, cache, false, new UiProgressData()) as BoardDesignData;
                Console.WriteLine("Board design: " + (design == null ? "none" : design.Holes.Count + " holes"));
            }
            catch (Exception e)
            {
                Console.WriteLine("Board design: stops at " + e.GetBaseException().GetType().Name + " (" + e.GetBaseException().Message + ")");
            }
            host.Close(board);
            Console.WriteLine("Active project after close: " + (documents.ActiveProjectContext?.Name ?? "none"));
            Console.WriteLine("DisconnectFromSW: " + addin.DisconnectFromSW());
            return 0;
        }

        /// <summary>Opens a board assembly made in the stand-in: a board outline part in an assembly of a board project.</summary>
        public static StandInDocument OpenBoard(StandInSolidWorks host, string assemblyPath)
        {
            var outline = new StandInDocument(System.IO.Path.ChangeExtension(assemblyPath, null) + "_BOARD.SLDPRT", StandInSolidWorks.DocPart);
            outline.Properties["PCB Outline"] = "True";
            var assembly = new StandInDocument(assemblyPath, StandInSolidWorks.DocAssembly);
            assembly.Properties["ManagedProjectGuid"] = "7d6c2c1e-3f0a-4b8e-9a51-2f1d8c4b7e01";
            assembly.Properties["ManagedProjectName"] = "Demo board";
            assembly.AddComponent(outline);
            host.Documents.Add(outline);
            return host.Open(assembly);
        }

        public static void RunCommands(StandInSolidWorks host)
        {
            var ui = (Melnotro.Designer.Mechatronic.Core.UiService)MechatronicAddin.ComponentCompositionService.Resolve<IUiService>();
            foreach (var name in CommandNames)
            {
                while (ui.Messages.TryDequeue(out _))
                {
                }
                int before = host.CommandsRun.Count;
                host.RunAddinCommand(name);
                var ran = host.CommandsRun.Skip(before).Select(c => "host command " + c.Item1 + " \"" + c.Item2 + "\"");
                Console.WriteLine($"{name}: " + string.Join("; ", ui.Messages.Concat(ran).DefaultIfEmpty("done")));
            }
        }
    }
}
