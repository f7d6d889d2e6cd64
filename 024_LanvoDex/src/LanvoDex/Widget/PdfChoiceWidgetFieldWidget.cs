/*
 * Exposes a choice form field's option list and selection, both read from and written to the
 * field's PDF dictionary through the cross table. The option list is parsed from a dictionary
 * array on first use and then cached. The selection is kept both as an array of indexes and as
 * value strings. Setting indexes looks up each index's item value and passes the values to the
 * value setter. That setter updates any matching XFA field, maps the values back to indexes,
 * resets the indexes when they differ from the stored ones, writes the strings, and marks the
 * widget changed.
 */
using LanvoDex.Actions;
using LanvoDex.Fields;
using System.Collections.Generic;

namespace LanvoDex.Widget
{
    public class PdfChoiceWidgetFieldWidget : PdfStyledFieldWidget
    {
        /// <summary>
        /// Cache filled on first read of Values; later dictionary edits are not re-parsed into it.
        /// </summary>
        private PdfListWidgetItemCollection values;

        #region Properties

        /// <summary>
        /// Gets the values in the PDF ChoiceWidgetField Wigdet.
        /// </summary>
        public PdfListWidgetItemCollection Values
        {
            get
            {
                if (this.values == null)
                {
                    this.values = this.CreateItems();
                }
                return this.values;
            }
        }

        /// <summary>
        /// Gets or sets the selected indexes.
        /// </summary>
        public int[] SelectedIndex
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
        /// Gets or sets the Selcted PdfListWidgetItem value
        /// </summary>
        public string SelectedValue
        {
            // Throws IndexOutOfRangeException when GetSelectedValue returns an empty array; only
            // the first selected value is returned.
            get
            {
                return this.GetSelectedValue()[0];
            }
            set
            {
                this.SetSelectedValue(new string[] { value });
            }
        }


        /// <summary>
        /// Gets the Selcted PdfListWidgetItems, in the PdfChoiceWidgetFieldWidget Wigdet.
        /// </summary>
        [System.Obsolete("This property will be removed in next release.")]
        public PdfListWidgetItemCollection SelectedWidgetItem
        {
            get
            {
                return this.SelectedItem;
            }
        }

