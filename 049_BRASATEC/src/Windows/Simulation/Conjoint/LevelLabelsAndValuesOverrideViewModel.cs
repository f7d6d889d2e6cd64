/*
 * Holds the texts and per-attribute value rows for a dialog that asks whether to apply new level
 * labels and values. The two commands set ShouldApply and close the window given as the command
 * parameter, so the caller reads ShouldApply once the dialog closes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

using BRASATEC.Analysis.Simulation.Conjoint;
using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    internal class LevelLabelsAndValuesOverrideViewModel : ViewModelBase
    {
        public BasicCommand ApplyNewValuesCommand { get; private set; }
        public BasicCommand RejectNewValuesCommand { get; private set; }

        public LevelLabelsAndValuesOverrideViewModel()
        {
            ApplyNewValuesCommand = new BasicCommand(ApplyNewValues);
            RejectNewValuesCommand = new BasicCommand(RejectNewValues);
        }

        private void ApplyNewValues(object obj)
        {
            ShouldApply = true;
            ((Window)obj).Close();
        }
        
        private void RejectNewValues(object obj)
        {
            ShouldApply = false;
            ((Window)obj).Close();
        }

        public ObservableCollection<ValuesViewModel> ValuesInfo { get; set; }

        public string TitleText { get; set; }
        public string HeaderText { get; set; }
        public string PromptText { get; set; }
        public string ExtraNoteText { get; set; }
        public bool ShouldApply { get; set; }

        /// <summary>
        /// Holds one attribute's row: the current and proposed values, each keyed by text and
        /// paired with a brush. Its properties raise no change notifications, so they are expected
        /// to be filled before the view binds to them.
        /// </summary>
        internal class ValuesViewModel : ViewModelBase
        {
            public string AttributeLabel { get; set; }
            public Dictionary<string, Brush> CurrentValues { get; set; }

            public Dictionary<string, Brush> ProposedValues { get; set; }

            public IEnumerable<string> CurrentLabels { get; set; }

            public string CurrentValuesHeaderText { get; set; }
            public string ProposedValuesHeaderText { get; set; }

            public ValuesViewModel()
            {
            }
        }
    }
}
