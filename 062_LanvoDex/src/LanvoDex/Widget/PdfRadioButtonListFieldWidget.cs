/*
 * Exposes a radio button group as a field whose selection is derived from its widget items. The
 * selected index is the first item whose resolved AS name equals the AS value found through the
 * inheritable-attribute lookup. Setting an index or a value checks an item through SetItemChecked
 * and writes the same name to both V and DV. SelectedValue and SelectedItem are computed from
 * SelectedIndex, so each read rescans the items. Draw renders each kid by its Selected flag; with
 * no kids, it renders the field itself as checked or unchecked by comparing SelectedIndex with
 * DefaultIndex.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Widget;
using LanvoDex.General;
using LanvoDex.Fields;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents a list of radio buttons.
    /// </summary>
    public partial class PdfRadioButtonListFieldWidget : PdfStateFieldWidget
    {
        #region Properties

        /// <summary>
        /// Gets the collection of the items.
        /// </summary>
        public PdfRadioButtonWidgetWidgetItemCollection WidgetWidgetItems
        {
            get
            {
                // The constructor hands the base a PdfRadioButtonWidgetWidgetItemCollection, and
                // this as-cast recovers that typed collection.
                return this.WidgetItems as PdfRadioButtonWidgetWidgetItemCollection;
            }
        }

        /// <summary>
        /// Gets or sets the zero-based index of the currently selected item. A value of 0, indicates the first item in the list.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return this.GetSelectedIndex();
            }

            set
            {
                this.SetSelectedIndex(value);
            }
        }

        /// <summary>
        /// Gets or sets the value of the item that is selected.
        /// </summary>
        public string SelectedValue
        {
            get
            {
                int index = this.SelectedIndex;

                // An index of -1 means no item matched, so null is returned instead of indexing
                // the collection.
                return index > -1 ? this.WidgetWidgetItems[index].Value : null;
            }

            set
            {
                this.SetSelectedValue(value);
            }
        }

        /// <summary>
        /// Gets the selected item in the control.
        /// </summary>
        public PdfRadioButtonWidgetItem SelectedItem
        {
            get
            {
                int index = this.SelectedIndex;
                return index > -1 ? this.WidgetWidgetItems[index] : null;
            }
        }

        /// <summary>
        /// Gets or sets the field value, which is the <see cref="F:LanvoDex.Widget.PdfRadioButtonWidgetItem.Value"/> of the selected <see cref="T:LanvoDex.Widget.PdfRadioButtonWidgetItem"/> in the list.
        /// </summary>
        public string Value
        {
            get
            {
                // Reads and writes the item at base.DefaultIndex, independent of SelectedIndex.
                return WidgetWidgetItems[base.DefaultIndex].Value;
            }
            set
            {
                this.WidgetWidgetItems[base.DefaultIndex].Value = value;
            }
        }

        #endregion

        #region Constructors

        internal PdfRadioButtonListFieldWidget(PdfDictionary dictionary, PdfDocumentWriter2 crossTable)
            : base(dictionary, crossTable, new PdfRadioButtonWidgetWidgetItemCollection())
        {
        }

        #endregion

        #region Methods

        internal override PdfStateWidgetItem GetItem(int index, PdfDictionary itemDictionary)
        {
            // Creates the radio-specific item for the given index and dictionary, so the items are
            // PdfRadioButtonWidgetItem instances.
            return new PdfRadioButtonWidgetItem(this, index, itemDictionary);
        }

        /// <summary>
        /// Gets selected item index.
        /// </summary>
        /// <returns></returns>
        private int GetSelectedIndex()
        {
            // Stays -1 when the collection is empty or no item's state matches.
            int selectedIndex = -1;
            PdfRadioButtonWidgetWidgetItemCollection items = this.WidgetWidgetItems;
            int i = 0;

            for (int count = items.Count; i < count; ++i)
            {
                PdfRadioButtonWidgetItem item = items[i];
                PdfDictionary itemDictionary = item.Dictionary;
                // This may be null when no AS is found. The condition below also requires the item
                // to carry its own AS entry.
                PdfName fieldValue = PdfFieldWidget.GetInheritableAttribute(itemDictionary, this.CrossTable, "AS") as PdfName;

                if (itemDictionary.ContainsKey("AS") && fieldValue != null)
                {
                    PdfName asName = this.CrossTable.ResolveObject(itemDictionary["AS"]) as PdfName;

                    if (asName.Value == fieldValue.Value)
                    {
                        // The break keeps the first match. For example, with items 0 to 2 where
                        // items 1 and 2 both match, the result is 1.
                        selectedIndex = i;
                        break;
                    }
                }
            }

            return selectedIndex;
        }

        /// <summary>
        /// Set selected item index.
        /// </summary>
        /// <param name="value"></param>
        private void SetSelectedIndex(int value)
        {
            // Reading SelectedIndex rescans the items. Assigning the already-selected index
            // changes nothing, so V and DV are not rewritten.
            if (this.SelectedIndex != value)
            {
                PdfRadioButtonWidgetWidgetItemCollection items = this.WidgetWidgetItems;
                PdfRadioButtonWidgetItem item = items[value];
                // The item's own state name is passed, so SetItemChecked receives both the item
                // and the name it should be checked under.
                this.SetItemChecked(item, PdfStateFieldWidget.ReadStateName(item.Dictionary, this.CrossTable), true);
                item.Checked = true;
                // V and DV both take the item's Value, so the default value follows each new
                // selection.
                base.Dictionary.SetProperty("V", new PdfName(item.Value));
                base.Dictionary.SetProperty("DV", new PdfName(item.Value));
            }
        }

        private void SetSelectedValue(string newValue)
        {
            // A null value is rejected before any dictionary is touched.
            if (newValue == null)
            {
                throw new ArgumentNullException("newValue");
            }

            // No item is passed here, so SetItemChecked receives only the name. The same string is
            // then written to V and DV as a name.
            this.SetItemChecked(null, newValue, true);
            this.Dictionary.SetProperty("V", new PdfName(newValue));
            this.Dictionary.SetProperty("DV", new PdfName(newValue));
        }

        /// <summary>
        /// Draws a field.
        /// </summary>
        internal override void Draw()
        {
            // The base drawing runs before the per-state drawing below.
            base.Draw();
            PdfArray kids = this.Kids;
            if (kids != null)
            {
                // The loop runs over the Kids count but indexes WidgetWidgetItems, so it relies on
                // the collection having at least as many entries as Kids.
                for (int i = 0; i < kids.Count; ++i)
                {
                    PdfRadioButtonWidgetItem item = this.WidgetWidgetItems[i];
                    this.DrawState(item.Page.Canvas, item.Selected ? PdfCheckFieldState.Checked : PdfCheckFieldState.Unchecked, item);
                }
            }
            else
            {
                // With no kids the field is drawn as a single widget: Checked when SelectedIndex
                // equals DefaultIndex (for example, both 0), otherwise Unchecked.
                PdfCheckFieldState state = this.SelectedIndex == this.DefaultIndex ? PdfCheckFieldState.Checked : PdfCheckFieldState.Unchecked;
                this.DrawState(this.Page.Canvas, state, null);
            }
        }

        #endregion
    }
}
