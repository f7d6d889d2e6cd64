/*
 * Holds eleven layout values (a width and ten enum settings) behind paired get and set methods,
 * and exposes some of them again under IPageLayout's names. The width setter is the only one that
 * changes its input; every other setter stores the value it is given. Clone builds a new instance
 * and copies each value through the setters. IsEqual compares two instances value by value in a
 * fixed order.
 */
using System;



internal class LayoutSettings : ICloneable, IPageLayout

{

	private double width;



	private Alignment7 palette;



	private ItemStyle theme;



	/// <summary>
	/// The constructor does not set lineStyle or brush, so they start at their enum's zero value.
	/// </summary>
	private LineStyle2 lineStyle;



	private ViewMode2 brush;



	private ArrowHead head;



	private Alignment3 alignment;



	private AlignmentMode4 unit;



	private ArrowHead flow;



	private Alignment3 anchor;



	private AlignmentMode4 scale;



	/// <summary>
	/// Starting values for a new instance; both Head and Flow begin as None.
	/// </summary>
	internal LayoutSettings()

	{

		width = 0.0;

		palette = Alignment7.Left;

		theme = ItemStyle.Default;

		head = ArrowHead.None;

		alignment = Alignment3.Left;

		unit = AlignmentMode4.Auto;

		flow = ArrowHead.None;

		anchor = Alignment3.Left;

		scale = AlignmentMode4.Auto;

	}



	public double Width()

	{

		return width;

	}



	/// <summary>
	/// Raises any value strictly between 0.0 and 1.0 to 1.0. For example, 0.4 is stored as 1.0,
	/// while 0.0, negatives and 1.5 are stored unchanged. NaN fails both comparisons and is also
	/// stored as given.
	/// </summary>
	public void Width(double value)

	{

		if (value > 0.0 && value < 1.0)

		{

			width = 1.0;

			return;

		}

		width = value;

	}



	public Alignment7 Palette()

	{

		return palette;

	}



	public void Palette(Alignment7 value)

	{

		palette = value;

	}



	public ItemStyle Theme()

	{

		return theme;

	}



	public void Theme(ItemStyle value)

	{

		theme = value;

	}



	public LineStyle2 LineStyle()

	{

		return lineStyle;

	}



	public void LineStyle(LineStyle2 value)

	{

		lineStyle = value;

	}



	public ViewMode2 Brush()

	{

		return brush;

	}



	public void Brush(ViewMode2 value)

	{

		brush = value;

	}



	public ArrowHead Head()

	{

		return head;

	}



	public void Head(ArrowHead value)

	{

		head = value;

	}



	public Alignment3 Alignment()

	{

		return alignment;

	}



	public void Alignment(Alignment3 value)

	{

		alignment = value;

	}



	public AlignmentMode4 Unit()

	{

		return unit;

	}



	public void Unit(AlignmentMode4 value)

	{

		unit = value;

	}



	public ArrowHead Flow()

	{

		return flow;

	}



	public void Flow(ArrowHead value)

	{

		flow = value;

	}



	public Alignment3 Anchor()

	{

		return anchor;

	}



	public void Anchor(Alignment3 value)

	{

		anchor = value;

	}



	public AlignmentMode4 Scale()

	{

		return scale;

	}



	public void Scale(AlignmentMode4 value)

	{

		scale = value;

	}



	/// <summary>
	/// Returns false at the first value that differs, checking in declaration order. The argument
	/// must not be null, because its getters are called without a check.
	/// </summary>
	internal bool IsEqual(LayoutSettings other)

	{

		if (Width() != other.Width())

		{

			return false;

		}

		if (Palette() != other.Palette())

		{

			return false;

		}

		if (Theme() != other.Theme())

		{

			return false;

		}

		if (LineStyle() != other.LineStyle())

		{

			return false;

		}

		if (Brush() != other.Brush())

		{

			return false;

		}

		if (Head() != other.Head())

		{

			return false;

		}

		if (Alignment() != other.Alignment())

		{

			return false;

		}

		if (Unit() != other.Unit())

		{

			return false;

		}

		if (Flow() != other.Flow())

		{

			return false;

		}

		if (Anchor() != other.Anchor())

		{

			return false;

		}

		if (Scale() != other.Scale())

		{

			return false;

		}

		if (Head() != ArrowHead.None)

		{

			return false;

		}

		if (Flow() == ArrowHead.None)

		{

			return true;

		}

		return false;

	}



	// IPageLayout's names for the same values: Offset is the width, Arrow the head, Align sets the alignment and
	// Alignment(value), the setter the interface pairs with Anchor(), sets the anchor.
	double IPageLayout.Offset()
	{
		return Width();
	}

	void IPageLayout.Offset(double value)
	{
		Width(value);
	}

	ArrowHead IPageLayout.Arrow()
	{
		return Head();
	}

	void IPageLayout.Arrow(ArrowHead value)
	{
		Head(value);
	}

	void IPageLayout.Align(Alignment3 value)
	{
		Alignment(value);
	}

	void IPageLayout.Alignment(Alignment3 value)
	{
		Anchor(value);
	}

	public object Clone()

	{

		// Starts from the constructor's defaults, and each setter call below overwrites one of
		// them with this instance's value.
		LayoutSettings obj = new LayoutSettings();

		// The stored width is never strictly between 0.0 and 1.0, so the setter's range branch is
		// skipped and the value is copied as is.
		obj.Width(Width());

		obj.Palette(Palette());

		obj.Theme(Theme());

		obj.LineStyle(LineStyle());

		obj.Brush(Brush());

		obj.Head(Head());

		obj.Alignment(Alignment());

		obj.Unit(Unit());

		obj.Flow(Flow());

		obj.Anchor(Anchor());

		obj.Scale(Scale());

		return obj;

	}

}
