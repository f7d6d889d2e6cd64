/*
 * View model for one named check box option that tracks whether its checked state has changed.
 * Setting IsChecked to a different value marks the option dirty, which raises IsDirtyChanged, so
 * listeners hear about each real toggle. The optional Index defaults to -1.
 */
using System;
using System.Linq;
using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    public class CheckBoxOption : ViewModelBase
    {
        private bool ischecked;
        private bool isenabled = true;
        private bool isdirty;

        public string Name { get; private set; }
        public bool IsChecked
        {
            get { return this.ischecked; }
            set
            {
                // Only an actual change sets IsDirty, but the IsChecked notification is raised on
                // every set, even when the value is equal.
                if (value != ischecked)
                {
                    ischecked = value;
                    
                    this.IsDirty = true;
                }
                RaisePropertyChanged("IsChecked");
            }
        }
        public bool IsEnabled
        {
            get { return this.isenabled; }
            set
            {
                if (value != this.isenabled)
                {
                    this.isenabled = value;
                }
                RaisePropertyChanged("IsEnabled");
            }
        }

        private EventHandler isdirtychanged;
        public event EventHandler IsDirtyChanged
        {
            add
            {
                // A handler already in the invocation list is not added a second time, so repeated
                // subscriptions fire once.
                if (this.isdirtychanged == null || !this.isdirtychanged.GetInvocationList().Contains(value))
                {
                    this.isdirtychanged += value;
                }
            }
            remove
            {
                this.isdirtychanged -= value;
            }
        }
        public bool IsDirty
        {
            get { return this.isdirty; }
            private set
            {
                this.isdirty = value;
                RaisePropertyChanged("IsDirty");
                if (this.isdirtychanged != null)
                {
                    this.isdirtychanged(this, EventArgs.Empty);
                }
            }
        }

        public int Index { get; private set; }

        public CheckBoxOption(string name, bool ischecked, int index = -1)
        {
            this.Name = name;
            // Goes through the property setter, so an option created checked starts with IsDirty
            // true, while one created unchecked starts clean.
            this.IsChecked = ischecked;
            this.Index = index;
        }
    }
}