        /// <summary>
        /// Gets the Selcted PdfListWidgetItems, in the PdfChoiceWidgetFieldWidget Wigdet.
        /// </summary>
        public PdfListWidgetItemCollection SelectedItem
        {
            get
            {
                // Index -1 is the no-selection marker from GetSelectedIndex and is skipped, so an
                // unselected field yields an empty collection.
                PdfListWidgetItemCollection selectedItems = new PdfListWidgetItemCollection(this);
                int[] index = this.SelectedIndex;
                for (int i = 0; i < index.Length; i++)
                {
                    int num = index[i];
                    if (num > -1)
                        selectedItems.Add(this.Values[num]);
                }
                return selectedItems;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to enable to commit on selchange.
        /// </summary>
        public bool CommitOnSelChange
        {
            get
            {
                // Tests one bit of the field flags; for example, flags with that bit set plus
                // other bits still read true.
                return (0 != ((int)FieldFlags.CommitOnSelChange & (int)base.Flags));
            }
            set
            {
                if (value)
                {
                    this.Flags |= FieldFlags.CommitOnSelChange;
                }
                else
                {
                    // Clears only this bit and leaves every other flag unchanged.
                    this.Flags &= ~FieldFlags.CommitOnSelChange;
                }
            }
        }

        #endregion

        #region Constructor

        internal PdfChoiceWidgetFieldWidget(PdfDictionary dictionary, PdfCrossTable crossTable)
            : base(dictionary, crossTable)
        {
        }

        #endregion

        #region Protected Method

        /// <summary>
        /// Returns the stored indexes, or a single -1 when the entry is missing or empty, so
        /// callers always get at least one element.
        /// </summary>
        protected int[] GetSelectedIndex()
        {
            const int pdfCode = 12;
            List<int> selectedIndexs = new List<int>();
            if (Dictionary.HasName(PdfNamedAction.DecodeString("", pdfCode)))
            {
                PdfArray selectedArray = CrossTable.ResolveReference(Dictionary.GetValue(PdfNamedAction.DecodeString("", pdfCode))) as PdfArray;
                if (selectedArray.GetCount() > 0)
                {
                    for (int i = 0; i < selectedArray.GetCount(); i++)
                    {
                        // Each array element is resolved through the cross table, so indirect
                        // numeric objects are read as well.
                        NumericPrimitive num = CrossTable.ResolveReference(selectedArray.GetItem(i)) as NumericPrimitive;
                        selectedIndexs.Add(num.IntValue());
                    }
                }
            }
            if (selectedIndexs.Count == 0)
            {
                selectedIndexs.Add(-1);
            }
            return selectedIndexs.ToArray();
        }


        protected void SetSelectedIndex(int[] value)
        {
            const int pdfCode = 2;
            // Validation runs before the ReadOnly check, so bad input throws even on a read-only
            // field. For example, with 3 items both [0,3] and [0,1,2,0] are rejected.
            if (value.Length == 0)
                throw new System.ArgumentOutOfRangeException(PdfNamedAction.DecodeString("", pdfCode));
            if (value.Length > Values.Count)
                throw new System.ArgumentOutOfRangeException(PdfNamedAction.DecodeString("", pdfCode));
            for (int i = 0; i < value.Length; i++)
            {
                int index = value[i];
                if (index < 0 || index >= Values.Count)
                    throw new System.ArgumentOutOfRangeException(PdfNamedAction.DecodeString("", pdfCode));
            }
            // A read-only field returns silently after validation, leaving the dictionary, values
            // and Changed flag untouched.
            if (this.ReadOnly)
                return;
            Dictionary.SetOrRemove(PdfNamedAction.DecodeString("", pdfCode), new PdfArray(value));
            // sync the selectedvalue with new index.
            List<string> values = new List<string>();
            int[] selectedIndex =  value;
            for (int i = 0; i < selectedIndex.Length; i++)
            {
                int num = selectedIndex[i];
                // Each index is turned into its item's value so the value entry stays in step with
                // the indexes just written.
                values.Add(Values[num].Value);
            }
            SetSelectedValue(values.ToArray());
            this.Changed = true;
        }

        /// <summary>
        /// Prefers the stored value entry, which may be one string or an array of strings. Only
        /// when that entry is absent does it derive values from the selected indexes, skipping the
        /// -1 marker.
        /// </summary>
        protected string[] GetSelectedValue()
        {
            const int pdfCode = 15;
            List<string> its = new List<string>();
            if (Dictionary.HasName(PdfNamedAction.DecodeString("", pdfCode)))
            {
                IPdfPrimitive primitive = CrossTable.ResolveReference(Dictionary.GetValue(PdfNamedAction.DecodeString("", pdfCode)));
                if (primitive is PdfString)
                {
                    its.Add((primitive as PdfString).ReadText());
                }
                else
                {
                    PdfArray array = primitive as PdfArray;
                    for (int i = 0; i < array.GetCount(); i++)
                    {
                        PdfString pdfString = array.GetItem(i) as PdfString;
                        its.Add(pdfString.ReadText());
                    }
                }
            }
            else
            {
                // Reading SelectedIndex here goes through GetSelectedIndex, so a field with no
                // stored selection yields an empty array.
                int[] Indexs = this.SelectedIndex;
                for (int count = 0; count < Indexs.Length; count++)
                {
                    int index = Indexs[count];
                    if (index > -1)
                        its.Add(Values[index].Value);
                }
            }
            return its.ToArray();
        }


        /// <summary>
        /// Copies the input before any validation. Throws if a value matches no item; when several
        /// items share a value, the first one's index is used.
        /// </summary>
        protected void SetSelectedValue(string[] values)
        {
            const int pdfCode = 11;
            List<string> newValues = new List<string>();
            foreach (string value in values)
            {
                newValues.Add(value);
            }
            PdfFormWidget form = this.Form as PdfFormWidget;
            // The XFA update runs before the values are checked against the items, so it is
            // applied even when a later check throws.
            if (form.IsXFAForm)
            {
                XfaChoiceListField xfaChoiceListField = form.XFAForm.getField(this.Name) as XfaChoiceListField;
                if (xfaChoiceListField != null)
                    xfaChoiceListField.SelectedItems = newValues;
            }
            List<int> indexs = new List<int>();
            List<string> its = new List<string>();
            PdfListWidgetItemCollection list = this.Values;
            foreach (string value in values)
            {
                // Counts items until the first match, giving that match's position; for items
                // A,B,C and value "C" the index is 2.
                int final = 0;
                foreach (PdfListWidgetItem item in list)
                {
                    // The list accumulates every value scanned so far and is never cleared. A
                    // value is accepted here only if its own scan found it.
                    its.Add(item.Value);
                    if (item.Value == value)
                    {
                        indexs.Add(final);
                        break;
                    }
                    final += 1;
                }
                if (!its.Contains(value))
                    throw new System.ArgumentOutOfRangeException(PdfNamedAction.DecodeString("", pdfCode));
            }
            int[] index = GetSelectedIndex();
            bool flag = false;
            // Indexes are reset only when the counts match. GetSelectedIndex returns at least one
            // element, so an empty stored selection compares as [-1].
            if (index.Length == indexs.Count)
            {
                for (int i = 0; i < index.Length; i++)
                {
                    if (index[i] != indexs.ToArray()[i])
                    {
                        flag = false;
                        break;
                    }
                    // Becomes true only if every position matches; the first mismatch leaves it
                    // false and triggers SetSelectedIndex with the looked-up indexes.
                    flag = true;
                }
                if (!flag)
                    SetSelectedIndex(indexs.ToArray());
            }
            if (Dictionary.HasName(PdfNamedAction.DecodeString("", pdfCode)))
            {
                IPdfPrimitive primitive = CrossTable.ResolveReference(Dictionary.GetValue(PdfNamedAction.DecodeString("", pdfCode)));
                // A missing or single-string entry is replaced by the first value alone, so extra
                // values are dropped in that case.
                if (primitive == null || primitive is PdfString)
                {
                    Dictionary.SetText(PdfNamedAction.DecodeString("", pdfCode), values[0]);
                }
                else
                {
                    PdfArray array = primitive as PdfArray;
                    // An existing array entry is cleared and refilled in place with every value,
                    // then stored back.
                    array.Clear();
                    foreach (string value in values)
                    {
                        array.Add(new PdfString(value));
                    }
                    Dictionary.SetOrRemove(PdfNamedAction.DecodeString("", pdfCode), array);
                }
            }
            else
            {
                // With no entry yet, values are always stored as an array, even when there is only
                // one.
                PdfArray array = new PdfArray();
                foreach (string value in values)
                {
                    array.Add(new PdfString(value));
                }
                Dictionary.SetOrRemove(PdfNamedAction.DecodeString("", pdfCode), array);
            }
            this.Changed = true;
        }
        #endregion

        #region Private Methods


        /// <summary>
        /// Each option is either one string, used as both item arguments, or a two-element array.
        /// For the array form, the item is built from its second string and then its first. A
        /// missing option array gives an empty collection.
        /// </summary>
        internal PdfListWidgetItemCollection CreateItems()
        {
            const int pdfCode = 13;
            
            PdfListWidgetItemCollection itemCollection = new PdfListWidgetItemCollection(this);
            // The true argument is passed through to ResolveValue along with the dictionary, cross
            // table and option key.
            PdfArray array = PdfFieldWidget.ResolveValue(Dictionary, CrossTable, PdfNamedAction.DecodeString("", pdfCode), true) as PdfArray;
            if (array == null)
                return itemCollection;
            int num = 0;
            int max = array.GetCount();
            while (num < max)
            {
                PdfListWidgetItem item;
                IPdfPrimitive pdfBase = CrossTable.ResolveReference(array.GetItem(num));
                if (pdfBase is PdfString)
                {
                    PdfString pdfString = pdfBase as PdfString;
                    item = new PdfListWidgetItem(pdfString.ReadText(), pdfString.ReadText(), this, CrossTable);
                }
                else
                {
                    PdfArray cBase = pdfBase as PdfArray;
                    // Both elements are resolved through the cross table, so the pair may hold
                    // indirect string references.
                    PdfString firstString = CrossTable.ResolveReference(cBase.GetItem(0)) as PdfString;
                    PdfString secondString = CrossTable.ResolveReference(cBase.GetItem(1)) as PdfString;
                    item = new PdfListWidgetItem(secondString.ReadText(), firstString.ReadText(), this, CrossTable);
                }
                itemCollection.AppendItem(item);
                num++;
            }
            return itemCollection;
        }

        #endregion
    }
}
