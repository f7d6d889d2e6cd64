using System;
using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.SWAddIn;
using SolidWorksHost;
using Xunit;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Tests
{
    /// <summary>One add-in connected to one stand-in host for the whole run (the add-in keeps its host in static state).</summary>
    public sealed class HostFixture : IDisposable
    {
        public HostFixture()
        {
            Environment.SetEnvironmentVariable("MELNOTRO_UI_SILENT", "1");
            // The add-in keeps its settings under the user's local application data: a folder of this run here.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            Host = new StandInSolidWorks();
            Addin = new MechatronicAddin();
            Connected = Addin.ConnectToSW(Host.Application, 1);
        }

        public string DataFolder { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "swaddin-tests-" + Guid.NewGuid().ToString("N"));

        public StandInSolidWorks Host { get; }

        public MechatronicAddin Addin { get; }

        public bool Connected { get; }

        public Core.UiService Ui => (Core.UiService)MechatronicAddin.ComponentCompositionService.Resolve<IUiService>();

        public T Resolve<T>() => MechatronicAddin.ComponentCompositionService.Resolve<T>();

        /// <summary>Runs the add-in command by its name as the host does; the messages it showed and the host commands it ran.</summary>
        public Tuple<List<string>, List<int>> Run(string command)
        {
            while (Ui.Messages.TryDequeue(out _))
            {
            }
            int before = Host.CommandsRun.Count;
            Host.RunAddinCommand(command);
            return Tuple.Create(Ui.Messages.ToList(), Host.CommandsRun.Skip(before).Select(c => c.Item1).ToList());
        }

        public void Dispose()
        {
            Addin.DisconnectFromSW();
            if (System.IO.Directory.Exists(DataFolder))
                System.IO.Directory.Delete(DataFolder, true);
        }
    }

    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<HostFixture>
    {
    }

    [Collection("host")]
    public class AddinTests
    {
        private readonly HostFixture fixture;

        public AddinTests(HostFixture fixture)
        {
            this.fixture = fixture;
            foreach (var document in fixture.Host.Documents.ToList())
                fixture.Host.Close(document);
        }

        private StandInDocument OpenBoard() => Program.OpenBoard(fixture.Host, "Board.SLDASM");

        [Fact]
        public void Connecting_registers_the_six_commands_and_the_task_pane()
        {
            Assert.True(fixture.Connected);
            Assert.Equal(new[] { "Keep Out", "Text Note", "Hole", "Cutout", "Enclosure", "Bend/Unbend" }, fixture.Host.Commands.Select(c => c.Item1));
            Assert.IsType<MechatronicTaskPane>(fixture.Host.TaskpaneControl);
        }

        [Fact]
        public void A_command_on_no_open_document_warns_and_runs_nothing()
        {
            var result = fixture.Run("Hole");

            Assert.Single(result.Item1);
            Assert.StartsWith("Warning:", result.Item1[0]);
            Assert.Empty(result.Item2);
        }

        [Fact]
        public void CreateHole_on_the_board_starts_the_hole_command_in_the_board_part()
        {
            var board = OpenBoard();

            var result = fixture.Run("Hole");

            Assert.Equal(new[] { MechatronicAddin.MainCmdGroupID }, result.Item2);
            Assert.Empty(result.Item1);
            Assert.Equal(board.Components[0].SelectByIdString, board.SelectedName);
        }

        [Fact]
        public void CreateCutout_on_the_board_starts_the_cutout_command()
        {
            OpenBoard();

            Assert.Equal(new[] { 10 }, fixture.Run("Cutout").Item2);
        }

        [Fact]
        public void CreateKeepout_and_CreateTextNote_are_refused_without_a_licence()
        {
            OpenBoard();

            foreach (var command in new[] { "Keep Out", "Text Note" })
            {
                var result = fixture.Run(command);
                Assert.Empty(result.Item2);
                Assert.StartsWith("Upgrade licence", Assert.Single(result.Item1));
            }
        }

        [Fact]
        public void AddEnclosure_is_refused_without_the_enclosure_licence()
        {
            OpenBoard();

            Assert.StartsWith("Upgrade licence", Assert.Single(fixture.Run("Enclosure").Item1));
        }

        [Fact]
        public void BendUnbend_on_a_board_that_is_not_rigid_flex_changes_nothing()
        {
            var board = OpenBoard();
            var properties = new Dictionary<string, string>(board.Properties);

            var result = fixture.Run("Bend/Unbend");

            Assert.Empty(result.Item1);
            Assert.Equal(properties, board.Properties);
        }

        [Fact]
        public void The_active_project_follows_the_active_document()
        {
            var documents = fixture.Resolve<ISwDocumentService>();
            var board = OpenBoard();

            Assert.Equal("Demo board", documents.ActiveProjectContext?.Name);
            Assert.Equal("Demo board", fixture.Resolve<IProjectService>().CurrentProject?.Name);

            fixture.Host.Close(board);
            Assert.Null(documents.ActiveProjectContext);
            Assert.Null(fixture.Resolve<IProjectService>().CurrentProject);
        }

        [Fact]
        public void The_board_design_read_stops_where_this_host_has_no_Document_Manager()
        {
            OpenBoard();
            var cache = new ServerSettingsLazyCache(fixture.Resolve<IServerSettingselneTra>(), fixture.Resolve<IServerConnectionService>(), fixture.Resolve<IErrorHandlingService>(), false);

            var error = Assert.ThrowsAny<TypeInitializationException>(() =>
                fixture.Resolve<ISwBoardDesignService>().GetDesignDataForProject(fixture.Resolve<IProjectService>().CurrentProject, cache, false, new UiProgressData()));

            Assert.EndsWith("SolidDocManager", error.TypeName);
        }

        [Fact]
        public void The_board_outline_and_its_holes_are_exported_and_the_holes_read_back_by_designator()
        {
            var board = OpenBoard();
            var part = board.Components[0];
            StandInBoardPart.AddBoardOutline(fixture.Host, part.Model, 0.1, 0.05, 0.0016, new[] { 0.01, 0.02, 0.003 });

            var outline = SwToPcbExporter.GetSingleRegionBoardOutline((SolidWorks.Interop.sldworks.AssemblyDoc)board.Proxy, (SolidWorks.Interop.sldworks.PartDoc)part.Model.Proxy,
                fixture.Resolve<IErrorHandlingService>(), out var zRange, true);
            var holes = ExportHoles(board);
            var readBack = ExportHoles(board);

            Assert.Equal(16000, zRange.Thickness);
            Assert.Equal(new[] { "0,0", "1000000,0", "1000000,500000", "0,500000" },
                outline.Shapes.Cast<PolylineShape>().Select(s => s.Points[0].X + "," + s.Points[0].Y));
            var hole = Assert.Single(holes);
            Assert.StartsWith("Free-Pad", hole.Designator);
            Assert.Equal(new BoardPoint(100000, 200000), hole.Location);
            Assert.Equal(30000, hole.Diameter);
            Assert.Equal(hole.Designator, Assert.Single(readBack).Designator);
        }

        [Fact]
        public void The_points_of_a_hole_wizard_are_exported_as_round_holes_of_its_diameter()
        {
            var board = OpenBoard();
            StandInBoardPart.AddBoardOutline(fixture.Host, board.Components[0].Model, 0.1, 0.05, 0.0016);
            StandInBoardPart.AddHoleWizard(fixture.Host, board.Components[0].Model, 0.0032, new[] { 0.005, 0.005 }, new[] { 0.095, 0.045 });

            var holes = ExportHoles(board);

            Assert.Equal(new[] { new BoardPoint(50000, 50000), new BoardPoint(950000, 450000) }, holes.Select(h => h.Location));
            Assert.All(holes, h => Assert.Equal(32000, h.Diameter));
            Assert.Equal(holes.Select(h => h.Designator), ExportHoles(board).Select(h => h.Designator));
        }

        /// <summary>The holes of the board part as the exporter collects them: designators kept, new entities named.</summary>
        private static List<BoardHole> ExportHoles(StandInDocument board)
        {
            var collector = new SwHoleCollector((SolidWorks.Interop.sldworks.ModelDoc2)board.Components[0].Model.Proxy, (SolidWorks.Interop.sldworks.AssemblyDoc)board.Proxy,
                (SolidWorks.Interop.sldworks.Component2)board.Components[0].Proxy, false, null, null);
            var designators = new HashSet<string>();
            collector.CollectDesignators(designators);
            collector.DesignateUnrecognizedEntities(designators);
            return collector.RetrieveHoles().ToList();
        }

        [Fact]
        public void The_multiboard_design_lists_the_placed_PCB_projects_it_is_asked_for()
        {
            var board = new StandInDocument("Controller.SLDASM", StandInSolidWorks.DocAssembly);
            board.Properties["ManagedProjectGuid"] = "11111111-0000-0000-0000-000000000001";
            board.Properties["ManagedProjectName"] = "Controller";
            board.Properties["ManagedProjectType"] = "PCB";
            var system = new StandInDocument("System.SLDASM", StandInSolidWorks.DocAssembly);
            system.Properties["ManagedMbaProjectGuid"] = "22222222-0000-0000-0000-000000000002";
            system.Properties["ManagedProjectName"] = "System";
            system.AddComponent(board).Offset = new[] { 0.02, 0.01, 0.0 };
            fixture.Host.Documents.Add(board);
            fixture.Host.Open(system);
            var service = fixture.Resolve<IMultiboardDesignService>();

            var design = (MbaDesignData)service.GetDesignData(new ProjectData { ID = "22222222-0000-0000-0000-000000000002", Name = "System" },
                new List<ProjectData> { new ProjectData { ID = "11111111-0000-0000-0000-000000000001", Name = "Controller" } });

            Assert.Equal("22222222-0000-0000-0000-000000000002", design.ProjectId);
            var pcb = Assert.IsType<MbaPartPcb>(Assert.Single(design.Children));
            Assert.Equal("Controller", pcb.Name);
            Assert.Equal(new[] { 200000.0, 100000.0 }, new[] { pcb.Transform[3, 0], pcb.Transform[3, 1] });
        }

        [Fact]
        public void A_changed_board_outline_is_previewed_as_a_body_above_the_board()
        {
            var board = OpenBoard();
            var context = new SwBoardContext { Assembly = (SolidWorks.Interop.sldworks.AssemblyDoc)board.Proxy, BoardOutlinePart = (SolidWorks.Interop.sldworks.PartDoc)board.Components[0].Model.Proxy };
            var current = new SwBoardDesignData(context, new BoardComponentType[0], new BoardHole[0], new BoardCutout[0], new BoardArea[0], fixture.Resolve<IErrorHandlingService>());
            var outline = new PolylineShape { Points = new[] { new BoardPoint(0, 0), new BoardPoint(1000000, 0), new BoardPoint(1000000, 500000), new BoardPoint(0, 500000) } };
            var changed = new BoardDesignData { BoardOutline = new ComplexShape { Shapes = new GeometricShape[] { outline } }, BoardThickness = 16000 };
            int before = fixture.Host.Bodies.Count;

            var item = fixture.Resolve<IBoardIndicationService>().CreateIndicationItemForObject(
                new IndicationContext { CurrentDesignData = current, NewDesignData = changed }, null, new DesignChangeItem { ChangeType = DataChangeType.Outline }, null);

            Assert.IsType<SwBlinkedIndicationItem>(item);
            var body = Assert.Single(fixture.Host.Bodies.Skip(before));
            Assert.Equal(0.001605, body.Z, 9);
            Assert.Equal(0.0016, body.Depth, 9);
            Assert.Equal(new[] { "0,0", "0.1,0", "0.1,0.05", "0,0.05" }, body.Edges.Select(e => e[0] + "," + e[1]));
            Assert.Equal(new[] { "Board_BOARD.SLDPRT" }, body.ShownIn);
        }

        [Fact]
        public void A_hole_preview_builds_its_body_through_the_board_and_stops_at_the_copper_layers_read_by_the_Document_Manager()
        {
            var board = OpenBoard();
            var context = new SwBoardContext { Assembly = (SolidWorks.Interop.sldworks.AssemblyDoc)board.Proxy, BoardOutlinePart = (SolidWorks.Interop.sldworks.PartDoc)board.Components[0].Model.Proxy };
            var current = new SwBoardDesignData(context, new BoardComponentType[0], new BoardHole[0], new BoardCutout[0], new BoardArea[0], fixture.Resolve<IErrorHandlingService>());
            var hole = new BoardHole { Designator = "H1", Location = new BoardPoint(100000, 200000), Diameter = 30000 };
            int before = fixture.Host.Bodies.Count;

            var error = Assert.ThrowsAny<TypeInitializationException>(() => fixture.Resolve<IBoardIndicationService>().CreateIndicationItemForObject(
                new IndicationContext { CurrentDesignData = current, NewDesignData = new BoardDesignData { BoardThickness = 16000 } }, hole,
                new DesignChangeItem { ChangeType = DataChangeType.Add, NewObject = hole }, null));

            Assert.EndsWith("SolidDocManager", error.TypeName);
            var body = Assert.Single(fixture.Host.Bodies.Skip(before));
            Assert.Equal(-0.0784, body.Z, 9);
            Assert.Equal(0.16, body.Depth, 9);
            Assert.Single(body.Edges);
        }

        [Fact]
        public void BendUnbend_on_a_rigid_flex_board_flattens_it_and_a_second_run_bends_it_again()
        {
            var board = OpenBoard();
            var part = board.Components[0].Model;
            StandInBoardPart.AddRigidFlexBends(fixture.Host, part, "Bend1", "Bend2");
            var bends = ((List<StandIn>)part.Doc.Tag).Skip(1).Select(f => (SolidWorks.Interop.sldworks.Feature)f.Proxy).ToList();

            Assert.Empty(fixture.Run("Bend/Unbend").Item1);
            Assert.All(bends, b => Assert.True(b.IsSuppressed()));

            fixture.Run("Bend/Unbend");
            Assert.All(bends, b => Assert.False(b.IsSuppressed()));
        }

        [Fact]
        public void The_preview_mode_shows_a_rigid_flex_board_unbent_and_bends_it_again_at_its_end()
        {
            var board = OpenBoard();
            var part = board.Components[0].Model;
            StandInBoardPart.AddRigidFlexBends(fixture.Host, part, "Bend1");
            var bend = (SolidWorks.Interop.sldworks.Feature)((List<StandIn>)part.Doc.Tag)[1].Proxy;
            var context = new SwBoardContext { Assembly = (SolidWorks.Interop.sldworks.AssemblyDoc)board.Proxy, BoardOutlinePart = (SolidWorks.Interop.sldworks.PartDoc)part.Proxy };
            var indication = new IndicationContext { CurrentDesignData = new SwBoardDesignData(context, new BoardComponentType[0], new BoardHole[0], new BoardCutout[0], new BoardArea[0], fixture.Resolve<IErrorHandlingService>()) };
            var service = (SwBoardIndicationService)fixture.Resolve<IBoardIndicationService>();

            service.BeginPreviewMode(indication);
            Assert.True(bend.IsSuppressed());

            service.EndPreviewMode(indication);
            Assert.False(bend.IsSuppressed());
        }

        [Fact]
        public void The_outline_of_a_rigid_flex_board_of_two_regions_is_exported_without_its_split_line()
        {
            var board = OpenBoard();
            var part = board.Components[0].Model;
            StandInBoardPart.AddRigidFlexRegions(fixture.Host, part, 0.05, 0.0016, new[] { "Rigid1", "Flex1" }, new[] { 0.0, 0.06, 0.1 });
            var context = new SwBoardContext { Assembly = (SolidWorks.Interop.sldworks.AssemblyDoc)board.Proxy, BoardOutlinePart = (SolidWorks.Interop.sldworks.PartDoc)part.Proxy };
            context.MultiRegionContext.Initialize(null);

            var outline = Design.RigidFlex.RegionsExporter.GetMultiRegionBoardOutline(context, out var splitLines, out var regions, out var zRange, true);

            Assert.True(context.MultiRegionContext.IsRF10Board);
            Assert.Equal(new[] { "Rigid1", "Flex1" }, regions.Keys.Select(r => r.Name));
            var splitLine = Assert.Single(splitLines);
            Assert.Equal(new[] { "Rigid1", "Flex1" }, new[] { splitLine.LeftRegionName, splitLine.RightRegionName });
            Assert.Equal(16000, zRange.Thickness);
            Assert.Equal(new[] { "0,0", "600000,0", "1000000,0", "1000000,500000", "600000,500000", "0,500000" }, outline.Shapes.Select(s => s.GetStartPoint().X + "," + s.GetStartPoint().Y));
        }

        [Fact]
        public void The_outline_of_a_rigid_flex_board_of_two_region_parts_joins_the_regions()
        {
            var board = new StandInDocument("RF20Board.SLDASM", StandInSolidWorks.DocAssembly);
            var rigidAssembly = new StandInDocument("RigidAssembly_Rigid1.SLDASM", StandInSolidWorks.DocAssembly);
            var rigid = new StandInDocument("Rigid_Rigid1.SLDPRT", StandInSolidWorks.DocPart);
            var flex = new StandInDocument("Flex_Flex1.SLDPRT", StandInSolidWorks.DocPart);
            rigidAssembly.Properties["Region Components Assembly"] = rigid.Properties["Region Components Assembly"] = "Rigid1";
            flex.Properties["Region Components Assembly"] = "Flex1";
            StandInBoardPart.AddRigidFlexRegions(fixture.Host, rigid, 0.05, 0.0016, new[] { "Rigid1" }, new[] { 0.0, 0.06 });
            StandInBoardPart.AddRigidFlexRegions(fixture.Host, flex, 0.05, 0.0002, new[] { "Flex1" }, new[] { 0.06, 0.1 });
            rigidAssembly.AddComponent(rigid);
            board.AddComponent(rigidAssembly);
            board.AddComponent(flex);
            fixture.Host.Open(board);
            var context = new SwBoardContext { Assembly = (SolidWorks.Interop.sldworks.AssemblyDoc)board.Proxy };

            var regions = SwToPcbExporter.GetRegionsInfoRF20(context).ToDictionary(r => r.BoardRegion, r => r.Extrusion);
            var outline = SwToPcbExporter.GetMultiRegionBoardOutlineRF20(context, null, regions);

            Assert.True(context.MultiRegionContext.IsRF20Board);
            Assert.Equal(new[] { "Flex1", "Rigid1" }, regions.Keys.Select(r => r.Name));
            Assert.Equal(new[] { "1000000,0", "1000000,500000", "0,500000", "0,0", "1000000,0" }, ((PolylineShape)Assert.Single(outline.Shapes)).Points.Select(p => p.X + "," + p.Y));
        }

        [Fact]
        public void A_setting_is_kept_in_the_settings_file_and_announced()
        {
            var settings = fixture.Resolve<ISwSettingselneTra>();
            var changed = new List<string>();
            settings.SettingChanged += changed.Add;

            settings.IgnoreComponentsSmallerThanHeight = 2.5m;

            Assert.Equal(2.5m, settings.IgnoreComponentsSmallerThanHeight);
            Assert.Contains("IgnoreComponentsSmallerThanHeight", changed);
        }

        [Fact]
        public void A_setting_written_once_is_announced_once()
        {
            var settings = fixture.Resolve<ISwSettingselneTra>();
            var changed = new List<string>();
            settings.SettingChanged += changed.Add;

            settings.IgnoreComponentsSmallerThanHeight = 3.5m;

            settings.SettingChanged -= changed.Add;
            Assert.Equal(new[] { "IgnoreComponentsSmallerThanHeight" }, changed);
        }

        [Fact]
        public void The_project_change_announces_the_project_type_the_document_names()
        {
            var projects = fixture.Resolve<IProjectService>();
            var assembly = new StandInDocument("Typed.SLDASM", StandInSolidWorks.DocAssembly);
            assembly.Properties["ManagedProjectGuid"] = "33333333-0000-0000-0000-000000000003";
            assembly.Properties["ManagedProjectName"] = "Typed board";
            assembly.Properties["ManagedProjectType"] = "PCB";
            var announced = new List<ProjectType?>();
            ProjectChangedHandler record = () => announced.Add(projects.CurrentProject?.ProjectType);
            projects.ProjectChanged += record;

            fixture.Host.Open(assembly);

            projects.ProjectChanged -= record;
            Assert.NotEmpty(announced);
            Assert.All(announced, type => Assert.Equal(ProjectType.PCB, type));
        }

        [Fact]
        public void Enclosure_bodies_are_kept_in_the_project_with_unique_names()
        {
            var board = OpenBoard();
            var documents = fixture.Resolve<ISwDocumentService>();

            documents.EnclosureModels = new List<EnclosureBody> { new EnclosureBody { Name = "Case" }, new EnclosureBody { Name = "Case" } };

            Assert.Contains("Case (2)", board.Properties["EnclosureBodies"]);
            Assert.Equal(new[] { "Case", "Case (2)" }, documents.EnclosureModels.Select(e => e.Name));
        }
    }
}
