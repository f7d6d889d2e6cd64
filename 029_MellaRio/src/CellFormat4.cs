using System;

/// <summary>
/// Holds format flags, a fill and scaled measurements.
/// </summary>
internal partial class CellFormat4
{
	#region Fields

	private ushort grbit = 3584; //Use default flag.

	internal ushort Index = 19;

	private double ftRatio = 1;

	private AlignmentMode2 fill;

	private int width;

	private int height;

	private int margin;

	private int depth;

	#endregion
	#region Properties

	/// <summary>
	/// Gets or sets the flags.
	/// </summary>
	internal ushort Flags
	{
		get { return grbit; }
		set { grbit = value; }
	}

	/// <summary>
	/// Gets or sets the fill.
	/// </summary>
	public AlignmentMode2 Fill
	{
		get { return fill; }
		set { fill = value; }
	}

	/// <summary>
	/// Gets or sets the scale.
	/// </summary>
	public double Scale
	{
		get { return this.ftRatio; }
		set { this.ftRatio = value; }
	}

	/// <summary>
	/// Gets or sets the width.
	/// </summary>
	public double Width
	{
		get
		{
			return width / 1000d;
		}
		set
		{
			width = (int)(value * 1000d + 0.5);
		}
	}

	/// <summary>
	/// Gets or sets the height.
	/// </summary>
	public double Height
	{
		get
		{
			return height / 1000d;
		}
		set
		{
			height = (int)(value * 1000d + 0.5);
		}
	}

	/// <summary>
	/// Gets or sets the depth.
	/// </summary>
	public double Depth
	{
		get
		{
			return depth / 1000d;
		}
		set
		{
			depth = (int)(value * 1000d + 0.5);
		}
	}

	/// <summary>
	/// Gets or sets the margin.
	/// </summary>
	public double Margin
	{
		get
		{
			return margin / 1000d;
		}
		set
		{
			margin = (int)(value * 1000d + 0.5);
		}
	}

	/// <summary>
	/// Gets or sets the 0x800 flag.
	/// </summary>
	internal bool IsLocked
	{
		get { return (grbit & 0x800) != 0; }
		set
		{
			if (value)
			{
				grbit = (ushort)(grbit | 0x800);
			}
			else
			{
				grbit = (ushort)(grbit & -2049);
			}
		}
	}

	/// <summary>
	/// Gets or sets the 0x400 flag.
	/// </summary>
	internal bool IsItalic
	{
		get { return (grbit & 0x400) != 0; }
		set
		{
			if (value)
			{
				grbit = (ushort)(grbit | 0x400);
			}
			else
			{
				grbit = (ushort)(grbit & -0x401);
			}
		}
	}

	/// <summary>
	/// Gets or sets the 0x200 flag.
	/// </summary>
	internal bool IsWrapped
	{
		get { return (grbit & 0x200) != 0; }
		set
		{
			if (value)
			{
				grbit = (ushort)(grbit | 0x200);
			}
			else
			{
				grbit = (ushort)(grbit & -513);
			}
		}
	}

	#endregion

	/// <summary>
	/// Copy 
	/// </summary>
	/// <param name="source"></param>
	internal void CopyFrom(CellFormat4 source)
	{
		grbit = source.grbit;
		fill = source.fill;
		ftRatio = source.ftRatio;
		Index = source.Index;
		width = source.width;
		height = source.height;
		depth = source.depth;
		margin = source.margin;
	}
}
