/*
 * Lets the user name each attribute before continuing. The constructor copies every attribute's
 * current label and level labels into an editable list, and the command's CanContinue check
 * validates that list and drives the error display. Continue then writes the labels back and
 * closes the window. The list order must match the attribute indices, because both methods pair
 * entry i with attribute i.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.ComponentModel;
using System.Linq;
using BRASATEC.Windows.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    internal class AttributeLabelViewModel : ViewModelBase
    {
        /// <summary>
        /// Each instance is one editable row. Label is what the user types, and Levels is a
        /// read-only preview of the attribute's level labels joined with semicolons.
        /// </summary>
        public class AttInfo
        {
            public AttInfo(string levels)
            {
                Levels = levels;
            }

            public string Label { get; set; }
            public string Levels { get; private set; }
        }

        private BRASATEC.Data.Conjoint.IAttributeInfo AttributeInfo;

        public BRASATEC.Windows.Application.BasicCommand ContinueCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// a collection of AttInfo
        /// </summary>
        public System.ComponentModel.ICollectionView AttLabels
        {
            get;
            set;
        }

        private bool bShowError = false;
        public bool ShowErrorMessage
        {
            get { return bShowError; }
            private set
            {
                if (bShowError != value)
                {
                    bShowError = value;
                    RaisePropertyChanged("ShowErrorMessage");
                    // ErrorMessage raises no event of its own, so its new text reaches the view
                    // only through this second notification. For that reason, callers assign
                    // ErrorMessage before changing this flag.
                    RaisePropertyChanged("ErrorMessage");
                }
            }
        }

        public string ErrorMessage { get; private set; }

        public AttributeLabelViewModel(BRASATEC.Data.Conjoint.IAttributeInfo attinfo)
        {
            ErrorMessage = string.Empty;
            AttributeInfo = attinfo;

            this.ContinueCommand = new BRASATEC.Windows.Application.BasicCommand(Continue, CanContinue);

            List<AttInfo> labels = new List<AttInfo>();
            for (int i = 0; i < AttributeInfo.AttributeCount; ++i)
            {
                labels.Add(new AttInfo( string.Join(";", attinfo.GetAttributeLevelLabels(i)) ) { Label = attinfo.GetAttributeLabel(i) });
             
            }

            AttLabels = System.Windows.Data.CollectionViewSource.GetDefaultView(labels);
        }

        /// <summary>
        /// This runs whenever the command re-queries its state, so it also updates the error
        /// display as a side effect. Labels are compared pairwise without regard to case, which
        /// makes "Price" and "price" duplicates. The first blank or duplicate label found sets the
        /// message and stops the check.
        /// </summary>
        private bool CanContinue(object parameter)
        {
            var labels = AttLabels.SourceCollection.Cast<AttInfo>().ToArray();

            for (int i = 0; i < AttributeInfo.AttributeCount; ++i)
            {
                if (string.IsNullOrEmpty(labels[i].Label))
                {
                    ErrorMessage = "Attribute labels may not be blank.";
                    ShowErrorMessage = true;
                    return false;
                }

                for (int j = i + 1; j < AttributeInfo.AttributeCount; ++j)
                {
                    if (string.Compare(labels[i].Label, labels[j].Label, true) == 0)
                    {

                        ErrorMessage = "Attribute labels must be unique.";
                        ShowErrorMessage = true;
                        return false;
                    }
                }
            }

            ErrorMessage = string.Empty;
            ShowErrorMessage = false;

            return true;
        }

        /// <summary>
        /// Labels are written back by position. The parameter is expected to be the hosting Window,
        /// which is then closed.
        /// </summary>
        private void Continue(object parameter)
        {
            var labels = AttLabels.SourceCollection.Cast<AttInfo>().ToArray();
            
            for (int i = 0; i < AttributeInfo.AttributeCount; ++i)
            {
                AttributeInfo.SetAttributeLabel(i, labels[i].Label);

            }

            if (parameter != null)
            {
                (parameter as Window).Close();
            }
        }
    }
}
