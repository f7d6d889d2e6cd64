/*
 * Code-behind for the simulator's main ribbon window, wiring its view to a ProjectViewModel taken
 * from DataContext. The constructor registers dialog windows against their view models with
 * WindowViewLoadService and relabels dock manager strings so that closing a pane reads as deleting
 * a scenario. On load, one ContentPane per scenario is kept in _dynamicTab, and the active pane is
 * pushed back into ProjectViewModel.SelectedScenario. Tab labels are renamed in place through a
 * TextBox, and m_bDontShowUniqueScenarioMessage is shared by the focus, visibility and
 * active-document handlers so that they stand down while a validation message box is open. The
 * remaining handlers adjust grid editing and paste, ribbon menus, bug report mail, links and
 * sign-in.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.Ribbon;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Analysis.WPF.Conjoint.View;
using BRASATEC.Application.Licensing;
using BRASATEC.Windows.Application;
using EventArgs = System.EventArgs;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    partial class MainWindow
    {
        /// <summary>
        /// Only read in RibbonClick_OnHandler: when set, the first child of its parent Grid is cast
        /// to a XamDataGrid and that grid's pending edit is committed.
        /// </summary>
        private Popup oCurrentPopup = null;
        /// <summary>
        /// Set to true only for the duration of a validation MessageBox.Show in the label edit
        /// handlers. While true, the lost focus, visibility and active document handlers return
        /// early, so focus moving to the message box does not start a second validation or a
        /// scenario switch.
        /// </summary>
        private bool m_bDontShowUniqueScenarioMessage = false;

        public MainWindow()
        {
            // InitializeComponent runs even in the designer, but everything after the design mode
            // check needs the running application.
            InitializeComponent();
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // These global dock manager strings turn the pane close commands into scenario
            // deletion wording, because a pane in _dynamicTab stands for one scenario.
            Infragistics.Windows.DockManager.Resources.Customizer.SetCustomizedString("CloseAllButThisPaneMenuItem", "Delete All But This");
            Infragistics.Windows.DockManager.Resources.Customizer.SetCustomizedString("CloseButtonToolTip", "Delete Current Scenario");
            Infragistics.Windows.DockManager.Resources.Customizer.SetCustomizedString("ClosePaneMenuItem", "Delete Current Scenario");
            Infragistics.Windows.DockManager.Resources.Customizer.SetCustomizedString("PositionMenuToolTip", "Scenario List");

            // Each call maps a window type to its view model type under a string key, so the view
            // models can ask for dialogs without referencing window types.
            WindowViewLoadService.Register(typeof(LevelLabelsAndValuesOverrideWindow), typeof(LevelLabelsAndValuesOverrideViewModel), "LevelLabelsAndValuesOverrideWindow");
            WindowViewLoadService.Register(typeof(IncompatibleUtilityRunWindow), typeof(IncompatibleUtilityRunViewModel), "IncompatibleUtilityRunWindow");
            WindowViewLoadService.Register(typeof(SimpleExponentSettingsWindow), typeof(ExponentViewModel), "SimpleExponentSettingsWindow");
            WindowViewLoadService.Register(typeof(AttributeInfoWindow), typeof(AttributeInfoViewModel), "AttributeInfoWindow");
            WindowViewLoadService.Register(typeof(ConditionalPricingWindow), typeof(ConditionalPricingViewModel), "ConditionalPricingWindow");
            WindowViewLoadService.Register(typeof(ProhibitionsWindow), typeof(ProhibitionsViewModel), "ProhibitionsWindow");
            WindowViewLoadService.Register(typeof(UtilityReportWindow), typeof(UtilityReportViewModel), "UtilityReportWindow");
            WindowViewLoadService.Register(typeof(SelectScenariosWindow), typeof(SelectScenariosViewModel), "SelectScenariosWindow");
            WindowViewLoadService.Register(typeof(ExcelReportSettingsWindow), typeof(ExcelReportSettingsViewModel), "ExcelReportSettingsWindow");
            WindowViewLoadService.Register(typeof(PowerPointReportSettingsWindow), typeof(PowerPointReportSettingsViewModel), "PowerPointReportSettingsWindow");
            WindowViewLoadService.Register(typeof(CreateSimPackageWindow), typeof(CreateSimPackageViewModel), "CreateSimPackageWindow");
            WindowViewLoadService.Register(typeof(CreateExcelSimulatorWindow), typeof(CreateExcelSimulatorViewModel), "CreateExcelSimulatorWindow");
            WindowViewLoadService.Register(typeof(NettedSharesWindow), typeof(NettedSharesViewModel), "NettedSharesViewModel");
            WindowViewLoadService.Register(typeof(RandomizedFirstChoiceSettingsWindow), typeof(RandomizedFirstChoiceSettingsViewModel), "RandomizedFirstChoiceSettingsWindow");
            WindowViewLoadService.Register(typeof(ShareOfPreferenceSettingsWindow), typeof(ShareOfPreferenceSettingsViewModel), "ShareOfPreferenceSettingsWindow");
            WindowViewLoadService.Register(typeof(ShareAdjustmentSettingsWindow), typeof(ShareAdjustmentSettingsViewModel), "ShareAdjustmentSettingsWindow");
            WindowViewLoadService.Register(typeof(MultistoreSettingsWindow), typeof(MultistoreSettingsViewModel), "MultistoreSettingsWindow");
            WindowViewLoadService.Register(typeof(BRASATEC.Windows.Simulation.Conjoint.View.ProductAwarenessSettingsWindow), typeof(ProductAwarenessSettingsViewModel), "ProductAwarenessSettingsWindow");
            WindowViewLoadService.Register(typeof(SensitivitySettingsWindow), typeof(SensitivitySettingsViewModel), "SensitivitySettingsWindow");
            WindowViewLoadService.Register(typeof(AddConditionalPriceTableWindow), typeof(ConditionalPricingTableViewModel), "AddConditionalPriceTableWindow");

            // Licensing errors are raised on a static event, so this handler stays subscribed for
            // as long as the Licensing class holds it, and it shows each error message over this
            // window.
            BRASATEC.Application.Licensing.Licensing.LicensingError += delegate (object sender, BRASATEC.Application.Licensing.Licensing.LicensingErrorEventArgs args)
            {
                string sMessage = string.Format("The following error occurred while communicating with the Brightfield Research Account server:\n{0}", args.ErrorMessage);
                MessageBox.Show(this, sMessage, "Brightfield Research Account", MessageBoxButton.OK, MessageBoxImage.Information);
            };
        }

        private void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The designer has no ProjectViewModel, so the pane sync is skipped there, and it is
            // also skipped when the DataContext is of another type.
            bool bIsInDesignMode = DesignerProperties.GetIsInDesignMode(this);

            // One scenario pane in the document area for each scenario of the project, kept as
            // scenarios are added or removed and when an opened project replaces them.
            var oP = this.DataContext as ProjectViewModel;
            if (bIsInDesignMode || oP == null)
            {
                return;
            }
            // The handler ignores its arguments and reconciles the whole set every time. Example:
            // scenarios A and B with panes for A and C removes the pane for C and adds one for B,
            // leaving A's pane untouched.
            NotifyCollectionChangedEventHandler oSyncPanes = delegate
            {
                // ToList takes a snapshot before removing, because changing Items while
                // enumerating it would throw.
                foreach (var oPane in _dynamicTab.Items.OfType<ContentPane>().Where(p => !oP.Scenarios.Contains(p.DataContext as ScenarioViewModel)).ToList())
                    _dynamicTab.Items.Remove(oPane);
                // A new pane gets the scenario as DataContext, and ScenarioView inherits it. The
                // tab header handlers below rely on the pane being the DataContext of the header
                // controls.
                foreach (var oVM in oP.Scenarios.Where(s => !_dynamicTab.Items.OfType<ContentPane>().Any(p => p.DataContext == s)).ToList())
                    _dynamicTab.Items.Add(new ContentPane { DataContext = oVM, Content = new ScenarioView() });
            };
            oP.Scenarios.CollectionChanged += oSyncPanes;
            // Called once with nulls to build the panes for the scenarios that already exist,
            // since CollectionChanged fires only on later changes.
            oSyncPanes(null, null);
        }

        
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // save project
            var oP = this.DataContext as ProjectViewModel;
            if (oP != null)
            {
                // When the save command cannot execute, the window closes without saving.
                // Otherwise the view model's CancelViewClosing, read after the save runs, decides
                // whether the close is cancelled.
                if (oP.SaveProjectCommand.CanExecute(this))
                {
                    oP.SaveProjectCommand.Execute(true);
                    e.Cancel = oP.CancelViewClosing;
                }
            }
        }


        protected override void OnContentRendered(EventArgs e)
        {
            // The getting started dialog is shown modally after the first render, so the main
            // window is already visible as its owner. Activate brings focus back to the main
            // window once the dialog closes.
            if (SimulatorApp.AppSettings.ShowGettingStarted)
            {
                var oW = new GettingStartedWindow { Owner = this };
                oW.ShowDialog();
                this.Activate();
            }

            base.OnContentRendered(e);
        }

        void DataPresenterBase_OnExecutingCommand(object sender, Infragistics.Windows.Controls.Events.ExecutingCommandEventArgs e)
        {
            // Every grid command, not only Paste, sets the busy state first.
            UIServices.SetBusyState();

            // Before a paste runs, rows are added so that the clipboard lines below the active
            // record have records to land in.
            if (e.Command == DataPresenterCommands.Paste)
            {
                // Grab existing data of dictionaries
                var oGrid = (XamDataGrid)sender;

                // Figure out how many records need to be on the clipboard
                var iRecordsToPaste = this.RecordsToPasteInClipboard();

                // Create a new row at the end for each record in the clipboard.
                var iRecordsEnded = oGrid.Records.Count - 1 - oGrid.ActiveRecord.Index;
                if (iRecordsEnded < iRecordsToPaste)
                {
                    // The cast assumes the grid is bound to an ObservableCollection of
                    // BindableDynamicDictionary. A grid bound to any other source throws
                    // InvalidCastException here.
                    for (int i = 1; i < iRecordsToPaste - iRecordsEnded; i++)
                        ((ObservableCollection<BindableDynamicDictionary>)oGrid.DataSource).Add(new BindableDynamicDictionary());
                }
            }
        }

        /// <summary>
        /// Find out how many lines of data are in the clipboard
        /// </summary>
        /// <returns></returns>
        private int RecordsToPasteInClipboard()
        {
            // split the incoming text on lines
            var text = Clipboard.GetData(DataFormats.Text) as string;
            // Returns 0 when the clipboard has no text, so no rows are added.
            if (text == null) return 0;
            // Counts newline characters, not lines. "a\r\nb\r\n" gives 2, and "a\nb" with no
            // trailing newline gives 1.
            var count = text.ToCharArray().Count(c => c == '\n');
            return count;
        }

        /// <summary>
        /// On a cell not in edit mode, a printable key starts edit mode and is not marked handled,
        /// so the same keystroke continues on to the grid. On a cell already in edit mode, Return,
        /// Up and Down commit the record.
        /// </summary>
        [Obsolete("This event handler should be replaced by the EditModeOnTypeBehavior behavior")]
        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // DON'T start editing if Control, Alt, or Window are pressed...
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) || (Keyboard.Modifiers.HasFlag(ModifierKeys.Alt)) || (Keyboard.Modifiers.HasFlag(ModifierKeys.Windows)))
                return;

            // Mimic the datagridview on typing feature of Xceed.
            var dGrid = sender as XamDataGrid;
            // With no active cell, the key passes to the grid untouched.
            if ((dGrid.ActiveCell != null))
            {
                if (dGrid.ActiveCell.IsInEditMode == false)
                {
                    // Every branch of this switch returns, so the second switch below is reached
                    // only when the cell is already being edited.
                    switch (e.Key)
                    {
                        // Navigation, function, modifier, media, IME and most OEM keys leave the
                        // cell out of edit mode and pass through unchanged.
                        case Key.None:
                        case Key.Cancel:
                        case Key.Back:
                        case Key.Tab:
                        case Key.LineFeed:
                        case Key.Clear:
                        case Key.Return:
                        case Key.Pause:
                        case Key.Capital:
                        case Key.KanaMode:
                        case Key.JunjaMode:
                        case Key.FinalMode:
                        case Key.HanjaMode:
                        case Key.Escape:
                        case Key.ImeConvert:
                        case Key.ImeNonConvert:
                        case Key.ImeAccept:
                        case Key.ImeModeChange:
                        case Key.Prior:
                        case Key.Next:
                        case Key.End:
                        case Key.Home:
                        case Key.Left:
                        case Key.Up:
                        case Key.Right:
                        case Key.Down:
                        case Key.Select:
                        case Key.Print:
                        case Key.Execute:
                        case Key.Snapshot:
                        case Key.Insert:
                        case Key.Delete:
                        case Key.Help:
                        case Key.LWin:
                        case Key.RWin:
                        case Key.Apps:
                        case Key.Sleep:
                        case Key.Multiply:
                        case Key.Add:
                        case Key.Separator:
                        case Key.Divide:
                        case Key.F1:
                        case Key.F2:
                        case Key.F3:
                        case Key.F4:
                        case Key.F5:
                        case Key.F6:
                        case Key.F7:
                        case Key.F8:
                        case Key.F9:
                        case Key.F10:
                        case Key.F11:
                        case Key.F12:
                        case Key.F13:
                        case Key.F14:
                        case Key.F15:
                        case Key.F16:
                        case Key.F17:
                        case Key.F18:
                        case Key.F19:
                        case Key.F20:
                        case Key.F21:
                        case Key.F22:
                        case Key.F23:
                        case Key.F24:
                        case Key.NumLock:
                        case Key.Scroll:
                        case Key.LeftShift:
                        case Key.RightShift:
                        case Key.LeftCtrl:
                        case Key.RightCtrl:
                        case Key.LeftAlt:
                        case Key.RightAlt:
                        case Key.BrowserBack:
                        case Key.BrowserForward:
                        case Key.BrowserRefresh:
                        case Key.BrowserStop:
                        case Key.BrowserSearch:
                        case Key.BrowserFavorites:
                        case Key.BrowserHome:
                        case Key.VolumeMute:
                        case Key.VolumeDown:
                        case Key.VolumeUp:
                        case Key.MediaNextTrack:
                        case Key.MediaPreviousTrack:
                        case Key.MediaStop:
                        case Key.MediaPlayPause:
                        case Key.LaunchMail:
                        case Key.SelectMedia:
                        case Key.LaunchApplication1:
                        case Key.LaunchApplication2:
                        case Key.Oem1:
                        case Key.OemPlus:
                        case Key.OemComma:
                        case Key.Oem2:
                        case Key.Oem3:
                        case Key.AbntC1:
                        case Key.AbntC2:
                        case Key.Oem4:
                        case Key.Oem5:
                        case Key.Oem6:
                        case Key.Oem7:
                        case Key.Oem8:
                        case Key.Oem102:
                        case Key.ImeProcessed:
                        case Key.System:
                        case Key.OemAttn:
                        case Key.OemFinish:
                        case Key.OemCopy:
                        case Key.OemAuto:
                        case Key.OemEnlw:
                        case Key.OemBackTab:
                        case Key.Attn:
                        case Key.CrSel:
                        case Key.ExSel:
                        case Key.EraseEof:
                        case Key.Play:
                        case Key.Zoom:
                        case Key.NoName:
                        case Key.Pa1:
                        case Key.OemClear:
                        case Key.DeadCharProcessed:
                            return;
                        // Space, letters, digits, keypad digits, keypad minus and decimal, and the
                        // main minus and period keys are the only keys that put the cell into edit
                        // mode.
                        case Key.Space:
                        case Key.D0: // The zero
                        case Key.D1: // The 1
                        case Key.D2: // The 2
                        case Key.D3: // The 3
                        case Key.D4: // The 4
                        case Key.D5: // The 5
                        case Key.D6: // The 6
                        case Key.D7: // The 7
                        case Key.D8: // The 8
                        case Key.D9: // The 9
                        case Key.A: // The A key
                        case Key.B: // The B key
                        case Key.C: // The C key
                        case Key.D: // The D key
                        case Key.E: // The E key
                        case Key.F: // The F key
                        case Key.G: // The G key
                        case Key.H: // The H key
                        case Key.I: // The I key
                        case Key.J: // The J key
                        case Key.K: // The K key
                        case Key.L: // The L key
                        case Key.M: // The M key
                        case Key.N: // The N key
                        case Key.O: // The O key
                        case Key.P: // The P key
                        case Key.Q: // The Q key
                        case Key.R: // The R key
                        case Key.S: // The S key
                        case Key.T: // The T key
                        case Key.U: // The U key
                        case Key.V: // The V key
                        case Key.W: // The W key
                        case Key.X: // The X key
                        case Key.Y: // The Y key
                        case Key.Z: // The Z key
                        case Key.NumPad0: // The 0 key on the numeric keypad
                        case Key.NumPad1: // The 1 key on the numeric keypad
                        case Key.NumPad2: // The 2 key on the numeric keypad
                        case Key.NumPad3: // The 3 key on the numeric keypad
                        case Key.NumPad4: // The 4 key on the numeric keypad
                        case Key.NumPad5: // The 5 key on the numeric keypad
                        case Key.NumPad6: // The 6 key on the numeric keypad
                        case Key.NumPad7: // The 7 key on the numeric keypad
                        case Key.NumPad8: // The 8 key on the numeric keypad
                        case Key.NumPad9: // The 9 key on the numeric keypad
                        case Key.Subtract: // The subtract key (-)
                        case Key.Decimal: // The decimal key (.)
                        case Key.OemMinus:
                        case Key.OemPeriod:
                            {
                                dGrid.ExecuteCommand(DataPresenterCommands.StartEditMode);
                                return;
                            }
                        // Any key not listed in either group is also ignored.
                        default:
                            return;
                    }
                }
                // Also, go ahead and exit edit mode if the user hits Return key, or up, or down arrows...
                switch (e.Key)
                {
                    case Key.Return:
                    case Key.Up:
                    case Key.Down:
                        dGrid.ExecuteCommand(DataPresenterCommands.EndEditModeAndCommitRecord);
                        break;
                    default:
                        break;
                }
            }
        }

        private void RibbonClick_OnHandler(object sender, RoutedEventArgs e)
        {
            // Commits any edit pending in the popup's grid before the ribbon command proceeds.
            // While oCurrentPopup is null, this does nothing.
            if (oCurrentPopup != null)
            {
                var dGrid = (XamDataGrid)((Grid)oCurrentPopup.Parent).Children[0];
                dGrid.ExecuteCommand(DataPresenterCommands.EndEditModeAndCommitRecord);
            }
        }

        void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // A fixed address is opened, not e.Uri, so every hyperlink wired to this handler
                // goes to the same page. Any failure to start the browser shows a message box with
                // the address instead.
                Process.Start("http://www.brightfield-research.example");
                e.Handled = true;
            }
            catch
            {
                MessageBox.Show("The web browser could not be automatically launched.  Please use your web browser to visit http://www.brightfield-research.example.",
                    "Launch Web Browser", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void MRUButton_Click(object sender, RoutedEventArgs e)
        {
            // Moves keyboard focus back to the window after a recent-file button click.
            Focus();
        }

        private void WeightCheckBox_OnClick(object sender, RoutedEventArgs e)
        {
            // Reopens the weight menu after its check box is clicked, so the user can toggle
            // several boxes without reopening it.
            WeightMenuTool.IsOpen = true;
        }

        private void SegmentsCheckBox_OnClick(object sender, RoutedEventArgs e)
        {
            SegmentsMenuTool.IsOpen = true;
        }

        private void SegmentsParentCheckBox_OnClick(object sender, RoutedEventArgs e)
        {
            // Keeps the segments menu open, as for the other check boxes.
            SegmentsMenuTool.IsOpen = true;

            CheckBox cb = (CheckBox)sender;
            // A three-state click that lands on indeterminate (null) is forced to false, so a user
            // click never leaves the parent box indeterminate.
            if (!cb.IsChecked.HasValue)
            {
                cb.IsChecked = false;
            }
        }

        private void BugReport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The version comes from the running executable's assembly name, for example
                // "a.b.c.d".
                string sVersion = Assembly.LoadFile(System.Windows.Forms.Application.ExecutablePath).GetName(false).Version.ToString();
                string sMessage = "Simulator v" + sVersion;
                // Slashes and spaces are percent-encoded for the mailto subject, so "Simulator
                // va.b.c.d" becomes "Simulator%20va.b.c.d" before "%20Bug%20Report" is appended.
                sMessage = sMessage.Replace("/", "%2F");
                sMessage = sMessage.Replace(" ", "%20");
                
                Process.Start("mailto:simbugs@brightfield-research.example?subject=" + sMessage + "%20Bug%20Report");
            }
            catch
            {
                // Any failure, from reading the version or from starting the mail client, ends
                // here with a message giving the address to write to.
                MessageBox.Show("An email could not be generated.  There may not be an installed email client.  Please email your bugs to simbugs@brightfield-research.example.",
                                "Bug Report", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void DocumentContentHost_OnActiveDocumentChanged(object sender, RoutedPropertyChangedEventArgs<ContentPane> e)
        {
            // prevent overenthusiastic reactions to DELETE-ing a scenario
            if (m_bDontShowUniqueScenarioMessage)
            {
                // While a validation message is showing, a pane change is undone by reactivating
                // the previous pane, so the scenario being renamed stays in front.
                e.OldValue.Activate();
                return;
            }

            // update selected scenario
            // taken from here: http://devcenter.infragistics.com/Help/Doc/WPF/2013.1/CLR4.0/html/Dock_Manager,_Adding_and_Removing_Panes_(Attached_Event_Pattern)_(WPF).htm
            // [BINDING CONVERTER WOULD HAVE BEEN A MUCH CLEANER SOLUTION!]
            ProjectViewModel oP = (ProjectViewModel)TheRibbonWindow.DataContext;
            // When NewValue is null, for example after the last pane is removed, SelectedScenario
            // keeps its previous value.
            if (e.NewValue != null)
                oP.SelectedScenario = (ScenarioViewModel)e.NewValue.DataContext;
        }

        /// <summary>
        /// Puts tab in edit mode on double-click
        /// </summary>
        private void DoubleClickTabHeaderHandler(object sender, MouseButtonEventArgs e)
        {
            // Renaming is allowed when there is no permissions manager, and otherwise only at full
            // RenameScenario permission.
            bool bCanBeTrue = true;
            var oViewModel = base.DataContext as ProjectViewModel;
            ISimulatorPermissions oPWM = oViewModel.PermissionsManager;
            if (oPWM != null)
            {
                bCanBeTrue = (oPWM[SimulatorPermission.RenameScenario] == PermissionLevel.Full);
            }
            if (bCanBeTrue)
            {
                // The header Label's DataContext is the ContentPane, and the pane's DataContext is
                // the scenario. The first child of the Label's parent Grid is the TextBox used for
                // editing.
                var oVM = (ScenarioViewModel)((ContentPane)((Label)sender).DataContext).DataContext;
                oVM.IsEditingLabel = true;
                Keyboard.Focus((TextBox)((Grid)((Label)sender).Parent).Children[0]);
            }
            // The double-click is marked handled even when renaming is not permitted.
            e.Handled = true;
        }

        /// <summary>
        /// Submit value of tab label on pressing enter
        /// </summary>
        private void EnterKeyInEditModeHandler(object sender, KeyEventArgs e)
        {
            // Only Return submits the edit. Other keys go to the TextBox as usual.
            if (e.Key == Key.Return)
            {
                var oTB = (TextBox)sender;
                var oVM = (ScenarioViewModel)((ContentPane)oTB.DataContext).DataContext;
                // The uniqueness check runs over the labels already held by all scenarios, not
                // over oTB.Text itself. Two scenarios labelled "Base" fail it whichever of them is
                // being edited.
                var lProjectScenarios = ((ProjectViewModel) this.DataContext).Scenarios.Select(v => v.Label).ToList();
                if (string.IsNullOrEmpty(oTB.Text))
                {
                    // The flag is raised only while the modal box is shown, so the focus change it
                    // causes does not rerun validation in NormalContent_OnLostFocus. Focus then
                    // goes back to the TextBox so the user can correct the label.
                    m_bDontShowUniqueScenarioMessage = true;
                    MessageBox.Show(this, "Scenario labels cannot be blank.", SimulatorApp.MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                    m_bDontShowUniqueScenarioMessage = false;
                    oTB.Focus();
                }
                else if (lProjectScenarios.Count != lProjectScenarios.Distinct().Count())
                {
                    m_bDontShowUniqueScenarioMessage = true;
                    MessageBox.Show(this, "Scenario labels must be unique.", SimulatorApp.MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                    m_bDontShowUniqueScenarioMessage = false;
                    oTB.Focus();
                }
                else
                {
                    // Only a label that is non-empty and unique across the scenarios ends edit
                    // mode.
                    oVM.IsEditingLabel = false;
                }
            }
        }

        /// <summary>
        /// Submit value of tab label on switching focus
        /// </summary>
        private void NormalContent_OnLostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // prevent overenthusiastic reactions to DELETE-ing a scenario
            if (m_bDontShowUniqueScenarioMessage)
            {
                return;
            }

            // Runs the same blank and duplicate checks as EnterKeyInEditModeHandler, so leaving
            // the TextBox commits or rejects the label just like pressing Return.
            var oTB = (TextBox)sender;
            var oVM = (ScenarioViewModel)((ContentPane)oTB.DataContext).DataContext;
            var lProjectScenarios = ((ProjectViewModel) this.DataContext).Scenarios.Select(v => v.Label).ToList();
            if (string.IsNullOrEmpty(oTB.Text))
            {
                m_bDontShowUniqueScenarioMessage = true;
                MessageBox.Show(this, "Scenario labels cannot be blank.", SimulatorApp.MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                m_bDontShowUniqueScenarioMessage = false;
                oTB.Focus();
            }
            else if (lProjectScenarios.Count != lProjectScenarios.Distinct().Count())
            {
                m_bDontShowUniqueScenarioMessage = true;
                MessageBox.Show(this, "Scenario labels must be unique.", SimulatorApp.MessageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                m_bDontShowUniqueScenarioMessage = false;
                oTB.Focus();
            }
            else
            {
                oVM.IsEditingLabel = false;
            }
        }

        private void SegmentsMenuTool_OnClick(object sender, RoutedEventArgs e)
        {
            var oMT = (MenuTool)sender;
            // A click on the menu tool closes it only if it is open. Reopening is left to the
            // tool's own behaviour.
            if (oMT.IsOpen)
            {
                oMT.IsOpen = false;
            }
        }

        private void WeightMenuTool_OnClick(object sender, RoutedEventArgs e)
        {
            var oMT = (MenuTool)sender;
            // Same close-on-click rule as for the segments menu.
            if (oMT.IsOpen)
            {
                oMT.IsOpen = false;
            }
        }

        /// <summary>
        /// Set focus and select all text when visibility changes
        /// </summary>
        private void NormalContent_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // prevent overenthusiastic reactions to DELETE-ing a scenario
            if (m_bDontShowUniqueScenarioMessage)
            {
                // Skipped while a validation message is showing, so visibility changes at that
                // time do not move focus.
                return;
            }
            var oTB = (TextBox)sender;
            // When the edit TextBox appears, it takes focus with all its text selected, so typing
            // replaces the whole label.
            if (oTB.IsVisible == true)
            {
                oTB.Focus();
                oTB.SelectAll();
            }
        }

        /// <summary>
        /// Prevent tab click from changing scenario when already in edit mode
        /// </summary>
        private void NormalContentBold_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The tab item's DataContext is its ContentPane, whose DataContext is the scenario.
            var oXTVM = (ScenarioViewModel)((ContentPane)((PaneTabItem)sender).DataContext).DataContext;
            if (oXTVM == null) return; // it happens on some weird startup cases
            var oProjectVM = (ProjectViewModel)this.DataContext;
            if (oProjectVM == null) return; // it happens on some weird startup cases

            // tab is currently being edited but has own tab been selected?
            if (oProjectVM.Scenarios.Any(v => v.IsEditingLabel) && !oXTVM.IsEditingLabel)
            {
                e.Handled = true;
            }
        }

        private void TheDemographicsGrid_OnClipboardOperationError(object sender, ClipboardOperationErrorEventArgs e)
        {
            // Only the paste-cells-not-found error is hidden. Every other clipboard error still
            // shows the grid's default message.
            if (e.Error == ClipboardError.PasteCellsNotFound)
                e.DisplayErrorMessage = false;
        }

        private void SignIn_Click(object sender, RoutedEventArgs e)
        {
            // Sign-in is handed to the licensing class with this window passed in. Errors it
            // reports reach the LicensingError handler set up in the constructor.
            BRASATEC.Application.Licensing.Licensing.SignIn(this);
        }

    }
}
