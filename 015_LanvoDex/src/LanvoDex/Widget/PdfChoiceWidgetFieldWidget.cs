using LanvoDex.Actions;
using LanvoDex.Fields;
using LanvoDex.General;
using LanvoDex.IO;
using LanvoDex.Xfa;
using System;
using System.Collections.Generic;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents <see cref="PdfChoiceWidgetFieldWidget"/> class.
    /// </summary>
    public class PdfChoiceWidgetFieldWidget : PdfStyledFieldWidget
    {
        #region Fields
        private float fontSize;
        private float[] foreColor;
        private byte[] toolTip;
        private float backgroundColor;        
        /// <summary>
        /// Parsed option list, null until Values is first read; it is only assigned in the Values
        /// getter, so later edits to Opt in the dictionary are not picked up by this instance.
        /// </summary>
        private PdfListWidgetItemCollection items;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the options.
        /// </summary>
        public PdfListWidgetItemCollection Values
        {
            get
            {
                // Builds the options from Opt once and reuses the same collection on every later
                // read.
                if (items == null)
                    items = LoadItems();
                return items;
            }
        }
        /// <summary>
        /// Get or Set the index of the selected items.
        /// </summary>
        public int[] SelectedIndex
        {
            get
            {
                // The result always has at least one element; {-1} means nothing is selected.
                return GetSelectedIndex();
            }
            set
            {                
                SetSelectedIndex(value);
            }
        }
        /// <summary>
        /// Get or Set selectedvalue
        /// </summary>
        public string SelectedValue
        {
            get
            {
                // Only the first selected value is returned; when V is absent and no index is set
                // the array is empty and indexing it throws IndexOutOfRangeException.
                return GetSelectedValue()[0];
            }
            set
            {
                // A single value becomes a one-element selection, so any earlier multiple
                // selection is replaced.
                SetSelectedValue(new string[] { value });
            }
        }
        /// <summary>
        /// Get or Set selectedWidgetItem
        /// </summary>
        [Obsolete("This property will be removed in next release.")]
        public PdfListWidgetItemCollection SelectedWidgetItem
        {
            get
            {
                return this.SelectedItem;
            }
        }
        /// <summary>
        /// Gets the selected items.
        /// </summary>
        public PdfListWidgetItemCollection SelectedItem
        {
            get
            {
                PdfListWidgetItemCollection result = new PdfListWidgetItemCollection(this);
                int[] index = this.SelectedIndex;
                foreach (int i in index)
                {
                    // Skips the -1 sentinel that GetSelectedIndex returns when nothing is
                    // selected, so the result is then an empty collection.
                    if (i <= (-1))
                        continue;

                    result.Add(Values[i]);
                }

                return result;
            }
        }
        //
        // Summary:
        //     Gets or sets a flag specifying whether changing the value of a field item causes
        //     its value to be committed to the document.
        //
        // Value:
        //     True value to be committed to the document; false otherwise.
        public bool CommitOnSelChange
        {
            get
            {
                // True when the CommitOnSelChange bit is set in the field flags, whatever other
                // bits hold.
                return (base.Flags & FieldFlags.CommitOnSelChange) != 0;
            }
            set
            {
                if (value)
                {
                    base.Flags |= FieldFlags.CommitOnSelChange;

                }
                else
                {
                    // Clears only this bit and leaves the other field flags unchanged.
                    base.Flags &= ~FieldFlags.CommitOnSelChange;
                }
            }
        }
        #endregion

        #region Constructors
        internal PdfChoiceWidgetFieldWidget(PdfObjectDictionary dictionary, PdfFileWriter crossTable)
            : base(dictionary, crossTable)
        {
        }

        #endregion

        #region Methods
        /// <summary>
        /// Gets the selected index
        /// </summary>
        /// <returns>selectedindex</returns>
        protected int[] GetSelectedIndex()
        {
            PdfArray2 items = null;
            List<int> selectedIndex = new List<int>();
            if (Dictionary.ContainsName(PdfName.I.Value))
            {
                items = CrossTable.WriteObject(Dictionary.GetEntry(PdfName.I.Value)) as PdfArray2;
                if (items.ItemCount() > 0)
                {
                    for (int i = 0; i < items.ItemCount(); i++)
                    {
                        PdfNumber number = CrossTable.WriteObject(items.ItemAt(i)) as PdfNumber;
                        selectedIndex.Add(number.IntValue());
                    }
                }
            }
            // The -1 sentinel lets callers tell "no selection" apart from index 0 without handling
            // an empty array.
            if (selectedIndex.Count == 0)
            {
                selectedIndex.Add(-1);
            }
            return selectedIndex.ToArray();
        }

        /// <summary>
        /// Sets the selected index.
        /// </summary>
        /// <param name="value">indexvalue</param>
        protected void SetSelectedIndex(int[] value)
        {
            // An empty array is rejected rather than clearing the selection.
            if (value.Length == 0)
            {
                throw new ArgumentOutOfRangeException(PdfName.I.Value);
            }
            else if (value.Length > Values.Count)
            {
                throw new ArgumentOutOfRangeException(PdfName.I.Value);
            }

            // Each index must fall inside the option list; with three options, {0, 2} passes while
            // {3} or {-1} throws before anything is written.
            foreach (int v in value)
            {
                if (v < 0 || v >= Values.Count)
                {
                    throw new ArgumentOutOfRangeException(PdfName.I.Value);
                }
            }

            if (ReadOnly)
                return;

            Dictionary.PutEntry(PdfName.I.Value, new PdfArray2(value));

            List<string> selectvalue = new List<string>();
            foreach (int v in value)
            {
                PdfListWidgetItem option = Values[v];
                selectvalue.Add(option.Value);
            }

            SetSelectedValue(selectvalue.ToArray());
            this.Changed = true;
        }
        /// <summary>
        /// Get selectedvalue
        /// </summary>
        /// <returns>selected value</returns>
        protected string[] GetSelectedValue()
        {
            List<string> selected = new List<string>();
            // V may be a single string (one selection) or an array of strings (several
            // selections).
            if (Dictionary.ContainsName(PdfName.V.Value))
            {
                IEnabledState primitive = CrossTable.WriteObject(Dictionary.GetEntry(PdfName.V.Value));
                if (primitive is PdfString)
                {
                    selected.Add((primitive as PdfString).GetText());
                }
                else
                {
                    PdfArray2 items = primitive as PdfArray2;
                    for (int i = 0; i < items.ItemCount(); i++)
                    {
                        PdfString value = items.ItemAt(i) as PdfString;
                        selected.Add(value.GetText());
                    }
                }
            }
            else
            {
                // Without V, the values are taken from the options at the indices stored in I,
                // skipping the -1 sentinel.
                int[] selectedIndex = this.SelectedIndex;
                foreach (int i in selectedIndex)
                {
                    if (i <= (-1))
                        continue;

                    selected.Add(Values[i].Value);
                }
            }
            return selected.ToArray();
        }
        /// <summary>
        /// Sets the selectedvalue
        /// </summary>
        /// <param name="values"></param>
        protected void SetSelectedValue(string[] values)
        {
            // Copy of the requested values, handed to the XFA field below.
            List<string> list = new List<string>();
            foreach (string item in values)
            {
                string value = item;
                list.Add(value);
            }

            PdfFormWidget pdfForm = (Form as PdfFormWidget);

            // XFA form support
            if (pdfForm.IsXFAForm)
            {
                // The XFA field is looked up by this field's Name; if none exists or it is not a
                // choice list, only the PDF entries are updated.
                XfaChoiceListField xfaListField = pdfForm.XFAForm.getField(this.Name) as XfaChoiceListField;
                if (xfaListField != null)
                {
                    xfaListField.SelectedItems = list;
                }
            }

            List<int> selectedIndex = new List<int>();
            List<string> selectedValue = new List<string>();
            PdfListWidgetItemCollection options = this.Values;
            // Linear search for each value, keeping the first option whose value matches; with
            // options A, B, C and values {"C"}, A, B and C are recorded and index 2 is kept.
            foreach (string value in values)
            {
                int i = 0;
                foreach (PdfListWidgetItem option in options)
                {
                    selectedValue.Add(option.Value);
                    if (option.Value == value)
                    {
                        selectedIndex.Add(i);
                        break;
                    }
                    i++;
                }
                // The value was never seen among the option values, so it matches no option and is
                // rejected.
                if (!selectedValue.Contains(value))
                {
                    throw new ArgumentOutOfRangeException(PdfName.V.Value);
                }
            }

            // Compares the stored indices with the indices just found, position by position.
            int[] currentIndex = GetSelectedIndex();
            bool unchanged = false;
            if (currentIndex.Length == selectedIndex.Count)
            {
                for (int i = 0; i < currentIndex.Length; i++)
                {
                    if (currentIndex[i] != selectedIndex[i])
                    {
                        unchanged = false;
                        break;
                    }
                    // Stays true only if every position matched; the first mismatch breaks out
                    // with false.
                    unchanged = true;
                }
                if (!unchanged)
                {
                    SetSelectedIndex(selectedIndex.ToArray());
                }
            }

            // With no existing V, the values are always stored as an array, even when there is
            // only one.
            if (!Dictionary.ContainsName(PdfName.V.Value))
            {
                PdfArray2 array = new PdfArray2();
                foreach (string temp in values)
                {
                    array.Add(new PdfString(temp));
                }
                Dictionary.PutEntry(PdfName.V.Value, array);
            }
            else
            {
                IEnabledState primitive = CrossTable.WriteObject(Dictionary.GetEntry(PdfName.V.Value));
                // An existing single-string V keeps its shape, so only the first requested value
                // is stored.
                if (primitive == null || primitive is PdfString)
                {
                    Dictionary.SetText(PdfName.V.Value, values[0]);
                }
                else
                {
                    // An existing array is emptied and refilled in place, then stored again under
                    // V.
                    PdfArray2 array = primitive as PdfArray2;
                    array.Clear();
                    foreach (string temp in values)
                    {
                        array.Add(new PdfString(temp));
                    }
                    Dictionary.PutEntry(PdfName.V.Value, array);
                }
            }
            this.Changed = true;
        }
        
        /// <summary>
        /// Builds the option collection from Opt; an entry is either a string used as both display
        /// text and value, or an array whose first element is the value and whose second is the
        /// display text.
        /// </summary>
        internal PdfListWidgetItemCollection LoadItems()
        {
            PdfListWidgetItemCollection items = new PdfListWidgetItemCollection(this);
            PdfArray2 options = PdfFieldWidget.GetItems(this.Dictionary, CrossTable, PdfName.Opt.Value, true) as PdfArray2;
            // With no Opt array the field has an empty option list, so any index set through
            // SetSelectedIndex is rejected as out of range.
            if (options == null)
                return items;
            for (int i = 0; i < options.ItemCount(); i++)
            {
                IEnabledState primitive = CrossTable.WriteObject(options.ItemAt(i));
                PdfListWidgetItem item = null;
                if (primitive is PdfString)
                {
                    PdfString value = primitive as PdfString;
                    item = new PdfListWidgetItem(value.GetText(), value.GetText(), this, CrossTable);
                }
                else
                {
                    PdfArray2 array = primitive as PdfArray2;
                    PdfString value = CrossTable.WriteObject(array.ItemAt(0)) as PdfString;
                    PdfString text = CrossTable.WriteObject(array.ItemAt(1)) as PdfString;
                    item = new PdfListWidgetItem(text.GetText(), value.GetText(), this, CrossTable);
                }
                // Items are added in Opt order, so a collection position equals the index stored
                // in I.
                items.AddItemInternal(item);
            }
            return items;
        }

        #endregion
    }
}
