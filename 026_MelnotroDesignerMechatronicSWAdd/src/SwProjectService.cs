/*
 * Solidworks project service exported as IProjectService, which hands its imported services to the
 * base class through overridden properties. The current project lives in currentProject and
 * changes only through the SwCurrentProject setter. That setter ignores equal values, moves
 * notification subscriptions from the old project to the new one and raises ProjectChanged.
 * SetCurrentDocument rebuilds the project from the active document's stored values or clears it.
 * The UI methods show modal forms through uiService, plus a save dialog that maps a project to a
 * local assembly file. The explicit IProjectService members forward to same-named non-interface
 * members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using Melnotro.Designer.Mechatronic.Core;
using Melnotro.Designer.Mechatronic.Contracts;

using Melnotro.Designer.Mechatronic.Plugin.Common;
using System.Windows.Forms; 


namespace Melnotro.Designer.Mechatronic.SWAddIn
{
	[Export(typeof(IProjectService))]
	internal  partial class SwProjectService : ProjectServiceAbstact, IProjectService, IApplicationSpecific
	{
		#region fields
		/// <summary>
		/// Backing field for SwCurrentProject; null means no current project.
		/// </summary>
		private ProjectData currentProject;

		[Import]
		private ISwDocumentService documentService;

		[Import]
		private IUiService uiService;

		[Import]
		private INotificationService notificationService;

		/// <summary>
		/// Allow to be null, sounds on release build, import has to be leaved as is
		/// </summary>
		[Import(AllowDefault = true)]
		private IAutoTestCommunicationService autoTestService;

		/// <summary>
		/// Passed to the projects browser view model in SelectProjectUi.
		/// </summary>
		[Import]
		private IProjectService projectService;

		[Import]
		private IRepositoryService repositoryService;

		[Import]
		private IDesignImportService designImportService;

		[Import]
		private IHostingEnvironmentService hostingEnvironmentService;

		[Import]
		private IErrorHandlingService errorHandlingService;

		[Import]
		private IServerConnectionService serverConnectionService;

		[Import]
		private ILocalSettings localSettings;

		[Import]
		private IAnalyticselneTra analyticselneTra;
		#endregion fields
		#region private methods

		private void UpdateCurrentProjectInternal()
		{
			// With an empty multiboard ID the type is Board, otherwise MultiBoard. Example: ID ""
			// and ActiveProjectType "" gives Board.
			var projectData = new ProjectData
			{
				ID = documentService.ActiveProjectManagedGuid, 
				Name = documentService.ActiveProjectName,
				LastChangeNotificationAcknowledgement = documentService.ActiveProjectLastAcknowledgement,
				ProjectType = string.IsNullOrEmpty(documentService.ActiveMultiboardProjectId)? ProjectType.Board : ProjectType.MultiBoard
			};
			// A stored type string, when present, overrides the type inferred from the multiboard
			// ID.
			if (!string.IsNullOrEmpty(documentService.ActiveProjectType))
				projectData.ProjectType = ProjectUtilities.ProjectTypeFromString(documentService.ActiveProjectType);
			// Assigning through the property, not the field, makes the equality check,
			// resubscription and ProjectChanged happen.
			SwCurrentProject = projectData;
		}

		/// <summary>
		/// These overrides are how the base class reaches the MEF-imported services.
		/// </summary>
		protected override IRepositoryService RepositoryService
		{
			get { return repositoryService; }
		}

		protected override INotificationService NotificationService
		{
			get { return notificationService; }
		}

		protected override IErrorHandlingService ErrorHandlingService
		{
			get { return errorHandlingService; }
		}

		protected override IHostingEnvironmentService HostingEnvironmentService
		{
			get { return hostingEnvironmentService; }
		}

		protected override IServerConnectionService ServerConnectionService
		{
			get { return serverConnectionService; }
		}

		protected override IAnalyticselneTra AnalyticselneTra
		{
			get { return analyticselneTra; }
		}

		public override ILocalSettings LocalSettings
		{
			get { return localSettings; }
		}

		private void ResetCurrentProject()
		{
			SwCurrentProject = null;
		}

		private void SwUpdateLastAcknowledgement(DateTime lastRevisionTime)
		{
			// The in-memory project is updated only if one is set, but the document value is
			// written in every case.
			if (SwCurrentProject != null)
				SwCurrentProject.LastChangeNotificationAcknowledgement = lastRevisionTime;
			documentService.ActiveProjectLastAcknowledgement = lastRevisionTime;
		}

		private ProjectData SwShowProjectCreationUi(ServerConnectionData connection)
		{
			// A cancelled dialog, or a name that becomes empty after invalid characters are
			// replaced, returns null.
			var repositories = GetVcsRepositories(connection);
			var vm = new CreateProjectVM { Repositories = repositories };
			var project = uiService.ShowModalForm(UiFormType.CreateProjectForm, vm) ? vm.CreateProject : null;
			if (project == null)
				return null;

			project.Name = McadProjectUtils.ReplaceInvalidProjectNameChars(project.Name, hostingEnvironmentService);
			if (string.IsNullOrEmpty(project.Name))
				return null;

			return project;
		}
		#endregion private methods


		#region Properties

		public event ProjectChangedHandler ProjectChanged;

		/// <summary>
		/// The setter discards assignments; only SwCurrentProject can change the current project.
		/// </summary>
		public override ProjectData CurrentProject
		{
			get
			{
				return SwCurrentProject;
			}
			set
			{
			}
		}

		private ProjectData SwCurrentProject
		{
			get { return currentProject; }
			set
			{
				// Equal projects, as judged by ProjectEquals, cause no resubscription and no
				// event.
				if (ProjectEquals(CurrentProject, value))
					return;				
				// The old value is kept before overwriting so the resubscription gets both
				// projects.
				var oldValue = currentProject;
				currentProject = value;
				ResubscribeNotificationsAsync(notificationService, oldValue, currentProject);
				ProjectChanged?.Invoke();
			}

		}
		#endregion Properties

		#region Public

		/// <summary>
		/// documentName is not read. A project is built only when an active Solidworks document
		/// exists and has a managed GUID. A missing host app or document clears the project through
		/// the null-conditional chain.
		/// </summary>
		public void SetCurrentDocument(string documentName)
		{
			var projectGuid = documentService.ActiveProjectManagedGuid;
			if (SwHostingService.SwHostApp?.SolidActiveDoc?.UnsafeObject != null && !string.IsNullOrEmpty(projectGuid))
			{
				UpdateCurrentProjectInternal();
				return;
			}
			ResetCurrentProject();
		}


		public void UpdateLastAcknowledgement(DateTime lastRevisionTime)
		{
			SwUpdateLastAcknowledgement(lastRevisionTime);
		}


		public ProjectData ShowProjectCreationUi(ServerConnectionData connection)
		{
			return SwShowProjectCreationUi(connection);
		}

		public void CreateProject(ServerConnectionData connection, ProjectData project)
		{
            SwCreateProject(connection, project);
		}

		public ProjectData SelectProjectUi(ServerConnectionData connection, ProjectData[] availableProjects, bool allowCreateNewProject, bool isMultiboard)
		{
            // When creation is allowed, the caller's project list goes to the simple selection
            // form. Otherwise the projects browser loads its own list, and only that path uses
            // isMultiboard.
            if (allowCreateNewProject)
			{
				var vm = new SelectProjectVM(availableProjects, allowCreateNewProject, connection.Workspaces, connection.WorkspaceIndex);
				var res = uiService.ShowModalForm(UiFormType.SelectProjectForm, vm);
				if (res) return vm.SelectedProject;
				return null;
			}

            var vm2 = new Plugin.Common.UI.ViewModels.ProjectsBrowserViewModel(connection, projectService, repositoryService, designImportService, MechatronicAddin.ErrorHandlingService, analyticselneTra, isMultiboard)
			{
				Workspaces = connection.Workspaces,
				WorkspaceIndex = connection.WorkspaceIndex
			};
			var res2 = uiService.ShowModalForm(UiFormType.SelectVcsProjectForm, vm2);
			// On OK, the browser's selected item is unwrapped to its ProjectData.
			return res2 ? vm2.SelectedProject.ProjectData : null;
		}

		public bool ResolveOneProjectLocalMap(ProjectData project)
		{
			// The default file name is the generated assembly name plus ".sldasm".
			var projectName = McadProjectUtils.GenerateMcadProjectAssemblyName(project, hostingEnvironmentService) + ".sldasm";

			// Set the FileName
			using (var saveDlg = new SaveFileDialog
			{
				InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
				FileName = projectName,
				Filter = "Assembly (*.asm, *.sldasm)|*.asm;*.sldasm|All files (*.*)|*.*"
			})
			{
				// With auto-testing enabled the dialog is skipped by short-circuit and true is
				// returned without setting a path.
				if (autoTestService?.IsEnabled() == true || saveDlg.ShowDialog() == DialogResult.OK)
				{
					if (autoTestService?.IsEnabled() != true)
						project.ProjectFullPath = saveDlg.FileName;
					return true;
				}

				return false;
			}
		}

		public void CheckoutProject(ProjectData project, IDesignData designData)
		{
			// ResolveOneProjectLocalMap's result is not checked here, so a cancelled dialog leaves
			// ProjectFullPath empty.
			if (string.IsNullOrEmpty(project.ProjectFullPath))
				ResolveOneProjectLocalMap(project);
		}

		public void CloseCurrentProject()
		{
			// The active document is closed by its title only while a current project is set.
			if (SwCurrentProject != null && SwHostingService.SwHostApp.SolidActiveDoc != null)
			{
				var title = SwHostingService.SwHostApp.SolidActiveDoc.Title;
				SwHostingService.SwHostApp.QuitDoc(title);
			}
		}

		ProjectData[] IProjectService.GetAvailableProjects(ServerConnectionData connection, UiProgressData progress)
		{
			return GetAvailableProjects(connection, progress);
		}

		object IProjectService.GetProjectByGUID(ServerConnectionData connection, string guid)
		{
			return GetProjectByGUID(connection, guid);
		}
		void IProjectService.OnInitialPullFinished(ServerConnectionData connection, ProjectData project)
		{
			OnInitialPullFinished(connection, project);
		}
		void IProjectService.OnLoginFinished(ServerConnectionData connection)
		{
			OnLoginFinished(connection);
		}

		void IProjectService.OnWorkspaceChanged(ServerConnectionData connection)
		{
			OnWorkspaceChanged(connection);
		}
		string IProjectService.GetWebViewerUrl(ServerConnectionData connection, ProjectData project)
		{
			return GetWebViewerUrl(connection, project);
		}

		System.Threading.Tasks.Task<List<Contracts.Projects.ProjectRevisionData>> IProjectService.GetHistory(
			ServerConnectionData connection, ProjectData project)
		{
			return GetHistory(connection, project);
		}

		bool IProjectService.IsPullPushActionAvailableByLicense(ProjectData project, IDesignData designData)
		{
			return IsPullPushActionAvailableByLicense(project, designData);
		}

		bool IProjectService.IsPullFromPreviousRevisionAvailableByLicense()
		{
			return IsPullFromPreviousRevisionAvailableByLicense();
		}

		#endregion

		/// <summary>
		/// Matches only the Solidworks host type.
		/// </summary>
		public bool SupportsApplication(HostingApplicationType application)
		{
			return application == HostingApplicationType.Solidworks;
		}

	}
}
