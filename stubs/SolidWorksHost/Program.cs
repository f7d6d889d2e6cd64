// Example for the stand-in SolidWorks host: it does the host's part for the 026 add-in. It creates the add-in,
// connects it to the stand-in application, runs each command with no document and then on a board assembly,
// reaches the add-in's services (board outline and holes export, outline and hole preview, Bend/Unbend on a rigid-flex
// board, multiboard), and disconnects. Start: xvfb-run -a mono SolidWorksHost.exe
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

            // The board part's outline (100 x 50 mm, 1.6 mm, a 3 mm hole) and a hole wizard, exported as the PCB side gets them.
            var part = board.Components[0].Model;
            StandInBoardPart.AddBoardOutline(host, part, 0.1, 0.05, 0.0016, new[] { 0.01, 0.02, 0.003 });
            StandInBoardPart.AddHoleWizard(host, part, 0.0032, new[] { 0.095, 0.045 });
            var outline = SwToPcbExporter.GetSingleRegionBoardOutline((SolidWorks.Interop.sldworks.AssemblyDoc)board.Proxy, (SolidWorks.Interop.sldworks.PartDoc)part.Proxy,
                services.Resolve<IErrorHandlingService>(), out var zRange, true);
            Console.WriteLine("Board outline: " + string.Join(" ", outline.Shapes.Cast<PolylineShape>().Select(p => "(" + p.Points[0].X + "," + p.Points[0].Y + ")")) + ", thickness " + zRange.Thickness);
            for (int read = 1; read <= 2; read++)
            {
                var collector = new SwHoleCollector((SolidWorks.Interop.sldworks.ModelDoc2)part.Proxy, (SolidWorks.Interop.sldworks.AssemblyDoc)board.Proxy, (SolidWorks.Interop.sldworks.Component2)board.Components[0].Proxy, false, null, null);
                var designators = new System.Collections.Generic.HashSet<string>();
                collector.CollectDesignators(designators);
                collector.DesignateUnrecognizedEntities(designators);
                Console.WriteLine((read == 1 ? "Holes: " : "Holes read back: ") + string.Join(", ", collector.RetrieveHoles().Select(h => h.Designator + " at (" + h.Location.X + "," + h.Location.Y + ") d " + h.Diameter)));
            }
            var preview = services.Resolve<IBoardIndicationService>().CreateIndicationItemForObject(new IndicationContext
            {
                CurrentDesignData = new SwBoardDesignData(new SwBoardContext { Assembly = (SolidWorks.Interop.sldworks.AssemblyDoc)board.Proxy, BoardOutlinePart = (SolidWorks.Interop.sldworks.PartDoc)part.Proxy },
                    new BoardComponentType[0], new BoardHole[0], new BoardCutout[0], new BoardArea[0], services.Resolve<IErrorHandlingService>()),
                NewDesignData = new BoardDesignData { BoardOutline = outline, BoardThickness = 16000 }
            }, null, new DesignChangeItem { ChangeType = DataChangeType.Outline }, null);
            Console.WriteLine("Outline change preview: " + preview?.GetType().Name + ", body of " + host.Bodies.Last().Edges.Count + " edges shown in " + string.Join(", ", host.Bodies.Last().ShownIn));

            var hole = new BoardHole { Designator = "H9", Location = new BoardPoint(500000, 250000), Diameter = 30000 };
            try
            {
                services.Resolve<IBoardIndicationService>().CreateIndicationItemForObject(new IndicationContext
                {
                    CurrentDesignData = new SwBoardDesignData(new SwBoardContext { Assembly = (SolidWorks.Interop.sldworks.AssemblyDoc)board.Proxy, BoardOutlinePart = (SolidWorks.Interop.sldworks.PartDoc)part.Proxy },
                        new BoardComponentType[0], new BoardHole[0], new BoardCutout[0], new BoardArea[0], services.Resolve<IErrorHandlingService>()),
                    NewDesignData = new BoardDesignData { BoardThickness = 16000 }
                }, hole, new DesignChangeItem { ChangeType = DataChangeType.Add, NewObject = hole }, null);
            }
            catch (Exception e)
            {
                Console.WriteLine("Added hole preview: body of depth " + host.Bodies.Last().Depth + " m made, stops at " + e.GetBaseException().GetType().Name + " (" + e.GetBaseException().Message + ")");
            }

            // The board made rigid-flex (a board sketch and two bends): Bend/Unbend flattens it, a second run bends it again.
            StandInBoardPart.AddRigidFlexBends(host, part, "Bend1", "Bend2");
            var bend = (SolidWorks.Interop.sldworks.Feature)((System.Collections.Generic.List<StandIn>)part.Doc.Tag).Last().Proxy;
            for (int run = 1; run <= 2; run++)
            {
                host.RunAddinCommand("Bend/Unbend");
                Console.WriteLine("Bend/Unbend on the rigid-flex board: bends " + (bend.IsSuppressed() ? "suppressed (flat)" : "active (bent)"));
            }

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

            // A multiboard assembly holding the board project, placed 20 mm, 10 mm off its origin.
            var system = new StandInDocument("System.SLDASM", StandInSolidWorks.DocAssembly);
            system.Properties["ManagedMbaProjectGuid"] = "22222222-0000-0000-0000-000000000002";
            system.Properties["ManagedProjectName"] = "System";
            system.AddComponent(board).Offset = new[] { 0.02, 0.01, 0.0 };
            board.Properties["ManagedProjectType"] = "PCB";
            host.Documents.Add(board);
            host.Open(system);
            var mba = (MbaDesignData)services.Resolve<IMultiboardDesignService>()
                .GetDesignData(new ProjectData { ID = "22222222-0000-0000-0000-000000000002", Name = "System" },
                    new System.Collections.Generic.List<ProjectData> { new ProjectData { ID = "7d6c2c1e-3f0a-4b8e-9a51-2f1d8c4b7e01", Name = "Demo board" } });
            Console.WriteLine("Multiboard: " + string.Join(", ", mba.Children.OfType<MbaPartPcb>().Select(c => c.Name + " at (" + c.Transform[3, 0] + "," + c.Transform[3, 1] + ")")));
            host.Close(system);
            host.Documents.Remove(board);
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
