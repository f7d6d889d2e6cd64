/*
 * Models one widget of a check box field. Its private setter toggles the widget's appearance
 * state: it writes the widget's on-state name or Off into the widget's AS entry and keeps the
 * parent field's AS entry in step.
 */
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents the PdfCheckBoxWidgetWidgetItem class.
    /// </summary>
    public class PdfCheckBoxWidgetWidgetItem : PdfStateWidgetItem
    {
        internal PdfCheckBoxWidgetWidgetItem(PdfStyledFieldWidget parent, int index, PdfDictionary itemDictionary)
            : base(parent, index, itemDictionary)
        { }

        private void setSelected(bool value)
        {
            PdfName name = null;
            bool newValue = value;
            // The widget's on-state name, read through GetInheritedValue. When checking, the same
            // name goes into both the parent's and the widget's AS entries.
            string currentAppState = PdfStateFieldWidget.GetInheritedValue(Dictionary, CrossTable);

            if (newValue)
            {
                (Parent as PdfCheckBoxWidgetFieldWidget).UpdateItemStates(this, currentAppState, newValue);
                Parent.Dictionary.SetName(PdfDictionary.DictionaryProperties.AS, currentAppState);
                Dictionary.SetOrRemove(PdfDictionary.DictionaryProperties.AS, new PdfName(currentAppState));
            }
            else
            {
                name = PdfCrossTable.UnwrapReference(Parent.Dictionary.TryGetValue(PdfDictionary.DictionaryProperties.AS)) as PdfName;
                // The parent's AS is cleared only when it names this widget's state, so a parent
                // pointing at another widget keeps its value.
                if (name != null && currentAppState == name.EncodedValue())
                    Parent.Dictionary.RemoveName(PdfDictionary.DictionaryProperties.AS);
                Dictionary.SetOrRemove(PdfDictionary.DictionaryProperties.AS, new PdfName("Off"));
            }
            // Both branches end by flagging the parent field as modified.
            Parent.Changed = true;
        }
    }
}
