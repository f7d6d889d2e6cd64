/*
 * Handles the row commands of the conjoint scenario editor: deleting selected option rows, moving
 * a selected row up or down, exporting the results workbook to Excel, discarding results, and
 * building the report workbook. Deleting a row drops the same position from the per-option arrays
 * in the external effects settings, so they stay aligned with Options. Each row edit sets IsDirty
 * and calls SimulationPreCheck. GenerateReport fills ResultsWorkbook, SaveExcelReport writes it to
 * disk, and CloseResults clears it along with the simulation result and graph tabs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Analysis.Simulation.Conjoint.Sensitivity;
using BRASATEC.Application;
using BRASATEC.Data.Conjoint;
using BRASATEC.Windows.Application;
using BRASATEC.Windows.Simulation.Conjoint;
using BRASATEC.Analysis.Simulation.Conjoint.Sensitivity.Analysis;
using BRASATEC.Analysis;
using Infragistics.Documents.Excel;
using BRASATEC.Windows.Conjoint;
using BRASATEC.Windows.Simulation.Conjoint.Sensitivity.Report;
using BRASATEC.Analysis.Simulation.Conjoint.Analysis;
using System.Linq;
using Microsoft.Win32;
using LegacyReports = BRASATEC.Windows.Conjoint.Reports;
using Infragistics.Windows.DataPresenter.Events;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    partial class ScenarioViewModel : ViewModelBase
    {
        /// <summary>
        /// Enabled when at least one option row is selected, so it is false on an empty Options.
        /// </summary>
        bool CanDeleteRow(object parameter)
        {
            return Options.Any(v => v.Selected);
        }

        void DeleteRow(object parameter)
        {
            Window w = null;

            // When called from the grid's records-deleting event, the owner window comes as the
            // command parameter, and the grid's own prompt is switched off so only the dialog
            // below is shown.
            if (parameter is EventToCommandArgs)
            {
                EventToCommandArgs e = parameter as EventToCommandArgs;
                w = e.CommandParameter as Window;
                (e.Arguments as RecordsDeletingEventArgs).DisplayPromptMessage = false;
            }
            else
            {
                // Otherwise walk up the visual tree from the parameter until a Window is found; if
                // none is found, w stays null and the message box has no owner.
                DependencyObject child = parameter as DependencyObject;
                while (!(child is Window) && child != null) child = System.Windows.Media.VisualTreeHelper.GetParent(child);
                w = child as Window;
            }

            // Indices are handled from highest to lowest so a removal never shifts the rows still
            // to be removed; for example, selected rows 1 and 3 are deleted in the order 3, then
            // 1.
            var indices = Options.IndicesOf(o => o.Selected).OrderByDescending(x => x);
            string message = "Are you sure you want to remove this row?";
            if (indices.Count() > 1)
            {
                message = "Are you sure you want to remove these rows?";
            }
            if (MessageBox.Show(w, message, SimulatorApp.MessageBoxTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No)
            {
                // Cancelling the event stops the grid from removing the records after the user
                // answered No.
                if (parameter is EventToCommandArgs)
                {
                    (((EventToCommandArgs)parameter).Arguments as RecordsDeletingEventArgs).Cancel = true;
                }
                return;
            }

            foreach (int idx in indices)
            {
                DeleteOption(idx);
                // In the event path the grid removes the records itself, so Options is only
                // trimmed here when the command is invoked directly.
                if (!(parameter is EventToCommandArgs))
                {
                    Options.RemoveAt(idx);
                }
                IsDirty = true;
                SimulationPreCheck();
            }
        }
        /// <summary>
        /// Removes position idx from each per-option array in the external effects settings so the
        /// arrays keep matching Options; -1 means no row was found and does nothing.
        /// </summary>
        private void DeleteOption(int idx)
        {
            if (idx == -1) return;

            // The three adjustment arrays are guarded only by MultiplierAdjustments and are
            // trimmed without a length check, so idx must be within each of them.
            if (Settings.ExternalEffectsSettings.MultiplierAdjustments != null)
            {
                List<double> list = Settings.ExternalEffectsSettings.MultiplierAdjustments.ToList();
                list.RemoveAt(idx);
                Settings.ExternalEffectsSettings.MultiplierAdjustments = list.ToArray();

                list = Settings.ExternalEffectsSettings.UtilityAdjustments.ToList();
                list.RemoveAt(idx);
                Settings.ExternalEffectsSettings.UtilityAdjustments = list.ToArray();

                list = Settings.ExternalEffectsSettings.TargetShares.ToList();
                list.RemoveAt(idx);
                Settings.ExternalEffectsSettings.TargetShares = list.ToArray();
            }

            if (Settings.ExternalEffectsSettings.RespondentProductAwareness != null)
            {
                // A new dictionary is built instead of editing the one being enumerated; each
                // respondent's awareness row loses entry idx if it is long enough, and shorter
                // rows are copied unchanged.
                SerializableDictionary<string, bool[]> dict = new SerializableDictionary<string, bool[]>();
                foreach (var row in Settings.ExternalEffectsSettings.RespondentProductAwareness)
                {
                    List<bool> list = row.Value.ToList();
                    if (idx < list.Count()) list.RemoveAt(idx);
                    dict.Add(row.Key, list.ToArray());
                }
                Settings.ExternalEffectsSettings.RespondentProductAwareness = dict;
            }

            // Marginal availability and each store's availability row lose entry idx only where
            // that entry exists.
            if (Settings.ExternalEffectsSettings.MultiStoreSettings.MarginalProductAvailability != null)
            {
                List<float> marginalAvailability = Settings.ExternalEffectsSettings.MultiStoreSettings.MarginalProductAvailability.ToList();
                if (idx < marginalAvailability.Count()) marginalAvailability.RemoveAt(idx);
                Settings.ExternalEffectsSettings.MultiStoreSettings.MarginalProductAvailability = marginalAvailability.ToArray();

                for (int i = 0; i < Settings.ExternalEffectsSettings.MultiStoreSettings.StoreAvailability.Length; i++)
                {
                    List<bool> list = Settings.ExternalEffectsSettings.MultiStoreSettings.StoreAvailability[i].ToList();
                    if (idx < list.Count()) list.RemoveAt(idx);
                    Settings.ExternalEffectsSettings.MultiStoreSettings.StoreAvailability[i] = list.ToArray();
                }
            }
        }

        public BasicCommand MoveRowUpCommand { get; private set; }

        /// <summary>
        /// Disabled when nothing is selected (-1) or when the first row is selected.
        /// </summary>
        bool CanMoveRowUp(object parameter)
        {
            return Options.IndexOf(v => v.Selected) > 0;
        }

        void MoveRowUp(object parameter)
        {
            // Only the first selected row moves; it swaps places with the row above. A clone of
            // the moved row is placed at the new position and marked selected, and the neighbour
            // is deselected, so the selection follows the moved row.
            int idx = Options.IndexOf(v => v.Selected);
            if (idx != -1)
            {
                BindableDynamicDictionary firstItem = Options[idx];
                BindableDynamicDictionary secondItem = Options[idx - 1];
                BindableDynamicDictionary firstItemClone = firstItem.Clone();
                Options[idx] = secondItem;
                Options[idx].Selected = false;
                Options[idx - 1] = firstItemClone;
                Options[idx - 1].Selected = true;
                IsDirty = true;
                SimulationPreCheck();
                RaisePropertyChanged("Options");
            }
        }

        public BasicCommand MoveRowDownCommand { get; private set; }

        bool CanMoveRowDown(object parameter)
        {
            // With no selection IndexOf gives -1, which still enables the command on a non-empty
            // list, but MoveRowDown then does nothing; on an empty list -1 equals Count - 1, so
            // the command is disabled.
            return Options.IndexOf(v => v.Selected) != Options.Count - 1;
        }

        void MoveRowDown(object parameter)
        {
            // Mirror of MoveRowUp: the first selected row swaps with the row below it and keeps
            // the selection.
            int idx = Options.IndexOf(v => v.Selected);
            if (idx != -1)
            {
                BindableDynamicDictionary firstItem = Options[idx];
                BindableDynamicDictionary secondItem = Options[idx + 1];
                BindableDynamicDictionary firstItemClone = firstItem.Clone();
                Options[idx] = secondItem;
                Options[idx].Selected = false;
                Options[idx + 1] = firstItemClone;
                Options[idx + 1].Selected = true;
                IsDirty = true;
                SimulationPreCheck();
                RaisePropertyChanged("Options");
            }
            
        }

        public BasicCommand SaveExcelReportCommand { get; private set; }

        void SaveExcelReport(object parameter)
        {
            try
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Title = "Export To Excel";
                sfd.DefaultExt = ".xlsx";
                sfd.Filter = "Excel 2007 Workbook (*.xlsx)|*.xlsx|Excel 97-2003 Workbook (*.xls)|*.xls";
                sfd.FileName = "Simulation Report.xlsx";

                if (sfd.ShowDialog() == true)
                {
                    string filename = sfd.FileName;

                    // The format follows the chosen name: a name ending in "xls" is saved as
                    // 97-2003, and anything else, ".xlsx" included, as 2007.
                    if (filename.EndsWith("xls")) ResultsWorkbook.SetCurrentFormat(WorkbookFormat.Excel97To2003);
                    else ResultsWorkbook.SetCurrentFormat(WorkbookFormat.Excel2007);

                    ResultsWorkbook.Save(filename);

                    if (MessageBox.Show("The file saved successfully.  Would you like to open it?", "Export successful", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        // Opens the saved file with the shell's default program for its extension.
                        System.Diagnostics.Process.Start(filename);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure from the dialog, the save or the opening step is reported to the
                // user here rather than passed on.
                MessageBox.Show("An error occurred during the export: " + ex.Message, "Export failed", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        public BasicCommand CloseResultsCommand { get; private set; }

        void CloseResults(object parameter)
        {
            // Answering No keeps the results; otherwise the result, workbook and graph tabs are
            // cleared, and HasResults is raised so bound views refresh.
            if (MessageBox.Show("Are you sure you want to remove the results?  You will have to run the simulation again to view the results.", "Remove Results", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;
            SimulationResult = null;
            ResultsWorkbook = null;
            ResultGraphTabs = null;
            RaisePropertyChanged("HasResults");
        }

        void GenerateReport(ConjointScenario scenario, IEnumerable<string> optionlabels, IAttributeInfo attinfo, IUtilityDataProvider utilityprovider)
        {
            // Builds an Excel 2007 report grid in the current culture and precision, then writes a
            // sensitivity report or a simulation report depending on the result type.
            // SimulationResult must be non-null here.
            UIServices.SetBusyState();
            var grid = InfragisticsReportGridData.CreateNew(SimulatorApp.AppSettings.CurrentCulture, WorkbookFormat.Excel2007);
            grid.Precision = Precision;
            grid.BeginWriting(false, "");
            try
            {
                if (SimulationResult.ResultType == "Sensitivity")
                {
                    GenerateSensitivityReport(grid, scenario, optionlabels, attinfo, utilityprovider, SimulationResult);
                }
                else
                {
                    GenerateSimulationReport(grid, scenario, optionlabels, attinfo, utilityprovider, SimulationResult);
                }
            }
            finally
            {
                // The grid always finishes writing, even if report generation throws.
                grid.FinishedWriting();
            }
            // Reached only when generation succeeds; if it throws, the previous ResultsWorkbook is
            // left in place.
            ResultsWorkbook = grid.Workbook;
        }
    }
}
