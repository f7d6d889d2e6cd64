using System;
using LanvoDex.Actions;

namespace LanvoDex.Widget
{
	/// <summary>
	/// Represents the collection of the <see cref="PdfButtonWidgetWidgetItem"/>
	/// </summary>
	public class PdfButtonWidgetItemCollection : PdfCollection
	{

		/// <summary>
		/// Gets the <see cref="PdfButtonWidgetWidgetItem"/> with the specified index.
		/// </summary>
		public PdfButtonWidgetWidgetItem this[int index]
		{
			get
			{
				if (index < 0)

				{

					throw new IndexOutOfRangeException(PdfNamedAction.DecodeString("", 13));
				}
				if (index >= Count)
				{
					throw new IndexOutOfRangeException(PdfNamedAction.DecodeString("", 13));
				}
				return List[index] as PdfButtonWidgetWidgetItem;
			}
		}
		/// <summary>
		/// Adds the specified widget.
		/// </summary>
		/// <param name="widget">The widget.</param>
		internal void AddItem(PdfButtonWidgetWidgetItem widget)
		{
			if (widget == null)
				throw new NullReferenceException(PdfNamedAction.DecodeString("", 19));
			List.Add(widget);
		}
	}
}
