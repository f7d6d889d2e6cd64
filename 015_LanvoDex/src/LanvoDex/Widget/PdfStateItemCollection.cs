namespace LanvoDex.Widget
{
	using System;

	using LanvoDex.Actions;

	/// <summary>
	/// Represents a collection of check box items.
	/// </summary>
	public class PdfStateItemCollection : PdfCollection
	{
		/// <summary>
		/// Gets the check box item by index.
		/// </summary>
		public PdfStateWidgetItem this[int index]
		{
			get
			{
				if (index < 0)
					throw new IndexOutOfRangeException("$(3)");
				if (index >= this.Count)
					throw new IndexOutOfRangeException("$(3)");
				return this.List[index] as PdfCheckBoxWidgetWidgetItem;
			}
		}

		internal int IndexOfItem(PdfStateWidgetItem item)
		{
			return this.List.IndexOf((object)item);
		}

		internal void AddItem(PdfStateWidgetItem item)
		{
			if (item == null)
				throw new NullReferenceException("$(6)");
			this.List.Add((object)item);
		}
	}
}
