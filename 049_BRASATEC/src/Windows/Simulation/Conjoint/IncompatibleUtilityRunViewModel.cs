/*
 * Describes why a new utility run does not match the current one, for a dialog that has only a
 * close command. The constructor reads both attribute infos once and stores their attribute
 * counts. It then builds one row per attribute of the current run, showing its level count beside
 * the new run's.
 */
using System.Collections.ObjectModel;
using System.Windows;
using BRASATEC.Data.Conjoint;
using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    internal class IncompatibleUtilityRunViewModel : ViewModelBase
    {
        public BasicCommand CloseCommand { get; private set; }

        public int CurrentNumAttributes { get; private set; }
        public int NewNumAttributes { get; private set; }
        /// <summary>
        /// For example, a current run with 3 attributes and a new run with 2 give "\tExpected: 3,
        /// Actual: 2.". Any count mismatch shows this text and collapses the level-count list.
        /// </summary>
        public string AttributesMismatchText { get { return string.Format("\tExpected: {0}, Actual: {1}.", CurrentNumAttributes, NewNumAttributes); } }
        public bool ShowIncorrectNumberAttributes { get { return CurrentNumAttributes != NewNumAttributes; } }
        public bool LevelCountsExpanded { get { return !ShowIncorrectNumberAttributes; } }

        public ObservableCollection<IncompatibleAttributesInfo> IncompatibleAttributesInfos { get; set; }

        public IncompatibleUtilityRunViewModel(IAttributeInfo curInfo, IAttributeInfo newInfo)
        {
            CloseCommand = new BasicCommand(Close);

            this.m_oCurrentAttInfo = curInfo;
            this.m_oNewAttInfo = newInfo;
            CurrentNumAttributes = m_oCurrentAttInfo.AttributeCount;
            NewNumAttributes = m_oNewAttInfo.AttributeCount;

            IncompatibleAttributesInfos = new ObservableCollection<IncompatibleAttributesInfo>();

            // Add all of the atts that we can from the current run.  It's possible that the newer one has more!
            for (int i = 0; i < m_oCurrentAttInfo.AttributeCount; i++)
            {
                // Attributes past the end of the new run show "N/A", so with 3 current and 2 new
                // the third row reads N/A. Attributes that only the new run has get no row.
                IncompatibleAttributesInfo inf = new IncompatibleAttributesInfo()
                {
                    AttName = m_oCurrentAttInfo.GetAttributeLabel(i),
                    CurrentNumLevels = m_oCurrentAttInfo.GetAttributeLevelCount(i),
                    NewNumLevels = i < NewNumAttributes ? m_oNewAttInfo.GetAttributeLevelCount(i).ToString() : "N/A"
                };
                IncompatibleAttributesInfos.Add(inf);
            }

            RaisePropertyChanged("CurrentNumAttributes");
            RaisePropertyChanged("NewNumAttributes");
            RaisePropertyChanged("IncompatibleAttributesInfos");
        }

        /// <summary>
        /// The command parameter must be the dialog window, because it is cast directly.
        /// </summary>
        private void Close(object obj)
        {
            ((Window)obj).Close();
        }

        private IAttributeInfo m_oCurrentAttInfo;
        private IAttributeInfo m_oNewAttInfo;

        public class IncompatibleAttributesInfo
        {
            public string AttName { get; set; }
            public int CurrentNumLevels { get; set; }
            public string NewNumLevels { get; set; }
        }
    }
}
