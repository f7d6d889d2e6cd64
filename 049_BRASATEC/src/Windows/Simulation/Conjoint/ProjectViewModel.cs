// The simulator's project view model, which no part holds, written from its callers (SimulatorApp,
// MainWindow, DeleteUtilityRunConverter and the report, export and scenario-selection view models):
// the open project and its first exercise, its scenarios, utility runs and demographics, and the
// file jobs: a new project from .hbu utility files, open and save .sim simulator files.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using Infragistics.Windows.Ribbon;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
	internal class ProjectViewModel : ViewModelBase
	{
		/// <summary>One utility run of the exercise as the project data lists it.</summary>
		public class UtilityRunSummaryInfo
		{
			public string Label { get; set; }
			public string UtilityType { get; set; }
			public int RespondentCount { get; set; }
		}

		/// <summary>A request to delete a utility run, with the window that asks for it.</summary>
		public class DeleteUtilityRunInfo
		{
			public UtilityRunSummaryInfo RunInfo { get; set; }
			public XamRibbonWindow Window { get; set; }
		}

		/// <summary>A simulated scenario offered to the Excel report.</summary>
		public class ExcelReportSettingsViewItem
		{
			public SimulationResult Result { get; set; }
			public ScenarioViewModel ScenarioVM { get; set; }
			public bool IsDirty { get; set; }
		}

		private IConjointProject project;
		private IConjointExerciseInfo exercise;
		private ScenarioViewModel selectedscenario;
		private bool isdirty;
		/// <summary>The .sim file the open SimulatorArchive reads from; null for other projects.</summary>
		private string archivefile;

		private ProjectViewModel(bool appmenuvisible, string windowtitle)
		{
			AppMenuVisible = appmenuvisible;
			WindowTitle = string.IsNullOrEmpty(windowtitle) ? SimulatorApp.MessageBoxTitle : windowtitle;
			Scenarios = new ObservableCollection<ScenarioViewModel>();
			UtilityRunSummaries = new ObservableCollection<UtilityRunSummaryInfo>();

			NewProjectCommand = new BasicCommand(NewProject);
			OpenProjectCommand = new BasicCommand(OpenProject);
			SaveProjectCommand = new BasicCommand(SaveProject, p => project != null);
			SaveProjectAsCommand = new BasicCommand(p => SaveProjectAs(), p => project != null);
			AddScenarioCommand = new BasicCommand(p => AddScenario(), p => exercise != null);
			DeleteUtilityRunCommand = new BasicCommand(DeleteUtilityRun, p => exercise != null && exercise.UtilityManager is SimulatorArchive.UtilityRunManagerSource);
		}

		/// <summary>An empty project: the window opens with the application menu to choose a file.</summary>
		public static ProjectViewModel CreateNew(bool appmenuvisible, string windowtitle)
		{
			return new ProjectViewModel(appmenuvisible, windowtitle);
		}

		/// <summary>A project handed over by a host application (SimulatorApp.Connect).</summary>
		public static ProjectViewModel CreateFromInterface(bool appmenuvisible, string windowtitle, IConjointProject project)
		{
			ProjectViewModel vm = new ProjectViewModel(appmenuvisible, windowtitle);
			vm.DataSource = ProjectDataSource.ExternalApplication;
			vm.SetProject(project, null);
			return vm;
		}

		public bool AppMenuVisible { get; private set; }
		public string WindowTitle { get; private set; }
		public ProjectDataSource DataSource { get; private set; }

		/// <summary>The .sim file the project was opened from or last saved to; null for a new project.</summary>
		public string FileName { get; private set; }

		public IConjointProject Project { get { return project; } }
		public IConjointExerciseInfo Exercise { get { return exercise; } }

		public IDemographicProvider DemographicProvider { get { return project != null ? project.DemographicProvider : null; } }
		public DemographicsViewModel DemographicsVM { get; private set; }

		/// <summary>The permissions stored in a .sim file; null (everything allowed) otherwise.</summary>
		public ISimulatorPermissions PermissionsManager
		{
			get { return project is SimulatorArchive ? ((SimulatorArchive)project).Permissions : null; }
		}

		public ObservableCollection<ScenarioViewModel> Scenarios { get; private set; }

		public ScenarioViewModel SelectedScenario
		{
			get { return selectedscenario; }
			set { selectedscenario = value; RaisePropertyChanged("SelectedScenario"); }
		}

		public IEnumerable<string> UtilityRunLabels
		{
			get { return exercise != null ? exercise.UtilityManager.RunLabels.ToList() : new List<string>(); }
		}

		public ObservableCollection<UtilityRunSummaryInfo> UtilityRunSummaries { get; private set; }

		/// <summary>The recently used .sim files, newest first, as the Open item of the application menu lists them.</summary>
		public RecentProjectInfo[] RecentProjects { get { return MostRecentProjectManager.RecentProjects; } }

		/// <summary>True when the project or one of its scenarios has changed since it was opened or saved.</summary>
		public bool IsDirty
		{
			get { return isdirty || Scenarios.Any(s => s.IsDirty); }
			set { isdirty = value; RaisePropertyChanged("IsDirty"); }
		}

		/// <summary>Set by SaveProjectCommand when the user cancels while the window closes.</summary>
		public bool CancelViewClosing { get; private set; }

		public BasicCommand NewProjectCommand { get; private set; }
		public BasicCommand OpenProjectCommand { get; private set; }
		public BasicCommand SaveProjectCommand { get; private set; }
		public BasicCommand SaveProjectAsCommand { get; private set; }
		public BasicCommand AddScenarioCommand { get; private set; }
		public BasicCommand DeleteUtilityRunCommand { get; private set; }

		/// <summary>
		/// Makes project the open project: its first exercise, and a scenario view model for each
		/// stored scenario (or one empty scenario when none is stored).
		/// </summary>
		private void SetProject(IConjointProject newproject, string filename)
		{
			if (project is IDisposable && project != newproject)
			{
				((IDisposable)project).Dispose();
			}
			project = newproject;
			exercise = project.GetExercise(0);
			FileName = filename;
			archivefile = filename;
			DemographicsVM = new DemographicsViewModel(project.DemographicProvider);

			Scenarios.Clear();
			if (exercise.Scenarios != null)
			{
				foreach (ConjointScenario scenario in exercise.Scenarios)
				{
					Scenarios.Add(ScenarioViewModel.FromScenario(scenario, project, exercise, project.DemographicProvider, ScenarioDirtyChanged, null));
				}
			}
			if (Scenarios.Count == 0)
			{
				AddScenario();
			}
			SelectedScenario = Scenarios[0];
			IsDirty = false;
			foreach (var s in Scenarios) s.IsDirty = false;
			UpdateUtilityRunSummaries();

			RaisePropertyChanged("Project");
			RaisePropertyChanged("FileName");
			RaisePropertyChanged("DemographicsVM");
			RaisePropertyChanged("UtilityRunLabels");
		}

		private void ScenarioDirtyChanged(object sender, EventArgs e)
		{
			RaisePropertyChanged("IsDirty");
		}

		/// <summary>Adds an empty scenario labelled "Scenario n", n the first number not in use.</summary>
		public ScenarioViewModel AddScenario()
		{
			ScenarioViewModel vm = ScenarioViewModel.CreateNew(project, exercise, project.DemographicProvider);
			int n = Scenarios.Count + 1;
			while (Scenarios.Any(s => s.Label == "Scenario " + n)) n++;
			vm.Label = "Scenario " + n;
			vm.IsDirtyChanged += ScenarioDirtyChanged;
			Scenarios.Add(vm);
			SelectedScenario = vm;
			return vm;
		}

		/// <summary>
		/// A new project from .hbu utility files: the first file gives the project and its
		/// attributes; the others must have the same attributes and levels and become further
		/// utility runs of it.
		/// </summary>
		public void CreateFromUtilityFiles(string[] files)
		{
			HbuProjectCreator creator = HbuProjectCreator.Create(files[0]);
			if (files.Length > 1)
			{
				// A .sim file holds any number of runs: the project is written to a temporary
				// package, the other files are added to it, and it is opened from there.
				string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sim");
				SimulatorArchive.Create(temp, creator);
				SimulatorArchive archive = SimulatorArchive.Open(temp);
				var runs = (SimulatorArchive.UtilityRunManagerSource)archive.GetExercise(0).UtilityManager;
				foreach (string file in files.Skip(1))
				{
					HbuProjectCreator other = HbuProjectCreator.Create(file);
					IAttributeInfo a = creator.AttributeInfo, b = other.AttributeInfo;
					if (a.AttributeCount != b.AttributeCount || Enumerable.Range(0, a.AttributeCount).Any(i => a.GetAttributeLevelCount(i) != b.GetAttributeLevelCount(i)) || creator.NoneParameter != other.NoneParameter)
					{
						throw new Exception(string.Format("The utility file '{0}' does not have the attributes and levels of '{1}'.", Path.GetFileName(file), Path.GetFileName(files[0])));
					}
					var run = other.UtilityManager.GetRun(0);
					runs.Add(run, other.ProjectLabel);
					if (run is IDisposable) ((IDisposable)run).Dispose();
				}
				DataSource = ProjectDataSource.HbuFile;
				SetProject(archive, null);
			}
			else
			{
				DataSource = ProjectDataSource.HbuFile;
				SetProject(creator, null);
			}
			IsDirty = true;
		}

		/// <summary>
		/// Opens a .sim file. Returns false when the file is missing or cannot be read; the error
		/// is shown when showerrors is set, else thrown.
		/// </summary>
		public bool LoadFromSimulatorPackageFile(string filename, bool showerrors)
		{
			if (!File.Exists(filename))
			{
				MostRecentProjectManager.RemoveRecentProject(filename);
				RaisePropertyChanged("RecentProjects");
				if (showerrors)
				{
					MessageBox.Show(string.Format("The file '{0}' does not exist.", filename), SimulatorApp.MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Information);
				}
				return false;
			}

			try
			{
				SimulatorArchive archive = SimulatorArchive.Open(filename);
				DataSource = ProjectDataSource.SimPackageFile;
				SetProject(archive, filename);
				MostRecentProjectManager.AddRecentProject(filename);
				RaisePropertyChanged("RecentProjects");
				return true;
			}
			catch (Exception ex)
			{
				if (!showerrors) throw;
				MessageBox.Show(string.Format("The following error occurred loading '{0}':\n{1}", filename, ex.Message), SimulatorApp.MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
				return false;
			}
		}

		/// <summary>
		/// Writes the project with its scenarios to a .sim file. Saving to the package the project
		/// was opened from rewrites it; any other file gets a new package made from the open project.
		/// </summary>
		public void SaveToSimulatorPackageFile(string filename)
		{
			exercise.Scenarios = Scenarios.Select(s => s.ToScenario(exercise.AttributeInfo)).ToArray();

			if (project is SimulatorArchive && archivefile != null && string.Compare(Path.GetFullPath(archivefile), Path.GetFullPath(filename), true) == 0)
			{
				((SimulatorArchive)project).Save();
			}
			else
			{
				SimulatorArchive source = project as SimulatorArchive;
				SimulatorArchive.Create(filename, project, permissions: source != null ? source.Permissions : null,
					brandimage: source != null ? source.BrandingImage : null, brandcolor: source != null ? source.BrandingColor : (System.Windows.Media.Color?)null,
					clientlicense: source != null ? source.ClientLicense : null);
				FileName = filename;
				RaisePropertyChanged("FileName");
			}

			IsDirty = false;
			foreach (var s in Scenarios) s.IsDirty = false;
			MostRecentProjectManager.AddRecentProject(filename);
			RaisePropertyChanged("RecentProjects");
		}

		/// <summary>Lists the exercise's utility runs with their type and respondent count.</summary>
		public void UpdateUtilityRunSummaries()
		{
			UtilityRunSummaries.Clear();
			if (exercise == null) return;
			foreach (string label in exercise.UtilityManager.RunLabels)
			{
				var run = exercise.UtilityManager.GetRun(label);
				var info = new UtilityRunSummaryInfo { Label = label, UtilityType = run.UtilityType.ToString() };
				if (run is BRASATEC.Application.IIndividualUtilities)
				{
					info.RespondentCount = ((BRASATEC.Application.IIndividualUtilities)run).RespondentIDs.Count();
				}
				if (run is IDisposable) ((IDisposable)run).Dispose();
				UtilityRunSummaries.Add(info);
			}
			RaisePropertyChanged("UtilityRunLabels");
		}

		private void NewProject(object parameter)
		{
			OpenFileDialog ofd = new OpenFileDialog { Filter = SimulatorApp.NewFileFilter, Multiselect = true, Title = "New Project" };
			if (ofd.ShowDialog() != true) return;
			try
			{
				CreateFromUtilityFiles(ofd.FileNames);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, SimulatorApp.MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
			}
		}

		/// <summary>Opens the file given as parameter, or the one chosen in a file dialog.</summary>
		private void OpenProject(object parameter)
		{
			string filename = parameter as string;
			if (string.IsNullOrEmpty(filename))
			{
				OpenFileDialog ofd = new OpenFileDialog { Filter = SimulatorApp.OpenFileFilter, Title = "Open Project" };
				if (ofd.ShowDialog() != true) return;
				filename = ofd.FileName;
			}
			LoadFromSimulatorPackageFile(filename, true);
		}

		/// <summary>
		/// Saves the project. With parameter true (the main window is closing) it asks first, and
		/// only when something changed; Cancel sets CancelViewClosing.
		/// </summary>
		private void SaveProject(object parameter)
		{
			CancelViewClosing = false;
			if (parameter is bool && (bool)parameter)
			{
				if (!IsDirty) return;
				var answer = MessageBox.Show("Do you want to save the changes to this project?", SimulatorApp.MessageBoxTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
				if (answer == MessageBoxResult.No) return;
				if (answer == MessageBoxResult.Cancel)
				{
					CancelViewClosing = true;
					return;
				}
			}
			if (FileName == null)
			{
				CancelViewClosing = !SaveProjectAs();
				return;
			}
			SaveToSimulatorPackageFile(FileName);
		}

		private bool SaveProjectAs()
		{
			SaveFileDialog sfd = new SaveFileDialog { Filter = SimulatorApp.SaveFileFilter, DefaultExt = ".sim", FileName = project.ProjectLabel + ".sim" };
			if (SimulatorApp.AppSettings != null && Directory.Exists(SimulatorApp.AppSettings.DefaultNewProjectDirectory))
			{
				sfd.InitialDirectory = SimulatorApp.AppSettings.DefaultNewProjectDirectory;
			}
			if (sfd.ShowDialog() != true) return false;
			SaveToSimulatorPackageFile(sfd.FileName);
			return true;
		}

		private void DeleteUtilityRun(object parameter)
		{
			var info = parameter as DeleteUtilityRunInfo;
			if (info == null || info.RunInfo == null) return;
			if (MessageBox.Show(string.Format("Delete the utility run '{0}'?", info.RunInfo.Label), SimulatorApp.MessageBoxTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes) return;
			((SimulatorArchive.UtilityRunManagerSource)exercise.UtilityManager).Remove(info.RunInfo.Label);
			IsDirty = true;
			UpdateUtilityRunSummaries();
		}
	}
}
