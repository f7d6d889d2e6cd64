/*
 * Lets the user pick which project scenarios to simulate. The constructor lists every scenario of
 * the project, marks a scenario valid only when its simulate command can run, and keeps earlier
 * choices for valid ones. The OK command is enabled only while some row is checked. The caller
 * reads PerformSimulation and SelectedScenarios after the window closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    internal class SelectScenariosViewModel : ViewModelBase
    {
        /// <summary>
        /// These are plain properties without change notification, so the view sees the values set
        /// at construction.
        /// </summary>
        public class SelectionItem
        {
            public string Label
            {
                get;
                set;
            }

            public bool Checked
            {
                get;
                set;
            }

            public bool Valid
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Starts true in the constructor and turns false only through the cancel command.
        /// </summary>
        public bool PerformSimulation
        {
            get;
            private set;
        }

        private ObservableCollection<SelectionItem> colSelectedScenarios = new ObservableCollection<SelectionItem>();

        /// <summary>
        /// Built anew on every read from the rows. If two rows share a label, the later row's state
        /// is kept.
        /// </summary>
        public Dictionary<string, bool> SelectedScenarios
        {
            get
            {
                Dictionary<string, bool> retval = new Dictionary<string, bool>();
                
                foreach (var scenario in colSelectedScenarios)
                {
                    retval[scenario.Label] = scenario.Checked;
                }

                return retval;
            }
        }
        
        public ObservableCollection<SelectionItem> SelectedScenariosCollection
        {
            get
            {
                return colSelectedScenarios;
            }

            set
            {
                colSelectedScenarios = value;
                RaisePropertyChanged("SelectedScenariosCollection");
            }
        }

        public string ErrorText
        {
            get;
            private set;
        }

        public BasicCommand CloseWindowOKCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Throws unless the command parameter is the window; PerformSimulation keeps its true
        /// value.
        /// </summary>
        void CloseWindowOK(object parameter)
        {
            UIServices.SetBusyState();

            System.Windows.Window oWindow = parameter as System.Windows.Window;

            if (!(parameter is System.Windows.Window))
            {
                throw new Exception("Unable to close window.");
            }

            oWindow.Close();
        }

        bool CanCloseWindowOK(object parameter)
        {
            return colSelectedScenarios.Any(x => x.Checked);
        }

        public BasicCommand CloseWindowCancelCommand
        {
            get;
            private set;
        }

        void CloseWindowCancel(object parameter)
        {
            PerformSimulation = false;

            System.Windows.Window oWindow = parameter as System.Windows.Window;

            if (!(parameter is System.Windows.Window))
            {
                throw new Exception("Unable to close window.");
            }

            oWindow.Close();
        }

        public SelectScenariosViewModel(ProjectViewModel projectvm, Dictionary<string, bool> scenarios)
        {
            PerformSimulation = true;

            CloseWindowOKCommand = new BasicCommand(CloseWindowOK, CanCloseWindowOK);
            CloseWindowCancelCommand = new BasicCommand(CloseWindowCancel);

            // With no project the list stays empty, so the OK command stays disabled and the
            // scenarios dictionary is not read.
            if (projectvm != null)
            {
                for (int i = 0; i < projectvm.Scenarios.Count; i++)
                {
                    ScenarioViewModel oScenario = projectvm.Scenarios[i];

                    SelectionItem item = new SelectionItem();
                    item.Label = oScenario.Label;

                    // A scenario whose simulate command cannot run is shown as invalid and
                    // unchecked, whatever the stored choice. A valid one uses its stored choice,
                    // or starts checked when its label is not stored. For example, stored {S1:
                    // false} leaves a valid S1 unchecked and a valid S2 checked.
                    if (oScenario.SimulateScenarioCommand.CanExecute(null))
                    {
                        item.Valid = true;

                        if (scenarios.ContainsKey(oScenario.Label))
                            item.Checked = scenarios[oScenario.Label];
                        else
                            item.Checked = true;
                    }
                    else
                    {
                        item.Valid = false;
                        item.Checked = false;
                    }

                    colSelectedScenarios.Add(item);
                }
            }
        }
    }
}
