using System;

namespace LanvoDex.Widget
{
	/// <summary>
	/// Represents a collection of the <see cref="PdfTexBoxWidgetItem"/> objects.
	/// </summary>
	public class PdfTextBoxWidgetItemCollection
		: PdfCollection
	{
		#region Indexers

		/// <summary>
		/// Gets <see cref="PdfTexBoxWidgetItem"/> at the specified index.
		/// </summary>
		public PdfTexBoxWidgetItem this[int index]
		{
			get {
				if (index < 0) {
					throw new IndexOutOfRangeException();
				} else if (index < this.Count) {
          return this.List[index] as PdfTexBoxWidgetItem;
				} else {
					throw new IndexOutOfRangeException();
				}
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Adds a new item to the collection.
		/// </summary>
		/// <param name="TexBoxWidgetItem">The item to be added.</param>
		internal void AddItem(PdfTexBoxWidgetItem TexBoxWidgetItem)
		{
			if (TexBoxWidgetItem == null) {
				throw new NullReferenceException();
			} else {
				this.List.Add(TexBoxWidgetItem);
			}
		}
		#endregion
	}

	/// <summary>
	/// Represents a widget item of a text box field widget.
	/// </summary>
	public class PdfTexBoxWidgetItem
		: PdfFieldWidgetItem
	{
		/// <summary>
		/// Initializes a new instance of the PdfTexBoxWidgetItem class
		/// </summary>
		/// <param name="parent">The parent field of the widget item</param>
		/// <param name="index">The zero-based index of the widget item</param>
		/// <param name="widgetDictionary">The widget dictionary the widget item 
		/// consist of</param>
		internal PdfTexBoxWidgetItem(PdfStyledFieldWidget parent, int index, PdfObjectDictionary widgetDictionary)
			: base(parent, index, widgetDictionary)
		{
		}
	}
}
