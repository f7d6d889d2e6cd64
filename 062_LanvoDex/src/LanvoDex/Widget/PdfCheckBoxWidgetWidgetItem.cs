/*
 * Keeps one check box widget's appearance state (AS) and its parent field's value (V) in step when
 * the widget is checked or unchecked. It then flags the parent as changed.
 */
using System.Collections.Generic;
using LanvoDex.Widget;
using LanvoDex.General;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents widget item of <see cref="LanvoDex.Widget.PdfCheckBoxWidgetFieldWidget"/>.
    /// </summary>
    public class PdfCheckBoxWidgetWidgetItem : PdfStateWidgetItem
    {
        #region Constructors

        internal PdfCheckBoxWidgetWidgetItem(PdfStyledFieldWidget parent, int itemIndex, PdfDictionary widgetItemDictionary)
            : base(parent, itemIndex, widgetItemDictionary)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the check state.
        /// </summary>
        /// <param name="isChecked">if set to <c>true</c> [is checked].</param>
        private void SetCheckState(bool isChecked)
        {
            // The widget's own on-state name. It becomes the field value when checking, and is
            // used to test whether the current field value belongs to this widget.
            string currentState = PdfStateFieldWidget.ReadStateName(this.Dictionary, this.CrossTable);
            bool isTurnedOn = isChecked;

            if (isTurnedOn)
            {
                ((PdfCheckBoxWidgetFieldWidget)this.Parent).SetItemChecked(this, currentState, isChecked);
                // V and AS both get the same state name, so the field value and this widget's
                // appearance agree.
                this.Parent.Dictionary.SetProperty("V", new PdfName(currentState));
                this.Dictionary.SetProperty("AS", new PdfName(currentState));
            }
            else
            {
                PdfName fieldValue = PdfDocumentWriter2.Dereference(this.Parent.Dictionary["V"]) as PdfName;

                // Clearing V only when it names this widget's state leaves a selection held by a
                // different state name untouched.
                if (fieldValue != null && currentState == fieldValue.Value)
                {
                    this.Parent.Dictionary.Remove("V");
                }

                this.Dictionary.SetProperty("AS", new PdfName("Off"));
            }

            // Set in both branches, so every call marks the parent as changed.
            this.Parent.Changed = true;
        }

        #endregion
    }
}
