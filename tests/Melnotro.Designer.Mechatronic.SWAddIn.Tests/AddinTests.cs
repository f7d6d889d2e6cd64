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
