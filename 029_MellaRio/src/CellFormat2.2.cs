using System;
using System.Drawing;
using System.Runtime.CompilerServices;

[Serializable]
internal partial class ShapeBorderEdge
{
	internal ShapeBorderEdge(ShapeBorders record)
	{
		this.record = record;
		this.ColorValue = new ColorValue2(false);
		this.ColorValue.IsSystem(true);
	}

	internal ShapeBorderEdge(ShapeBorders record, BorderEdge kind)
	{
		this.record = record;
		this.ColorValue = new ColorValue2(false);
		this.ColorValue.IsSystem(true);
		this.kind = kind;
	}

#if MELLARIO_SHEETSHAPE_UNUSED // the edge colour through its owner ShapeBorders.Shape, the cell format SheetShape (out, reached by nothing built)
	public System.Drawing.Color Color()
	{
			if (this.ColorValue.IsRelative())
			{
				return System.Drawing.Color.Black;
			}
			return this.ColorValue.ToColor(this.record.Shape.Drawing());
	}

	public void Color(System.Drawing.Color value)
	{
			if (ColorHelper.IsEmpty(value) || value == System.Drawing.Color.Black)
			{
				this.ColorValue.IsRelative(true);
			}
			else
			{
				this.ColorValue.SetMode((ColorMode)2, value.ToArgb());
			}
			this.ColorValue.ClearStops();
			if (!this.record.Shape.IsDisplayed())
			{
				this.record.Shape.IsDisplayed(true);
			}
			SheetShape shape = this.record.Shape;
			switch (this.kind)
			{
			case (BorderEdge)1:
				shape.ChangeMask(shape.ChangeMask() | 16777216u);
				break;
			case (BorderEdge)2:
				shape.ChangeMask(shape.ChangeMask() | 33554432u);
				break;
			case (BorderEdge)4:
				shape.ChangeMask(shape.ChangeMask() | 67108864u);
				break;
			case (BorderEdge)8:
				shape.ChangeMask(shape.ChangeMask() | 134217728u);
				break;
			case (BorderEdge)16:
				shape.ChangeMask(shape.ChangeMask() | 1073741824u);
				break;
			case (BorderEdge)32:
				shape.ChangeMask(shape.ChangeMask() | 536870912u);
				break;
			case (BorderEdge)63:
				shape.ChangeMask(shape.ChangeMask() | 268435456u);
				break;
			case (BorderEdge)64:
				shape.ChangeMask(shape.ChangeMask() | 2147483648u);
				break;
			}
	}
#endif

	internal BorderEdge Kind
	{
		get
		{
			return this.kind;
		}
		set
		{
			this.kind = value;
		}
	}

	public ImageLayer Pattern()
	{
			return this.pattern;
	}

#if MELLARIO_SHEETSHAPE_UNUSED // marks the change on its owner, the cell format SheetShape (out, reached by nothing built)
	public void Pattern(ImageLayer value)
	{
			this.pattern = value;
			SheetShape shape = this.record.Shape;
			if (shape == null)
			{
				return;
			}
			shape.IsDisplayed(true);
			switch (this.kind)
			{
			case (BorderEdge)1:
				shape.ChangeMask(shape.ChangeMask() | 16777216u);
				break;
			case (BorderEdge)2:
				shape.ChangeMask(shape.ChangeMask() | 33554432u);
				break;
			case (BorderEdge)4:
				shape.ChangeMask(shape.ChangeMask() | 67108864u);
				break;
			case (BorderEdge)8:
				shape.ChangeMask(shape.ChangeMask() | 134217728u);
				break;
			case (BorderEdge)16:
				shape.ChangeMask(shape.ChangeMask() | 1073741824u);
				break;
			case (BorderEdge)32:
				shape.ChangeMask(shape.ChangeMask() | 536870912u);
				break;
			case (BorderEdge)63:
				shape.ChangeMask(shape.ChangeMask() | 268435456u);
				break;
			case (BorderEdge)64:
				shape.ChangeMask(shape.ChangeMask() | 2147483648u);
				break;
			}
	}
#endif

	internal void SetPattern(ImageLayer pattern)
	{
		this.pattern = pattern;
	}

#if MELLARIO_SHEETSHAPE_UNUSED // reads the workbook of its owner, the cell format SheetShape (out, reached by nothing built)
	internal void CopyFrom(ShapeBorderEdge other)
	{
		if (other.ColorValue().Mode == (ColorMode)3 && other.record.Shape.Drawing() != this.record.Shape.Drawing())
		{
			this.ColorValue.SetMode((ColorMode)2, other.ColorValue.ToRgb(other.record.Shape.Drawing()));
		}
		else
		{
			this.ColorValue.CopyFrom(other.ColorValue);
		}
		this.pattern = other.pattern;
	}
#endif

	internal bool DiffersFromInRange(ShapeBorderEdge other, Workbook3 first, Workbook3 second)
	{
		return this.pattern == other.pattern && (this.pattern == 0 || !this.ColorValue.DiffersFrom(other.ColorValue, first, second));
	}

	internal bool DiffersFrom(ShapeBorderEdge other)
	{
		return this.pattern == other.pattern && (this.pattern == 0 || !this.ColorValue.IsDifferentFrom(other.ColorValue));
	}

	private ShapeBorders record;

	internal ColorValue2 ColorValue;

	private BorderEdge kind;

	private ImageLayer pattern;
}
