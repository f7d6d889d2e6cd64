internal partial class PositionedElement : spr318
{
	internal System.Drawing.RectangleF Bounds
	{
		get
		{
			return qfz;
		}
		set
		{
			qfz = value;
		}
	}

	internal PositionedElement(spr3924 owner) : base(owner)
	{
		qfz = System.Drawing.RectangleF.Empty;
	}

	/// <summary>
	/// Visits this element with hxi() and its Bounds, then each child in order, then sends the
	/// visitor's closing call; Bounds is Empty unless it was set.
	/// </summary>
	internal override void Accept(spr776 visitor)
	{
		visitor.__n5feceb66ffc86f38d952786c(hxi(), Bounds);
		foreach (spr318 child in this)
		{
			child.__n5feceb66ffc86f38d952786c(visitor);
		}
		visitor.__ne7f6c011776e8db7cd330b54();
	}
}
