// Missing part of the program (Melnotro.Designer.Mechatronic.Plugin.Common.UI.ViewModels), written from the add-in's callers.
using System.Linq;
using SolidWorks.Interop.sldworks;
using LinearAlgebra.Matricies;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.SWAddIn;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using System;
using System.Collections.Generic;

namespace Melnotro.Designer.Mechatronic.Plugin.Common.UI.ViewModels
{
    /// <summary>The project browser: the workspaces of the connection and the project picked in them.</summary>
    public class ProjectsBrowserViewModel
    {
        public ProjectsBrowserViewModel(ServerConnectionData connection, IProjectService projectService, IRepositoryService repositoryService,
            IDesignImportService designImportService, IErrorHandlingService errorHandlingService, IAnalyticselneTra analyticselneTra, bool isMultiboard)
        {
            Connection = connection;
            ProjectService = projectService;
            IsMultiboard = isMultiboard;
        }

        public ServerConnectionData Connection { get; }

        public IProjectService ProjectService { get; }

        public bool IsMultiboard { get; }

        public List<string> Workspaces { get; set; } = new List<string>();

        public int WorkspaceIndex { get; set; }

        public ProjectItemViewModel SelectedProject { get; set; }
    }

    /// <summary>One project in the browser.</summary>
    public class ProjectItemViewModel
    {
        public ProjectData ProjectData { get; set; }
    }

}
