/*
 * Exposes a radio button field whose widgets sit in a radio button item collection. The selection
 * is not stored: getSelectedIndex works it out on each read by scanning for the first item whose
 * AS state matches its V name. Setting SelectedIndex or SelectedValue runs UpdateItemStates and
 * writes the chosen name into the field's V and DV entries. Setting the value also updates the
 * matching XFA choice list when the form is XFA. Draw renders each kid widget as checked or
 * unchecked.
 */
using System;
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Actions;
using LanvoDex.Fields;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents the PdfRadioButtonListFieldWidget class.
    /// </summary>
    public class PdfRadioButtonListFieldWidget : PdfStateFieldWidget
    {
        /// <summary>
        /// Gets the widget items.
        /// </summary>
        public PdfRadioButtonWidgetWidgetItemCollection WidgetWidgetItems
        {
            // Yields null if WidgetItems holds another collection type, because the cast uses as.
            get { return WidgetItems as PdfRadioButtonWidgetWidgetItemCollection; }
        }

        /// <summary>
        /// Gets or sets the selected index.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                int index = getSelectedIndex();
                return index;
            }
            set
            {
                checkAppStateValue(value);
            }
        }

        /// <summary>
        /// Gets or sets the selected value.
        /// </summary>
        public string SelectedValue
        {
            get
            {
                int index = SelectedIndex;
                // Returns null when nothing is selected, that is when SelectedIndex is -1.
                string value = index > -1 ? WidgetWidgetItems[index].Value : null;
                return value;
            }
            set
            {
                setValue(value);
            }
        }

        /// <summary>
        /// Gets the selected item.
        /// </summary>
        public PdfRadioButtonWidgetItem SelectedItem
        {
            get
            {
                int index = SelectedIndex;
                PdfRadioButtonWidgetItem item = null;
                if (index > -1)
                {
                    item = WidgetWidgetItems[index];
                }
                return item;
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value
        {
            get
            {
                // Reads and writes the item at DefaultIndex, not the selected item.
                return WidgetWidgetItems[DefaultIndex].Value;
            }
            set
            {
                WidgetWidgetItems[DefaultIndex].Value = value;
            }
        }

        internal PdfRadioButtonListFieldWidget(PdfDictionary dictionary, PdfCrossTable crossTable)
            : base(dictionary, crossTable, new PdfRadioButtonWidgetWidgetItemCollection())
        {
        }

        /// <summary>
        /// Overrides the base method so that items are created as PdfRadioButtonWidgetItem bound to
        /// this field.
        /// </summary>
        internal override PdfStateWidgetItem GetItem(int index, PdfDictionary itemDictionary)
        {
            PdfRadioButtonWidgetItem item = new PdfRadioButtonWidgetItem(this, index, itemDictionary);
            return item;
        }

        private int getSelectedIndex()
        {
            var widgetItems = WidgetWidgetItems;
            int selectedIndex = -1;
            int count = widgetItems.Count;
            for (int i = 0; i < count; i++)
            {
                PdfRadioButtonWidgetItem item = widgetItems[i];
                PdfDictionary itemDictionary = item.Dictionary;
                PdfName value = PdfFieldWidget.GetValue(itemDictionary, CrossTable, PdfDictionary.DictionaryProperties.V) as PdfName;
                // An item needs both an AS entry and a V name to count; an item missing either is
                // skipped. Example: with items whose AS states are Off, A and B and with V = B,
                // the loop returns 2.
                if (itemDictionary.HasName(PdfDictionary.DictionaryProperties.AS) && value != null)
                {
                    PdfName state = CrossTable.ResolveReference(itemDictionary.TryGetValue(PdfDictionary.DictionaryProperties.AS)) as PdfName;
                    if (state.EncodedValue() == value.EncodedValue())
                    {
                        selectedIndex = i;
                        // Breaking here keeps the first match when several items share the same
                        // state name.
                        break;
                    }
                }
            }
            return selectedIndex;
        }
        private void checkAppStateValue(int index)
        {
            int selectedIndex = SelectedIndex;
            // Returns early when the index is already selected, so no dictionary entries are
            // rewritten.
            if (selectedIndex == index)
                return;
            var widgetItems = WidgetWidgetItems;
            PdfRadioButtonWidgetItem item = widgetItems[index];
            // Passes the item's on-state name so UpdateItemStates can update the item states. V
            // and DV then both receive item.Value.
            UpdateItemStates(item, PdfStateFieldWidget.GetInheritedValue(item.Dictionary, CrossTable), true);

            item.Checked = true;
            Dictionary.SetName(PdfDictionary.DictionaryProperties.V, item.Value);
            Dictionary.SetName(PdfDictionary.DictionaryProperties.DV, item.Value);
        }
        private void setValue(string value)
        {
            if (value == null)
                throw new ArgumentNullException(PdfDictionary.DictionaryProperties.Value);
            // No item is passed, so states are updated by name alone. A null value is rejected
            // before any entry changes.
            UpdateItemStates(null, value, true);
            Dictionary.SetName(PdfDictionary.DictionaryProperties.V, value);
            Dictionary.SetName(PdfDictionary.DictionaryProperties.DV, value);
            var names = new List<string>();
            names.Add(value);
            var pdfForm = Form as PdfFormWidget;
            if (pdfForm.IsXFAForm)
            {
                // The XFA field is looked up by this field's Name. If the result is not a choice
                // list field, only the dictionary entries change.
                var field = pdfForm.XFAForm.getField(Name) as XfaChoiceListField;
                if (field != null)
                    field.SelectedItems = names;
            }
        }
        internal override void Draw()
        {
            base.Draw();
            var widget = Kids;
            if (widget != null)
            {
                // Each kid is drawn on its own item's page, with Selected deciding the state.
                // Items are indexed by kid position.
                for (int i = 0; i < widget.Count(); i++)
                {
                    PdfRadioButtonWidgetItem item = WidgetWidgetItems[i];
                    PdfCheckFieldState checkState = (item.Selected ? PdfCheckFieldState.Checked : PdfCheckFieldState.UnChecked);
                    DrawItemState(item.Page.Canvas, checkState, item);
                }
            }
            else
            {
                // Without kids the field itself is drawn, checked only when the selected index
                // equals DefaultIndex.
                PdfCheckFieldState defaultCheckState = (SelectedIndex == DefaultIndex ? PdfCheckFieldState.Checked : PdfCheckFieldState.UnChecked);
                DrawItemState(this.Page.Canvas, defaultCheckState, null);
            }
        }
    }
}
