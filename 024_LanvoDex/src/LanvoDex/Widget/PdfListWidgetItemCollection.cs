using System;
using System.Collections.Generic;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents a collection of PdfListWidgetItem objects.
    /// </summary>
    public class PdfListWidgetItemCollection : PdfCollection
    {
        private PdfChoiceWidgetFieldWidget _fieldWidget;

        /// <summary>
        /// Gets a PdfListWidgetItem at the specified index.
        /// </summary>
        /// <param name="index">The index of the PdfListWidgetItem.</param>
        /// <returns>A PdfListWidgetItem at the specified index.</returns>
        public PdfListWidgetItem this[int index]
        {
            get
            {
                if (index < 0 || index >= List.Count)
                    throw new IndexOutOfRangeException();
                return List[index] as PdfListWidgetItem;
            }
        }

        internal PdfListWidgetItemCollection(PdfChoiceWidgetFieldWidget fieldWidget)
        {
            _fieldWidget = fieldWidget;
        }

        /// <summary>
        /// Adds the specified PdfListWidgetItem to the collection.
        /// </summary>
        /// <param name="widgetItem">The PdfListWidgetItem object.</param>
        /// <returns>The index of the object.</returns>
        public int Add(PdfListWidgetItem widgetItem)
        {
            if (widgetItem == null)
                throw new ArgumentNullException();
            PdfArray optArray = getOptArry();
            PdfArray itemArray = createItemArray(widgetItem);
            optArray.Add(itemArray);
            _fieldWidget.Dictionary.SetOrRemove(PdfDictionary.DictionaryProperties.Opt, optArray);
            return List.Add(widgetItem);
        }

        internal int AppendItem(PdfListWidgetItem widgetItem)
        {
            if (widgetItem == null)
                throw new ArgumentNullException();

            return List.Add(widgetItem);
        }
        /// <summary>
        /// Returns an index of the PdfListWidgetItem.
        /// </summary>
        /// <param name="index">Place to insert the item.</param>
        /// <param name="widgetItem">The PdfListWidgetItem.</param>
        public void Insert(int index, PdfListWidgetItem widgetItem)
        {
            if (index < 0 || index > List.Count)
                throw new IndexOutOfRangeException();

            if (widgetItem == null)
                throw new ArgumentNullException();
            PdfArray optArray = getOptArry();
            PdfArray itemArray = createItemArray(widgetItem);
            optArray.Insert(index, itemArray);
            _fieldWidget.Dictionary.SetOrRemove(PdfDictionary.DictionaryProperties.Opt, optArray);
            List.Insert(index, widgetItem);
        }

        /// <summary>
        /// Removes the item from the collection at the specified index.
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            if (index < 0 || index >= List.Count)
                throw new IndexOutOfRangeException();
            PdfArray optArray = getOptArry();
            optArray.RemoveAt(index);
            _fieldWidget.Dictionary.SetOrRemove(PdfDictionary.DictionaryProperties.Opt, optArray);
            List.RemoveAt(index);
        }

        /// <summary>
        /// Removes all the item from the collection.
        /// </summary>
        public void Clear()
        {
            PdfArray optArray = getOptArry();
            optArray.Clear();
            _fieldWidget.Dictionary.SetOrRemove(PdfDictionary.DictionaryProperties.Opt, optArray);
            List.Clear();
        }

        private PdfArray getOptArry()
        {
            PdfArray optArray;
            if (_fieldWidget.Dictionary.HasName(PdfDictionary.DictionaryProperties.Opt))
            {
                optArray = _fieldWidget.CrossTable.ResolveReference(_fieldWidget.Dictionary.TryGetValue(PdfDictionary.DictionaryProperties.Opt)) as PdfArray;
            }
            else
            {
                optArray = new PdfArray();
            }
            return optArray;
        }

        private PdfArray createItemArray(PdfListWidgetItem widgetItem)
        {
            PdfArray itemArray = new PdfArray();
            itemArray.Add(new PdfString(widgetItem.Value));
            itemArray.Add(new PdfString(widgetItem.Text));
            return itemArray;
        }
    }
}
