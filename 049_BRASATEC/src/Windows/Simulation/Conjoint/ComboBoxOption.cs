/*
 * View model for a named combo box option that starts disabled and raises a notification on every
 * IsEnabled assignment.
 */
using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    class ComboBoxOption : ViewModelBase
    {
        private bool isenabled = false;

        public string Name { get; set; }
        public bool IsEnabled
        {
            get { return isenabled; }
            set
            {
                isenabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }
    }
}
