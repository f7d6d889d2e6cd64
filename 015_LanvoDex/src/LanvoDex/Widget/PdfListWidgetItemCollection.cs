using System;
using System.Collections.Generic;

namespace LanvoDex.Widget {
    /// <summary>
    /// Represents a collection of the <see cref="PdfListFieldItem"/>`s objects
    /// </summary>
    public class PdfListWidgetItemCollection : PdfCollection {
        #region ctor
        /// <summary>
        /// Initializes a new instance of a ListFieldItemCollection class
        /// </summary>
        /// <param name="fieldWidget">The field widget the collection belongs to</param>
        internal PdfListWidgetItemCollection(PdfChoiceWidgetFieldWidget fieldWidget) {
            this.fieldWidget = fieldWidget;
        }
        #endregion
        #region methods
        /// <summary>
        /// Adds a new item to the collection
        /// </summary>
        /// <param name="widgetItem">The item to be added</param>
        /// <returns>New item index</returns>
        public int Add(PdfListWidgetItem widgetItem) {
            PdfArray2 optArray, valueArray;
            if (widgetItem == null) {
                throw new ArgumentNullException();
            } else {
                optArray = GetOptArray();
                valueArray = GetItemArray(widgetItem);
                optArray.Add(valueArray);
                this.fieldWidget.Dictionary.PutEntry("Opt", optArray);

                return this.List.Add(widgetItem);
            }
        }
        /// <summary>
        /// Adds an item to the collection without changing the options array.
        /// </summary>
        /// <param name="widgetItem">The item to be added</param>
        /// <returns>New item index</returns>
        internal int AddItemInternal(PdfListWidgetItem widgetItem) {
            if (widgetItem == null) {
                throw new ArgumentNullException();
            } else {
                return this.List.Add(widgetItem);
            }
        }
        /// <summary>
        /// Insert a new item to the text box collection with specified zero-based index 
        /// </summary>
        /// <param name="index">An integer index at which the new item is being adding to the collection</param>
        /// <param name="widgetItem">New <see cref="PdfListFieldItem"/> object to be inserted at the specified position in the
        /// collection</param>
        public void Insert(int index, PdfListWidgetItem widgetItem) {
            PdfArray2 optArray, valueArray;
            if ((index < 0) || (index > this.List.Count)) {
                throw new IndexOutOfRangeException();
            } else if (widgetItem == null) {
                throw new ArgumentNullException();
            } else {
                optArray = GetOptArray();
                valueArray = GetItemArray(widgetItem);
                optArray.Insert(index, valueArray);
                this.fieldWidget.Dictionary.PutEntry("Opt", optArray);
                this.List.Insert(index, widgetItem);
            }
        }
        /// <summary>
        /// Removes specified widget item.
        /// </summary>
        /// <param name="index">Zero-based index of the item to be removed</param>
        public void RemoveAt(int index) {
            PdfArray2 optArray;
            if ((index < 0) || (index >= this.List.Count)) {
                throw new IndexOutOfRangeException();
            } else {
                optArray = GetOptArray();
                optArray.RemoveAt(index);
                fieldWidget.Dictionary.PutEntry("Opt", optArray);
                this.List.RemoveAt(index);
            }
        }
        /// <summary>
        /// Removes all widget items from a collection
        /// </summary>
        public void Clear() {
            PdfArray2 optArray;
            optArray = GetOptArray();
            optArray.Clear();
            fieldWidget.Dictionary.PutEntry("Opt", optArray);
            this.List.Clear();
        }
        /// <summary>
        /// This method is used to obtain actual options array from PDF file.
        /// </summary>
        /// <returns>Existing options list.</returns>
        private PdfArray2 GetOptArray() {
            PdfArray2 result;
            if (this.fieldWidget.Dictionary.ContainsName("Opt")) {
                result = this.fieldWidget.CrossTable.WriteObject(this.fieldWidget.Dictionary.GetValue("Opt")) as PdfArray2;
            } else {
                result = new PdfArray2();
            }
            return result;
        }
        /// <summary>
        /// This method is used to obtain a pair of text and value for specified item.
        /// </summary>
        private PdfArray2 GetItemArray(PdfListWidgetItem widgetItem) {
            PdfArray2 result = new PdfArray2();
            result.Add(new PdfString(widgetItem.Value));
            result.Add(new PdfString(widgetItem.Text));
            return result;
        }
        #endregion
        #region Indexers
        /// <summary>
        /// Gets the <see cref="PdfListWidgetItem"/> at the specified index.
        /// </summary>
        public PdfListWidgetItem this[int index] {
            get {
                if (index < 0) {
                    throw new IndexOutOfRangeException();
                } else if (index < List.Count) {
                    return List[index] as PdfListWidgetItem;
                } else {
                    throw new IndexOutOfRangeException();
                }
            }
        }
        #endregion
        #region fields
        /// <summary>
        /// The field widget the collection belongs to
        /// </summary>
        private PdfChoiceWidgetFieldWidget fieldWidget;
        #endregion
    }
}
