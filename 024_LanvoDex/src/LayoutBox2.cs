internal partial class LayoutBox2 : FormatComparerBase
{
	internal System.Drawing.RectangleF Bounds
	{
		get
		{
			return qur;
		}
		set
		{
			qur = value;
		}
	}

	internal LayoutBox2(AttributeBag attributes) : base(attributes)
	{
		// Bounds start empty until a caller assigns them.
		qur = System.Drawing.RectangleF.Empty;
	}

	/// <summary>
	/// Opens with imh() and Bounds, renders each child in enumeration order, then closes, so every
	/// child's output falls between the two visitor calls.
	/// </summary>
	internal override void Render(IElementVisitor visitor)
	{
		visitor.__n5feceb66ffc86f38d952786c(imh(), Bounds);
		foreach (FormatComparerBase child in this)
		{
			child.__n5feceb66ffc86f38d952786c(visitor);
		}
		visitor.__ne7f6c011776e8db7cd330b54();
	}
}
