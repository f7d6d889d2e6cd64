internal partial class ShapeFormat3
{
	private CellStyle9 cellStyle;

	internal ShapeFormat3(CellStyle9 style)
	{
		cellStyle = style;
	}

	/// <summary>
	/// Every property below reads or writes through Store, which is resolved from cellStyle on each
	/// access, and the numbers passed to it are the property keys.
	/// </summary>
	internal PropertyTable Store
	{
		get
		{
			return cellStyle.GetView().atyx();
		}
	}

	/// <summary>
	/// The default is true unless the style's source kind is 8 or 24, in which case it is false;
	/// the setter writes key 511 whatever the source.
	/// </summary>
	public bool Visible
	{
		get
		{
			bool defaultValue = true;
			if (cellStyle != null)
			{
				RecordKind kind = cellStyle.Source();
				if (kind == (RecordKind)8 || kind == (RecordKind)24)
				{
					defaultValue = false;
				}
			}
			return Store.axoa(511, 3, defaultValue);
		}
		set
		{
			Store.axnz(511, 3, value);
		}
	}

	/// <summary>
	/// Stored codes 1 to 4 map in reverse to FlagKind 4 to 1, and 0 or any unknown code reads as
	/// FlagKind 0. The setter removes key 461 for FlagKind 0 or any unmapped value instead of
	/// storing 0, so an absent key and 0 read the same.
	/// </summary>
	public FlagKind Alignment
	{
		get
		{
			int code = Store.axnz(461, 0);
			switch (code)
			{
			case 0:
				return (FlagKind)0;
			case 1:
				return (FlagKind)4;
			case 2:
				return (FlagKind)3;
			case 3:
				return (FlagKind)2;
			case 4:
				return (FlagKind)1;
			default:
				return (FlagKind)0;
			}
		}
		set
		{
			cellStyle.MarkChanged((CellFlags)4294967296L);
			int code = 0;
			switch (value)
			{
			case (FlagKind)1:
				code = 4;
				break;
			case (FlagKind)2:
				code = 3;
				break;
			case (FlagKind)3:
				code = 2;
				break;
			case (FlagKind)4:
				code = 1;
				break;
			}
			if (code != 0)
			{
				Store.axoa(461, (DefaultKey)0, code);
			}
			else
			{
				Store.axny(461);
			}
		}
	}

	internal bool HasFill
	{
		get
		{
			return Store.axod(448);
		}
	}

	/// <summary>
	/// Colors that ColorHelper.adjm accepts read as black. The setter also forces Visible to true
	/// so that a newly set fill is drawn.
	/// </summary>
	public System.Drawing.Color FillColor
	{
		get
		{
			System.Drawing.Color color = Store.axoa(448, System.Drawing.Color.Black);
			if (ColorHelper.adjm(color))
			{
				return System.Drawing.Color.Black;
			}
			return color;
		}
		set
		{
			cellStyle.MarkChanged((CellFlags)34359738368L);
			Store.axoa(448, (DefaultKey)1, value);
			Visible = true;
		}
	}

	public System.Drawing.Color LineColor
	{
		get
		{
			return Store.axoa(450, System.Drawing.Color.White);
		}
		set
		{
			Store.axoa(450, (DefaultKey)1, value);
		}
	}

	/// <summary>
	/// Stored code 2 serves two kinds, which key 471 tells apart: a value of 1 gives kind 5,
	/// anything else gives kind 7. The setter clears 471 first and writes it again only for kind 5,
	/// so that moving from 5 to 7 leaves no stale marker. Kind 6 removes key 462, and kind 0 writes
	/// 6, which reads back through the default case as kind 0.
	/// </summary>
	public AlignmentKind6 Anchor
	{
		get
		{
			int code = Store.axnz(462, 0);
			switch (code)
			{
			case 0:
				return (AlignmentKind6)6;
			case 2:
				if (Store.axnz(471, 0) != 1)
				{
					return (AlignmentKind6)7;
				}
				return (AlignmentKind6)5;
			case 7:
				return (AlignmentKind6)3;
			case 8:
				return (AlignmentKind6)1;
			case 9:
				return (AlignmentKind6)4;
			case 10:
				return (AlignmentKind6)2;
			default:
				return (AlignmentKind6)0;
			}
		}
		set
		{
			cellStyle.MarkChanged((CellFlags)549755813888L);
			int code = 0;
			Store.axny(471);
			switch (value)
			{
			case (AlignmentKind6)0:
				code = 6;
				break;
			case (AlignmentKind6)1:
				code = 8;
				break;
			case (AlignmentKind6)2:
				code = 10;
				break;
			case (AlignmentKind6)3:
				code = 7;
				break;
			case (AlignmentKind6)4:
				code = 9;
				break;
			case (AlignmentKind6)5:
				Store.axoa(471, (DefaultKey)0, 1);
				code = 2;
				break;
			case (AlignmentKind6)6:
				code = 0;
				break;
			case (AlignmentKind6)7:
				code = 2;
				break;
			}
			if (code != 0)
			{
				Store.axoa(462, (DefaultKey)0, code);
			}
			else
			{
				Store.axny(462);
			}
		}
	}

	/// <summary>
	/// Transparency is the complement of Opacity, which is stored as a float under key 449 with a
	/// default of 1, so transparency defaults to 0. Setting 0.25 stores 0.75.
	/// </summary>
	public double Transparency
	{
		get
		{
			return 1.0 - Opacity;
		}
		set
		{
			cellStyle.MarkChanged((CellFlags)34359738368L);
			Opacity = 1.0 - value;
		}
	}

	internal double Opacity
	{
		get
		{
			return Store.axoa(449, 1f);
		}
		set
		{
			Store.axnz(449, (float)value);
		}
	}

	internal bool ReadFlag(FlagKey key)
	{
		return Store.axnz((ushort)key);
	}

	/// <summary>
	/// Always reads 17 and ignores writes.
	/// </summary>
	internal AlignmentCode Reserved
	{
		get
		{
			return (AlignmentCode)17;
		}
		set
		{
		}
	}

	/// <summary>
	/// Width is stored as an integer that is 12700 times the returned value, so the default 9525
	/// reads as 0.75. When the format check passes and Fill is set, the default comes from the fill
	/// instead. The setter rounds half up: 1.0 becomes 12700.5, which is stored as 12700.
	/// </summary>
	public double LineWidth
	{
		get
		{
			int defaultWidth = 9525;
			if (cellStyle.GetFormat().rdq().aczl() && cellStyle.Fill != null)
			{
				defaultWidth = cellStyle.Fill.aqeb(cellStyle);
			}
			return Store.axnz(459, defaultWidth) / 12700f;
		}
		set
		{
			cellStyle.MarkChanged((CellFlags)1073741824L);
			Store.axoa(459, (DefaultKey)0, (int)(value * 12700.0 + 0.5));
		}
	}

	/// <summary>
	/// The begin arrow uses keys 464, 466 and 467 and the end arrow uses 465, 468 and 469, all
	/// stored as ints defaulting to 0; these setters do not mark the style as changed.
	/// </summary>
	internal AlignmentKind7 BeginStyle
	{
		get
		{
			return (AlignmentKind7)Store.axnz(464, 0);
		}
		set
		{
			Store.axoa(464, (DefaultKey)0, (int)value);
		}
	}

	internal ArrowWidth BeginWidth
	{
		get
		{
			return (ArrowWidth)Store.axnz(466, 0);
		}
		set
		{
			Store.axoa(466, (DefaultKey)0, (int)value);
		}
	}

	internal AngleValue BeginLength
	{
		get
		{
			return (AngleValue)Store.axnz(467, 0);
		}
		set
		{
			Store.axoa(467, (DefaultKey)0, (int)value);
		}
	}

	internal AlignmentKind7 EndStyle
	{
		get
		{
			return (AlignmentKind7)Store.axnz(465, 0);
		}
		set
		{
			Store.axoa(465, (DefaultKey)0, (int)value);
		}
	}

	internal ArrowWidth EndWidth
	{
		get
		{
			return (ArrowWidth)Store.axnz(468, 0);
		}
		set
		{
			Store.axoa(468, (DefaultKey)0, (int)value);
		}
	}

	internal AngleValue EndLength
	{
		get
		{
			return (AngleValue)Store.axnz(469, 0);
		}
		set
		{
			Store.axoa(469, (DefaultKey)0, (int)value);
		}
	}
}
