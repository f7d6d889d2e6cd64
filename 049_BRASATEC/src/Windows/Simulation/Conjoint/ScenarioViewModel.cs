using Infragistics.Documents.Excel;
using BRASATEC.Analysis.Simulation;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using BRASATEC.Windows.Application;
using BRASATEC.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BRASATEC.Windows.Simulation.Conjoint
{
	partial class ScenarioViewModel : ViewModelBase
	{
		bool isdirty;
		bool dirtysincesimulation;
		private bool needssimulationprecheck = true;
		/// <summary>
		/// This property must be true to set the IsDirty property.  However, it can be false for other property sets.
		/// Setting this to false will cause IsDirty to not be notify, and will not cause the property to become dirty.  So
		/// any settable property in this class must check this property and set it to true before attempting to set IsDirty.
		/// </summary>
		public bool SuppressDirtyEvents { get; set; }

		/// <summary>
		/// Fired whenever the IsDirty flag is set.
		/// </summary>
		public event EventHandler IsDirtyChanged;
		/// <summary>
		/// This indicates whether or not the user has made any changes to this scenario.
		/// </summary>
		public new bool IsDirty
		{
			get
			{
				return isdirty;
			}
			set
			{
				// A suppressed set is dropped whole: the dirty flag, the since-simulation flag and
				// the precheck request all keep their old values, and no change notification or
				// IsDirtyChanged is raised.
				if (SuppressDirtyEvents) return;
				isdirty = value;
				// Clearing IsDirty (as after a save or load) also clears DirtySinceSimulation, so
				// the two flags always move together through this setter.
				dirtysincesimulation = value;
				// Set on every unsuppressed assignment, including IsDirty = false, so a precheck
				// is requested again even when nothing was edited.
				needssimulationprecheck = true;
				RaisePropertyChanged("IsDirty");
				if (IsDirtyChanged != null)
					IsDirtyChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Fired whenever the IsSimulating flag is changed.
		/// </summary>
		public event EventHandler IsSimulatingChanged;
		/// <summary>
		/// Indicates whether this scenario has changed since the last simulation was run.
		/// </summary>
		public bool DirtySinceSimulation
		{
			get
			{
				return dirtysincesimulation;
			}
		}

		private IConjointProject Project;
		private IConjointExerciseInfo Exercise;
		private IAttributeInfo AttributeInfo
		{
			get
			{
				if (Exercise == null) return null;
				return Exercise.AttributeInfo;
			}
		}
		private IDemographicProvider DemographicProvider;
		public AttributeHelperEditorViewModel AttributeHelperVM
		{
			get; private set;
		}

		private string label = string.Empty;
		/// <summary>
		/// A label for this scenario.  This can be edited by the user, by double clicking it in the UI to simulation name, in the run 
		/// simulation popup, or in the ribbon.
		/// </summary>
		public string Label
		{
			get
			{
				return label;
			}
			set
			{
				bool suppress = true;
				if (label != value)
				{
					label = value;
					// suppress is always true here, so this always marks the scenario dirty; the
					// OR form never clears an existing dirty flag.
					IsDirty |= suppress;
					RaisePropertyChanged("Label");
				}
			}
		}
		private bool iseditinglabel = false;
		/// <summary>
		/// This indicates whether or not the user is editing the simulation label.  There are a few controls that use this,
		/// that are all bound to the same ScenarioViewModel instance.  This allows any control that sees this property change
		/// to react accordingly.
		/// </summary>
		public bool IsEditingLabel
		{
			get
			{
				return iseditinglabel;
			}
			set
			{
				iseditinglabel = value;
				RaisePropertyChanged("IsEditingLabel");
			}
		}

		private DynamicDictionaryCollection options = new DynamicDictionaryCollection(null);
		/// <summary>
		/// The products and their attribute values.
		/// </summary>
		public DynamicDictionaryCollection Options
		{
			get
			{
				return options;
			}
			set
			{
				options = value;
				RaisePropertyChanged("Options");
			}
		}

		/// <summary>
		/// The simulation method used for this scenario.
		/// </summary>
		public SimulationMethod SelectedSimulationMethod
		{
			get
			{
				return Settings.SimulationMethod;
			}
			set
			{
				bool suppress = true;
				if (Settings.SimulationMethod != value)
				{
					Settings.SimulationMethod = value;
					RaisePropertyChanged("SelectedSimulationMethod");
					IsDirty |= suppress;
				}
			}
		}

		private ComboBoxOption selectedsearchmethod;
		/// <summary>
		/// The selected search method.
		/// </summary>
		public ComboBoxOption SelectedSearchMethod
		{
			get
			{
				return selectedsearchmethod;
			}
			set
			{
				bool suppress = true;
				// Unlike the other settings, this has no equality check, so reassigning the same
				// search method still marks the scenario dirty.
				selectedsearchmethod = value;
				RaisePropertyChanged("SelectedSearchMethod");
				IsDirty |= suppress;
			}
		}

		private bool includenone = true;
		/// <summary>
		/// Whether or not to include a none option in the simulation.
		/// </summary>
		public bool IncludeNoneOption
		{
			get
			{
				return includenone;
			}
			set
			{
				bool suppress = true;
				if (value != includenone)
				{
					includenone = value;
					RaisePropertyChanged("IncludeNoneOption");
					IsDirty |= suppress;
				}
			}
		}
		/// <summary>
		/// The options for segmentation variable that could be selected.
		/// </summary>
		public ObservableCollection<SegmentsViewModel> SegmentOptions { get; set; }
		/// <summary>
		/// The options for the weighting variable that could be selected.  This is really one-of-many, with the first item being 'None'
		/// for the case where no weighting should occur.
		/// </summary>
		public ObservableCollection<CheckBoxOption> WeightOptions { get; set; }

		public ConjointScenarioSettings Settings
		{
			get; set;
		}
		/// <summary>
		/// This toggles whether or not multistore results are applied.
		/// </summary>
		public bool ApplyProductAvailability
		{
			get
			{
				return Settings.ExternalEffectsSettings.UseMultistore;
			}
			set
			{
				bool suppress = true;
				if (value != Settings.ExternalEffectsSettings.UseMultistore)
				{
					Settings.ExternalEffectsSettings.UseMultistore = value;
					RaisePropertyChanged("ApplyProductAvailability");
					IsDirty |= suppress;
				}
			}
		}
		/// <summary>
		/// This toggles whether or not product awareness results are applied, if a product awareness exercise is imported.
		/// </summary>
		public bool ApplyProductAwareness
		{
			get
			{
				return Settings.ExternalEffectsSettings.UseProductAwareness;
			}
			set
			{
				bool suppress = true;
				if (value != Settings.ExternalEffectsSettings.UseProductAwareness)
				{
					Settings.ExternalEffectsSettings.UseProductAwareness = value;
					RaisePropertyChanged("ApplyProductAwareness");
					IsDirty |= suppress;
				}
			}
		}
		/// <summary>
		/// This toggles whether or not the share adjustment will be applied, if a share adjustment has been selected in the ribbon.
		/// </summary>
		public bool ApplyShareAdjustment
		{
			get
			{
				return Settings.ExternalEffectsSettings.UseShareAdjustment;
			}
			set
			{
				bool suppress = true;
				if (value != Settings.ExternalEffectsSettings.UseShareAdjustment)
				{
					Settings.ExternalEffectsSettings.UseShareAdjustment = value;
					RaisePropertyChanged("ApplyShareAdjustment");
					IsDirty |= suppress;
				}
			}
		}
		/// <summary>
		/// Whether or not to save individual results to an output file.
		/// </summary>
		public bool SaveIndividualResults
		{
			get
			{
				return Settings.SaveIndividualResults;
			}
			set
			{
				bool suppress = true;
				if (value != Settings.SaveIndividualResults)
				{
					Settings.SaveIndividualResults = value;
					RaisePropertyChanged("SaveIndividualResults");
					IsDirty |= suppress;
				}
			}
		}
		private int precision = 2;

		/// <summary>
		/// The number of decimal places to display estimation results to.
		/// </summary>
		public int Precision
		{
			get
			{
				return precision;
			}
			set
			{
				if (value != precision)
				{
					precision = value;
					RaisePropertyChanged("Precision");
				}
			}
		}
		/// <summary>
		/// Whether or not this scenario is currently running a simulation.
		/// </summary>
		private bool issimulating = false;
		public bool IsSimulating
		{
			get
			{
				return issimulating;
			}
			set
			{
				// Only a true-to-false transition sets SimulationJustFinished; starting a
				// simulation leaves it as it was, and it stays set until something clears it.
				if (issimulating && !value)
					SimulationJustFinished = true;
				issimulating = value;
				RaisePropertyChanged("IsSimulating");
				// IsSimulatingOrNotClickedYet is computed from this flag, so its change must be
				// raised here too for bindings to refresh.
				RaisePropertyChanged("IsSimulatingOrNotClickedYet");
				if (IsSimulatingChanged != null)
					IsSimulatingChanged(this, EventArgs.Empty);
			}
		}
		private bool simulationjustfinished;
		public bool SimulationJustFinished
		{
			get
			{
				return simulationjustfinished;
			}
			set
			{
				simulationjustfinished = value;
				RaisePropertyChanged("SimulationJustFinished");
				RaisePropertyChanged("IsSimulatingOrNotClickedYet");
			}
		}
		public bool IsSimulatingOrNotClickedYet
		{
			get
			{
				return SimulationJustFinished || IsSimulating;
			}
		}
		/// <summary>
		/// A progress view-model that detects if this simulation scenario is the one simulating, and
		/// displays only progress messages for this scenario.  For simulations in progress that are not
		/// this scenario, another scenario may overwrite the progress messages.
		/// </summary>
		public ProgressViewModel ProgressVM
		{
			get; set;
		}
		/// <summary>
		/// Warnings found on the scenario when it's pre-checked.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<string> ScenarioWarnings
		{
			get; private set;
		}
		/// <summary>
		/// Errors generally found when the scenario is prechecked.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<string> ScenarioErrors
		{
			get; private set;
		}
		/// <summary>
		/// If this scenario has any errors or warnings.  This is to be bound to a binding in the
		/// corner overlay in WarningSignControl.  When no errors or warnings exist, the corner overlay
		/// is hidden.
		/// </summary>
		public bool HasWarningsOrErrors
		{
			get
			{
				// Errors are hidden while simulating but warnings are not, so a running scenario
				// with only errors shows no overlay.
				return (!IsSimulating && ScenarioErrors != null && ScenarioErrors.Count > 0) ||
					(ScenarioWarnings != null && ScenarioWarnings.Count > 0);
			}
		}
		/// <summary>
		/// The first error to occur, to be put up in a tool tip for the corner overlay.
		/// </summary>
		public string FirstError
		{
			get
			{
				if (ScenarioErrors != null && ScenarioErrors.Count() > 0)
					return ScenarioErrors.First();
				if (ScenarioWarnings != null && ScenarioWarnings.Count() > 0)
					return ScenarioWarnings.First();
				return string.Empty;
			}
		}
		/// <summary>
		/// The results of the last simulation that has been run in this instance of the scenario.
		/// Note that this should never be serialized.
		/// </summary>
		private SimulationResult simresult = null;
		public SimulationResult SimulationResult
		{
			get
			{
				return simresult;
			}
			set
			{
				// The previous result is disposed before it is replaced, so a result handed to
				// this setter is owned by the scenario from then on. Assigning the same instance
				// again disposes it and then keeps the disposed object.
				if (simresult != null)
				{
					simresult.Dispose();
					simresult = null;
				}
				simresult = value;
			}
		}
		/// <summary>
		/// A boolean on whether the datavis1 graph panel is visible or not
		/// </summary>
		private bool graphpanelvisible = true;
		public bool GraphPanelVisible
		{
			get
			{
				return graphpanelvisible;
			}
			set
			{
				graphpanelvisible = value;
				RaisePropertyChanged("GraphPanelVisible");
			}
		}
		/// <summary>
		/// This is the boolean controlling whether to show the results
		/// or to show the graph panel. While it wouldn't be a huge deal to
		/// hide graph panel by setting width to zero, there is no way to hide
		/// the excel results without a separate way to keep track of that.
		/// Expose as a tri state bound property to prevent multiple values
		/// for graphpanelvisible presumably causing two graph panels to appear
		/// spontaeously
		/// </summary>
		private bool showgraphpanel = true;
		public bool ShowGraphPanel
		{
			get
			{
				return showgraphpanel;
			}
			set
			{
				showgraphpanel = value;
				RaisePropertyChanged("ShowGraphPanel");
			}
		}
		/// <summary>
		/// The results of a simulation, represented as an in-memory Excel workbook.
		/// </summary>
		private Workbook resultsworkbook = null;
		/// <summary>
		/// Whether or not this simulation scenario has results loaded.
		/// Note that loading a simulation and only setting the SimulationResult to the
		/// wrapper of the file won't be considered loaded; the file has to be actually
		/// loaded as well.
		/// </summary>
		public bool HasResults
		{
			get
			{
				// Both the result wrapper and the loaded workbook are needed; either one alone
				// does not count as having results.
				return SimulationResult != null && ResultsWorkbook != null;
			}
		}
		public Workbook ResultsWorkbook
		{
			get
			{
				return resultsworkbook;
			}
			set
			{
				resultsworkbook = value;
				RaisePropertyChanged("ResultsWorkbook");
			}
		}
		private ObservableCollection<GraphResultsTabData> resultgraphtabs = null;
		/// <summary>
		/// This should not be serialized.
		/// </summary>
		public ObservableCollection<GraphResultsTabData> ResultGraphTabs
		{
			get
			{
				return resultgraphtabs;
			}
			set
			{
				resultgraphtabs = value;
				RaisePropertyChanged("ResultGraphTabs");
				RaisePropertyChanged("HasMultipleGraphTabs");
				if (resultgraphtabs != null)
				{
					// Keeps the selected tab index inside the new tab list; an out-of-range index
					// (for example 3 with only two tabs) is reset to 0.
					if (ResultGraphTabIndex >= resultgraphtabs.Count() || ResultGraphTabIndex < 0)
						ResultGraphTabIndex = 0;
				}
			}
		}
		public bool HasMultipleGraphTabs
		{
			get
			{
				if (ResultGraphTabs == null) return false;
				return ResultGraphTabs.Count() > 1;
			}
		}
		private int resultgraphtabindex = 0;
		/// <summary>
		/// Should not be serialized.
		/// </summary>
		public int ResultGraphTabIndex
		{
			get
			{
				return resultgraphtabindex;
			}
			set
			{
				resultgraphtabindex = value;
				RaisePropertyChanged("ResultGraphTabIndex");
			}
		}

		/// <summary>
		/// Scenario constructor because there's a lot of manipulation that needs to be 
		/// performed 
		/// </summary>
		private ScenarioViewModel()
		{
			SimulateScenarioCommand = new BasicCommand(SimulateScenario, CanSimulateScenario);
			CancelScenarioCommand = new BasicCommand(CancelScenario);
			SaveExcelReportCommand = new BasicCommand(SaveExcelReport, (o) => { return HasResults; });
			CloseResultsCommand = new BasicCommand(CloseResults, (o) => { return HasResults; });
			RecordAddedCommand = new EventCommand(RecordAdded);
			InsertRowAboveCommand = new BasicCommand(InsertRowAbove);
			InsertRowBelowCommand = new BasicCommand(InsertRowBelow);
			DeleteRowCommand = new BasicCommand(DeleteRow, CanDeleteRow);
			MoveRowUpCommand = new BasicCommand(MoveRowUp, CanMoveRowUp);
			MoveRowDownCommand = new BasicCommand(MoveRowDown, CanMoveRowDown);
			ProgressVM = new ProgressViewModel(null);
			Settings = new ConjointScenarioSettings();
		}
		/// <summary>
		/// Dispose the simulation result.
		/// </summary>
		~ScenarioViewModel()
		{
			// Finalizer fallback for the simulation result when the scenario is never given a new
			// one; it runs on the finalizer thread.
			if (simresult != null)
			{
				simresult.Dispose();
				simresult = null;
			}
		}

		/// <summary>
		/// Create a new, empty scenario for the given data source.
		/// </summary>
		/// <param name="project"></param>
		/// <param name="exercise"></param>
		/// <param name="demographics"></param>
		/// <returns></returns>
		public static ScenarioViewModel CreateNew(IConjointProject project, IConjointExerciseInfo exercise, IDemographicProvider demographics)
		{
			ScenarioViewModel vm = new ScenarioViewModel();
			vm.Project = project;
			vm.Exercise = exercise;
			vm.DemographicProvider = demographics;
			vm.AttributeHelperVM = AttributeHelperEditorViewModel.Create(vm.Exercise, true, true, true, false);
			// Dirty events are enabled before the handlers below are attached, so later row edits
			// on a new scenario mark it dirty.
			vm.SuppressDirtyEvents = false;

			// Every new grid row starts from this template: a Selected flag, the internal label
			// key and one empty cell per attribute, keyed by attribute label.
			BindableDynamicDictionary template = new BindableDynamicDictionary();
			template["Selected"] = false;
			template["LABEL@INTERNAL"] = string.Empty;
			// AttributeInfo is null when no exercise was given, so a non-null exercise is required
			// here.
			for (int i = 0; i < vm.AttributeInfo.AttributeCount; i++)
			{
				template[vm.AttributeInfo.GetAttributeLabel(i)] = string.Empty;
			}
			vm.Options.ItemTemplate = template;
			// When new rows are added to the grid, we don't get notified to IsDirty changes because
			// the BindableDynamicDictionary object is not yet set to dirty; but the entire collection should
			// be considered dirty.
			vm.Options.CollectionChanged += (object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) =>
			{
				vm.IsDirty = true;
			};
			// When we change the value of elements inside there, causing DynamicDictionaryCollection.CollectionChanged
			// to not fire; so we do care one level deeper than that for these; the DictionaryValueChanged event.
			vm.Options.DictionaryValueChanged += (object sender, DictionaryValueChangedEventArgs e) =>
			{
				// Reference comparison on boxed values: equal values stored as different objects
				// still count as a change.
				if (e.OldValue != e.NewValue)
				{
					vm.IsDirty = true;
				}
			};
			vm.LoadSegmentAndWeightInfo();
			return vm;
		}
		/// <summary>
		/// Create a scenario view model from a scenario.
		/// </summary>
		/// <param name="scenario"></param>
		/// <returns></returns>
		public static ScenarioViewModel FromScenario(ConjointScenario scenario, IConjointProject project, IConjointExerciseInfo exercise, IDemographicProvider demographics, EventHandler dirtychanged, EventHandler simulatingchanged)
		{
			// CreateNew already attaches the Options handlers and builds SegmentOptions and
			// WeightOptions from the demographics, which the loops below rely on.
			ScenarioViewModel vm = CreateNew(project, exercise, demographics);
			// Suppression must be on before copying fields, or each assignment below would mark
			// the scenario dirty and raise events.
			vm.SuppressDirtyEvents = true;
			vm.Label = scenario.Label.Copy();
			vm.IncludeNoneOption = scenario.IncludeNoneOption;
			// We need to make a deep copy of the settings obj so that we don't interwine scenarios.
			vm.Settings = scenario.Settings.Clone();
			// Note that we're going to import the options in and ignore the SelectedWithSurveyCounts property.
			if (scenario.Options != null)
			{
				// Replacing the rows raises CollectionChanged on handlers already attached by
				// CreateNew; those IsDirty sets are ignored only because suppression is on.
				vm.Options.Clear();
				foreach (ScenarioOption opt in scenario.Options)
				{
					BindableDynamicDictionary row = new BindableDynamicDictionary();
					row["LABEL@INTERNAL"] = opt.Label;
					row["Selected"] = false;
					// Values are matched to attributes by position, so a stored option must not
					// hold more variables than the exercise has attributes.
					for (int i = 0; i < opt.Variables.Length; i++)
					{
						string value = opt.Variables[i];
						string attlabel = vm.AttributeInfo.GetAttributeLabel(i);
						row[attlabel] = value;
					}
					vm.Options.Add(row);
				}
			}
			// When new rows are added to the grid, we don't get notified to IsDirty changes because
			// the BindableDynamicDictionary object is not yet set to dirty; but the entire collection should
			// be considered dirty.
			vm.Options.CollectionChanged += (object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) =>
			{
				vm.IsDirty = true;
			};
			// When we change the value of elements inside there, causing DynamicDictionaryCollection.CollectionChanged
			// to not fire; so we do care one level deeper than that for these; the DictionaryValueChanged event.
			vm.Options.DictionaryValueChanged += (object sender, DictionaryValueChangedEventArgs e) =>
			{
				if (e.OldValue != e.NewValue)
				{
					vm.IsDirty = true;
				}
			};
			// Set segmentation vars.
			foreach (KeyValuePair<string, string[]> kvp in vm.Settings.SegmentationVariables as Dictionary<string, string[]>)
			{
				foreach (SegmentsViewModel segvm in vm.SegmentOptions)
				{
					if (segvm.Name == kvp.Key)
					{
						foreach (string str in kvp.Value)
						{
							foreach (SegmentsViewModel svm in segvm.SubCategories)
							{
								// Names that are not found among the current segments or
								// categories are skipped silently.
								if (svm.Name == str)
									svm.IsChecked = true;
							}
						}
					}
				}
			}
			// Set weighting vars.
			if (string.IsNullOrEmpty(vm.Settings.WeightingVariable))
			{
				// Select the "none" option where it's the first one.
				if (vm.WeightOptions.Count > 0)
					vm.WeightOptions[0].IsChecked = true;
			}
			else
			{
				foreach (CheckBoxOption opt in vm.WeightOptions)
				{
					opt.IsChecked = opt.Name == vm.Settings.WeightingVariable;
				}
			}


			// Ignored while suppression is on, so the loaded scenario keeps whatever dirty state
			// CreateNew left.
			vm.IsDirty = false;
			// The caller's handler is attached only after loading, so it sees user edits and not
			// the loading steps.
			vm.IsDirtyChanged += dirtychanged;

			foreach (SegmentsViewModel svm in vm.SegmentOptions)
			{
				if (svm.SubCategories != null)
				{
					foreach (SegmentsViewModel segvm in svm.SubCategories)
					{
						segvm.IsDirtyChanged += (object sender, EventArgs e) =>
						{
							// OR-ing keeps a scenario dirty once it is dirty; a child returning to
							// clean never clears it.
							vm.IsDirty |= ((SegmentsViewModel)sender).IsDirty;
						};
					}
				}
				svm.IsDirtyChanged += (object sender, EventArgs e) =>
				{
					vm.IsDirty |= ((SegmentsViewModel)sender).IsDirty;
				};
			}

			foreach (CheckBoxOption opt in vm.WeightOptions)
			{
				opt.IsDirtyChanged += (object sender, EventArgs e) =>
				{
					vm.IsDirty |= ((CheckBoxOption)sender).IsDirty;
				};
			}
			// Turned back on before the precheck, so anything the precheck changes can mark the
			// scenario dirty.
			vm.SuppressDirtyEvents = false;
			vm.IsSimulatingChanged += simulatingchanged;
			vm.SimulationPreCheck();
			return vm;
		}
		/// <summary>
		/// Converts this ScenarioViewModel into a Scenario, using the given attribute info object.
		/// </summary>
		/// <param name="attinfo"></param>
		/// <param name="bForceAtLeastOneProduct"></param>
		/// <returns></returns>
		public ConjointScenario ToScenario(IAttributeInfo attinfo, bool bForceAtLeastOneProduct = false)
		{
			ConjointScenario scenario = new ConjointScenario();
			scenario.Label = Label.Copy();
			scenario.IncludeNoneOption = IncludeNoneOption;

			scenario.Settings = this.Settings.Clone();
			///Build settings since they were updated
			scenario.Settings.SegmentationVariables = new SerializableDictionary<string, string[]>();
			foreach (SegmentsViewModel segmentsVm in SegmentOptions)
			{
				// Segments with no checked category are left out of the stored settings entirely.
				if (segmentsVm.SubCategories.Any(v => v.IsChecked == true))
				{
					scenario.Settings.SegmentationVariables.Add(segmentsVm.Name, segmentsVm.SubCategories
						.Where(v => v.IsChecked == true)
						.Select(v => v.Name).ToArray());
				}
			}
			// SingleOrDefault throws if more than one weight option is checked, so weighting must
			// stay one-of-many.
			CheckBoxOption weighting = WeightOptions.SingleOrDefault(v => v.IsChecked);
			//Weighting is single select are no other options
			scenario.Settings.WeightingVariable = weighting == null ? "None" : weighting.Name;
			List<ScenarioOption> options = new List<ScenarioOption>();
			foreach (BindableDynamicDictionary dict in Options)
			{
				// Empty grid rows, such as the blank add row, are not saved as products.
				if (!dict.IsEmpty())
				{
					string[] attributes = new string[attinfo.AttributeCount];
					for (int i = 0; i < attinfo.AttributeCount; i++)
					{
						string lbl = attinfo.GetAttributeLabel(i);
						// Values are cast to string, so a cell holding any other non-null type
						// throws here.
						attributes[i] = (string)(dict.ContainsKey(lbl) && dict[lbl] != null ? dict[lbl] : "");
					}

					options.Add(new ScenarioOption
					{
						Label = (string)(dict.ContainsKey("LABEL@INTERNAL") && dict["LABEL@INTERNAL"] != null ? dict["LABEL@INTERNAL"] : ""),
						Variables = attributes
					});
				}
			}

			// Adds a single product with empty label and empty attribute values, so the saved
			// scenario has at least one option.
			if (bForceAtLeastOneProduct && options.Count == 0)
			{
				options.Add(new ScenarioOption
				{
					Label = string.Empty,
					Variables = Enumerable.Repeat(string.Empty, attinfo.AttributeCount).ToArray()
				});
			}
			scenario.Options = options.ToArray();
			return scenario;
		}
		public ScenarioViewModel Clone()
		{
			// CreateNew adds handlers to the Options collection it creates; that collection is
			// then replaced below, so only the handlers attached here are active on the clone.
			ScenarioViewModel clone = ScenarioViewModel.CreateNew(Project, Exercise, DemographicProvider);
			clone.Label = Label.Copy();
			// New codde to move this to generic instead of ScenarioOption so that we can handle other attribute types than string
			// Deep copy!
			clone.Options = new DynamicDictionaryCollection(this.Options.Select(v => v.Clone()), null);
			// When new rows are added to the grid, we don't get notified to IsDirty changes because
			// the BindableDynamicDictionary object is not yet set to dirty; but the entire collection should
			// be considered dirty.
			clone.Options.ItemTemplate = this.Options.ItemTemplate.Clone();
			clone.Options.CollectionChanged += (object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) =>
			{
				clone.IsDirty = true;
			};
			// When we change the value of elements inside there, causing DynamicDictionaryCollection.CollectionChanged
			// to not fire; so we do care one level deeper than that for these; the DictionaryValueChanged event.
			clone.Options.DictionaryValueChanged += (object sender, DictionaryValueChangedEventArgs e) =>
			{
				if (e.OldValue != e.NewValue)
				{
					clone.IsDirty = true;
				}
			};

			clone.IncludeNoneOption = IncludeNoneOption;
			// The segment and weight options built by CreateNew are replaced with copies of this
			// scenario's current choices.
			clone.SegmentOptions = new ObservableCollection<SegmentsViewModel>(new List<SegmentsViewModel>(SegmentOptions.Select(v => v.Clone(null))));
			// Each weight option is rebuilt with only its name and checked state.
			clone.WeightOptions = new ObservableCollection<CheckBoxOption>(new List<CheckBoxOption>(WeightOptions.Select(v => new CheckBoxOption(v.Name, v.IsChecked))));
			foreach (SegmentsViewModel svm in clone.SegmentOptions)
			{
				if (svm.SubCategories != null)
				{
					foreach (SegmentsViewModel segvm in svm.SubCategories)
					{
						segvm.IsDirtyChanged += (object sender, EventArgs e) =>
						{
							clone.IsDirty |= ((SegmentsViewModel)sender).IsDirty;
						};
					}
				}
				svm.IsDirtyChanged += (object sender, EventArgs e) =>
				{
					clone.IsDirty |= ((SegmentsViewModel)sender).IsDirty;
				};
			}
			foreach (CheckBoxOption opt in clone.WeightOptions)
			{
				opt.IsDirtyChanged += (object sender, EventArgs e) =>
				{
					clone.IsDirty |= ((CheckBoxOption)sender).IsDirty;
				};
			}
			clone.Settings = Settings.Clone();
			// Copied last, because the assignments above (label, rows, none option) have already
			// marked the clone dirty.
			clone.IsDirty = IsDirty;
			return clone;
		}
		public void LoadSegmentAndWeightInfo()
		{
			// Both collections are rebuilt from scratch, so earlier checked states and
			// IsDirtyChanged handlers are lost.
			SegmentOptions = new ObservableCollection<SegmentsViewModel>();
			WeightOptions = new ObservableCollection<CheckBoxOption>();
			if (DemographicProvider != null && DemographicProvider.DemographicVariables != null && DemographicProvider.DemographicVariables.Count() > 0)
			{
				// "None" comes first and is checked, and weighting is chosen one-of-many among the
				// options.
				WeightOptions.Add(new CheckBoxOption("None", true));
				foreach (DemographicVariable demoVar in DemographicProvider.DemographicVariables)
				{
					// Numeric variables become weighting choices and categorical ones become
					// segments; any other type is ignored.
					if (demoVar.VariableType == VariableDataType.Numeric)
					{
						WeightOptions.Add(new CheckBoxOption(demoVar.Label, false));
					}
					else if (demoVar.VariableType == VariableDataType.Categorical)
					{
						// Make a new segment...
						SegmentsViewModel segmentvm = new SegmentsViewModel(null) { Name = demoVar.Label, IsChecked = false };
						// Add each category to it...
						foreach (SegmentsViewModel categoryvm in demoVar.Categories.Select(v => new SegmentsViewModel(segmentvm) { Name = v.Label, IsChecked = false }))
						{
							segmentvm.SubCategories.Add(categoryvm);
						}
						SegmentOptions.Add(segmentvm);
					}
				}
			}
			RaisePropertyChanged("SegmentOptions");
			RaisePropertyChanged("WeightOptions");
		}
	}
}
