using System;
using System.Collections.Generic;

namespace LanvoDex.Widget
{
    /// <summary>
    /// Represents a collection of <see cref="T:LanvoDex.Widget.PdfListWidgetItem"/> objects
    /// </summary>
    public class PdfListWidgetItemCollection : PdfCollection
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="T:LanvoDex.Widget.PdfListWidgetItemCollection"/> class.
        /// </summary>
        internal PdfListWidgetItemCollection(PdfChoiceWidgetFieldWidget widget)
        {
            this.widget = widget;
        }

        #endregion

        #region Indexers

        /// <summary>
        /// Gets a <see cref="T:LanvoDex.Widget.PdfListWidgetItem"/> at the specified index.
        /// </summary>
        /// <value></value>
        public PdfListWidgetItem this[int index]
        {
            get
            {
                if (!(index >= 0 && index < this.List.Count))
                {
                    throw new IndexOutOfRangeException(StringsResource.index_out_of_range);
                }
                return this.List[index] as PdfListWidgetItem;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds the specified item to the collection.
        /// </summary>
        /// <param name="widgetItem">A <see cref="T:LanvoDex.Widget.PdfListWidgetItem"/> that represents the item to add to the collection.</param>
        /// <returns>The position into which the new element was inserted.</returns>
        public int Add(PdfListWidgetItem widgetItem)
        {
            if (widgetItem == null)
            {
                throw new ArgumentNullException("widgetItem");
            }

            PdfArray options = GetOptionArray();
            PdfArray optionItem = GetOptionItem(widgetItem);

            options.Add(optionItem);
            this.widget.Dictionary.SetProperty("Opt", options);

            return this.List.Add(widgetItem);
        }

        /// <summary>
        /// Adds the specified item to the collection without changing the option array.
        /// </summary>
        /// <param name="widgetItem">A <see cref="T:LanvoDex.Widget.PdfListWidgetItem"/> that represents the item to add.</param>
        /// <returns>The position into which the new element was inserted.</returns>
        internal int AppendItem(PdfListWidgetItem widgetItem)
        {
            if (widgetItem == null)
            {
                throw new ArgumentNullException("widgetItem");
            }

            return this.List.Add(widgetItem);
        }

        /// <summary>
        /// Inserts the specified item to the collection.
        /// </summary>
        /// <param name="index">The zero-based index location where item should be inserted.</param>
        /// <param name="widgetItem">A <see cref="T:LanvoDex.Widget.PdfListWidgetItem"/> that represents the item to insert.</param>
        public void Insert(int index, PdfListWidgetItem widgetItem)
        {
            if (!(index >= 0 && index <= this.List.Count))
            {
                throw new IndexOutOfRangeException(StringsResource.index_out_of_range);
            }
            if (widgetItem == null)
            {
                throw new ArgumentNullException("widgetItem");
            }

            PdfArray options = GetOptionArray();
            PdfArray optionItem = GetOptionItem(widgetItem);

            options.Insert(index, optionItem);
            this.widget.Dictionary.SetProperty("Opt", options);

            this.List.Insert(index, widgetItem);
        }

        /// <summary>
        /// Removes the item at the specified index number in the collection.
        /// </summary>
        /// <param name="index">The zero-based index number of the item in the collection array.</param>
        public void RemoveAt(int index)
        {
            if (index < 0 || index >= this.List.Count)
            {
                throw new IndexOutOfRangeException(StringsResource.index_out_of_range);
            }

            PdfArray options = GetOptionArray();

            options.RemoveAt(index);
            this.widget.Dictionary.SetProperty("Opt", options);

            this.List.RemoveAt(index);
        }

        /// <summary>
        /// Removes all the items in the collection.
        /// </summary>
        public void Clear()
        {
            PdfArray options = GetOptionArray();
            options.Clear();
            this.widget.Dictionary.SetProperty("Opt", options);
            this.List.Clear();
        }

        /// <summary>
        /// Gets the Option array.
        /// </summary>
        /// <value>The Options array.</value>
        private PdfArray GetOptionArray()
        {
            PdfArray array;

            if (this.widget.Dictionary.ContainsKey("Opt"))
            {
                array = widget.CrossTable.ResolveObject(this.widget.Dictionary["Opt"]) as PdfArray;
            }
            else
            {
                array = new PdfArray();
            }
            return array;
        }

        private PdfArray GetOptionItem(PdfListWidgetItem widgetItem)
        {
            PdfArray optionItem = new PdfArray();

            if (widgetItem.Value != String.Empty)
            {
                optionItem.Add(new PdfString(widgetItem.Value));
            }
            else if (widgetItem.Text != String.Empty)
            {
                optionItem.Add(new PdfString(widgetItem.Text));
            }

            return optionItem;
        }

        #endregion

        #region Fields

        private PdfChoiceWidgetFieldWidget widget;

        #endregion
    }
}
