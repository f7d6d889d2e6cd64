/*
 * Exposes a PDF choice widget's options and selection. Options are rebuilt by LoadItems from an
 * inheritable dictionary array on every read of Values. The selection is kept in two forms: an
 * integer array of option indexes and the "V" entry of value strings. SetSelectedIndex validates
 * the indexes, stores them, maps them to option values and hands those to SetSelectedValue.
 * SetSelectedValue locates each value among the options, may rewrite the indexes, then updates
 * "V"; both setters set Changed.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General;
using System.Collections.Generic;

namespace LanvoDex.Widget
{
    public partial class PdfChoiceWidgetFieldWidget : PdfStyledFieldWidget
    {
        #region public method

        /// <summary>
        /// Each read calls LoadItems, so callers that index Values in a loop re-parse the option
        /// array every time.
        /// </summary>
        public PdfListWidgetItemCollection Values
        {
            get { return LoadItems(); }
        }       

        public int[] SelectedIndex
        {
            get 
            { 
                return GetSelectedIndex(); 
            }
            set 
            {
                SetSelectedIndex(value);
            }
        }

        public string SelectedValue
        {
            get
            {
                // Returns only the first selected value, for single-selection use; the setter
                // wraps the value into a one-element array.
                return GetSelectedValue()[0];
            }
            set
            {
                SetSelectedValue(new string[] { value });
            }
        }
        [Obsolete("This property will be removed in next release.")]
        public PdfListWidgetItemCollection SelectedWidgetItem
        {
            // Delegates to SelectedItem, so both properties return the same freshly built
            // collection.
            get { return this.SelectedItem; }          
        }
        public PdfListWidgetItemCollection SelectedItem
        {
            get 
            {
                // Builds a new collection from the current indexes and the current option list.
                PdfListWidgetItemCollection results = new PdfListWidgetItemCollection(this);
                var indexes = this.SelectedIndex;
                for (int i = 0; i < indexes.Length; ++i)
                {
                    var index = indexes[i];
                    // Skips the -1 marker that GetSelectedIndex returns when nothing is selected,
                    // so an empty selection gives an empty collection.
                    if (index > -1)
                        results.AppendItem(this.Values[index]);
                }
                return results; 
            }
        }  
      #endregion

        #region constructor

        internal PdfChoiceWidgetFieldWidget(PdfDictionary dic, PdfDocumentWriter2 table)
            : base(dic, table)
        { }

        #endregion

        #region private method
        /// <summary>
        /// Resolves each stored index through the cross table. A stored array [2, 0] yields {2, 0};
        /// a missing or empty array yields {-1}, so the result always has at least one element.
        /// </summary>
        protected int[] GetSelectedIndex()
        {
            List<int> idxarray = new List<int>();
            if (this.Dictionary.ContainsKey(PdfNamedAction.DecryptString("", 18)))
            {
                PdfArray iarray = this.CrossTable.ResolveObject(this.Dictionary.GetValue(PdfNamedAction.DecryptString("", 18))) as PdfArray;
                if (iarray.Count > 0)
                {
                    for (int i = 0; i < iarray.Count; ++i)
                    {
                        PdfNumber value = this.CrossTable.ResolveObject(iarray.GetItem(i)) as PdfNumber;
                        idxarray.Add(value.IntValue);
                    }
                }
            }
            if (idxarray.Count == 0)
                idxarray.Add(-1);
            return idxarray.ToArray();
        }

        protected void SetSelectedIndex(int[] value)
        {
            // The input must be non-empty, no longer than the option count, and each index must
            // lie in [0, Values.Count). With three options, {0, 2} passes and {3} throws.
            if (value.Length == 0)
                throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 8));
            if (value.Length > this.Values.Count)
                throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 8));
            foreach (var idx in value)
            {
                if (idx < 0)
                    throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 8));
                if (idx >= this.Values.Count)
                    throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 8));
            }

            // A read-only widget still validates its input but stores nothing and is not marked
            // changed.
            if (this.ReadOnly)
                return;

            this.Dictionary.SetProperty(PdfNamedAction.DecryptString("", 8), new PdfArray(value));
            // Translates each index into the option's Value string so that "V" stays consistent
            // with the index array.
            var values = new List<string>();
            foreach (var idx in value)
            {
                values.Add(this.Values[idx].Value);
            }

            this.SetSelectedValue(values.ToArray());
            this.Changed = true;
        }

        /// <summary>
        /// Without a "V" entry, the values are derived from the index array, dropping the -1
        /// marker. With one, a string gives a single value and an array gives all of its strings in
        /// order.
        /// </summary>
        protected string[] GetSelectedValue()
        {     
            List<string> dicValues = new List<string>();
            if (!Dictionary.ContainsKey("V"))
            {
                int[] idx = this.SelectedIndex;

                for (int i = 0; i < idx.Length; i++)
                {
                    int temp = idx[i];
                    if (temp <= -1)
                        continue;

                    dicValues.Add(this.Values[temp].Value);
                }
                return dicValues.ToArray();
            }

            var info = this.CrossTable.ResolveObject(this.Dictionary.GetValue("V"));
            if (info is PdfString)
            {
                dicValues.Add((info as PdfString).Text);
            }
            else
            {
                PdfArray array = info as PdfArray;
                for (int i = 0; i < array.Count; ++i)
                {
                    PdfString o = array.GetItem(i) as PdfString;
                    dicValues.Add(o.Text);
                }
            }
            return dicValues.ToArray();
        }

        protected void SetSelectedValue(string[] values)
        {
            List<int> indexes = new List<int>();
            List<string> itemList = new List<string>();
            var items = this.Values;
            // For each requested value, scans the options from the start and records the index of
            // the first option whose Value matches.
            foreach (var value in values)
            {
                int count = 0;
                var enumerator = items.GetEnumerator(); 
                try
                {
                    while (enumerator.MoveNext())
                    {
                        PdfListWidgetItem temp = (PdfListWidgetItem)(enumerator.Current);
                        itemList.Add(temp.Value);
                        if (temp.Value == value)
                        {
                            indexes.Add(count);
                            break;
                        }
                        else
                            count++;
                    }
                }
                finally
                {
                    var disposable = enumerator as System.IDisposable;
                    if (disposable != null) disposable.Dispose();
                }

                // A value that matches no option's Value raises ArgumentOutOfRangeException before
                // anything is written.
                if (!itemList.Contains(value))
                    throw new ArgumentOutOfRangeException(PdfNamedAction.DecryptString("", 1));
            }

            int[] current = GetSelectedIndex();
            bool isSame = false;
            // The index array is compared, and rewritten through SetSelectedIndex when it differs,
            // only when the number of matches equals the length of the current selection. For a
            // current {-1} and one matched value at 2, the lengths are equal, the values differ,
            // and {2} is stored.
            if (current.Length == indexes.Count)
            {
                for (int i = 0; i < current.Length; i++)
                {
                    if (current[i] != indexes.ToArray()[i])
                    {
                        isSame = false;
                        break;
                    }
                    isSame = true;
                }
                if (!isSame)
                    SetSelectedIndex(indexes.ToArray());
            }

            if (Dictionary.ContainsKey("V"))
            {
                var info = CrossTable.ResolveObject(Dictionary.GetValue("V"));
                // An existing string "V", or one that resolves to null, keeps the single-string
                // form and receives only the first value.
                if (info == null || info is PdfString)
                {
                    Dictionary.SetString("V", values[0]);
                }
                else
                {
                    // An existing array is cleared and refilled in place, then set again so the
                    // dictionary entry refers to it.
                    PdfArray array = info as PdfArray;
                    array.Clear();
                    foreach (var value in values)
                    {
                        array.Add(new PdfString(value));
                    }
                    Dictionary.SetProperty("V", array);
                }
            }
            else
            {
                // When "V" is absent, it is created as an array, even for a single value.
                PdfArray oarray = new PdfArray();
                foreach (var value in values)
                {
                    oarray.Add(new PdfString(value));
                }
                Dictionary.SetProperty("V", oarray);
            }

            this.Changed = true;
        }

       /// <summary>
       /// Reads the option array as an inheritable value and turns each entry into a
       /// PdfListWidgetItem, keeping the array's order.
       /// </summary>
       internal PdfListWidgetItemCollection LoadItems()
        {
            PdfListWidgetItem item = null ;
            PdfListWidgetItemCollection items = new PdfListWidgetItemCollection(this);
            var ichoices = PdfFieldWidget.GetInheritableValue(Dictionary, CrossTable, PdfNamedAction.DecryptString("", 13), true) as PdfArray;
            int i = 0, count = ichoices.Count;
            for (; i < count; ++i)
            {                    
                var ichoice = CrossTable.ResolveObject(ichoices.GetItem(i));
                item = null;
                // A plain string entry becomes an item whose second constructor argument is null.
                if (ichoice is PdfString)
                {
                    PdfString array = ichoice as PdfString;
                    item = new PdfListWidgetItem(array.Text, null, this, CrossTable);
                }
                else
                {
                    // A two-element array entry is passed in reverse order: element 1 becomes the
                    // first constructor argument and element 0 the second.
                    PdfArray array2 = ichoice as PdfArray;
                    var i1 = CrossTable.ResolveObject(array2.GetItem(0)) as PdfString;
                    var i2 = CrossTable.ResolveObject(array2.GetItem(1)) as PdfString;                    
                    item = new PdfListWidgetItem(i2.Text, i1.Text, this, CrossTable);
                }
                items.AppendItem(item);
            }
            return items;
        }
      #endregion
    }
}
