/*
 * Represents one prohibitions-grid row: a bindable dynamic dictionary of attribute values plus
 * three change-notifying properties, where a non-null GroupColor marks the row as part of a
 * between-concept group.
 */
using BRASATEC.Windows.Application;
using System.Windows.Media;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    internal class ProhibitionRowItem : BindableDynamicDictionary
    {
        private Brush groupcolor;
        private bool isfirst;
        private bool islast;

        public Brush GroupColor
        {
            get
            {
                return groupcolor;
            }
            set
            {
                this.groupcolor = value;
                RaisePropertyChanged("GroupColor");
            }
        }

        /// <summary>
        /// In a three-row group the view model sets IsFirst on the top two rows and IsLast on the
        /// bottom two, so the middle row carries both.
        /// </summary>
        public bool IsFirst
        {
            get
            {
                return isfirst;
            }
            set
            {
                this.isfirst = value;
                RaisePropertyChanged("IsFirst");
            }
        }

        public bool IsLast
        {
            get
            {
                return islast;
            }
            set
            {
                this.islast = value;
                RaisePropertyChanged("IsLast");
            }
        }
    }
}
