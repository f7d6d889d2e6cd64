/*
 * Builds a tree of fill objects from a stream of named elements. ParseElement reads one name,
 * looks it up in a static table that is built on first use, and passes control to one of six
 * readers. Each reader takes attributes from ipq with fallback defaults, then loops over child
 * names and calls the nested readers recursively. Store and Layout are created on first access and
 * shared by every reader. Names that are not recognised go to ipu(), and a top-level miss returns
 * null.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class FillStyleReader : CssParserBase, IFillStyleReader
{
	/// <summary>
	/// Backing field for Store. It stays null until the first get or an explicit set.
	/// </summary>
	private IStyleStore store;

	private ICssParser layout;

	public FillStyleReader(ParserContext context)
		: base(context)
	{
	}

	/// <summary>
	/// Created on first get from ipr(). If it is set to null, the next get builds a new one, so
	/// callers always receive a non-null store.
	/// </summary>
	public IStyleStore Store
	{
		get
		{
			if (store == null)
			{
				store = new StyleSheetImpl(ipr());
			}
			return store;
		}
		set
		{
			store = value;
		}
	}

	/// <summary>
	/// Built on first get in the same way as Store. Only ReadColorItems uses it.
	/// </summary>
	internal ICssParser Layout
	{
		get
		{
			if (layout == null)
			{
				layout = new CssValueParser(ipr());
			}
			return layout;
		}
		set
		{
			layout = value;
		}
	}

	/// <summary>
	/// Returns null when the reader yields no name or an unknown name. In both cases ipu() runs
	/// before returning.
	/// </summary>
	public FillElement ParseElement(IElementReader reader)
	{
		int num = 17;
		int value;
		// ips(reader) runs before the name is read. The nested readers below all work through ipq
		// and never use reader directly.
		ips(reader);
		string key = reader.ᜎ();
		if (key != null)
		{
			// The table is static and filled on first use, so every instance shares it. Each key
			// maps to a case number from 0 to 5, and the switch below turns that number into a
			// reader.
			if (CssKeywordCache.usn == null)
			{
				CssKeywordCache.usn = new System.Collections.Generic.Dictionary<string, int>(6)
				{
					{
						LanvoDex.Actions.PdfNamedAction.b("", num),
						0
					},
					{
						LanvoDex.Actions.PdfNamedAction.b("", num),
						1
					},
					{
						LanvoDex.Actions.PdfNamedAction.b("", num),
						2
					},
					{
						LanvoDex.Actions.PdfNamedAction.b("", num),
						3
					},
					{
						LanvoDex.Actions.PdfNamedAction.b("", num),
						4
					},
					{
						LanvoDex.Actions.PdfNamedAction.b("", num),
						5
					}
				};
			}
			// TryGetValue leaves value at 0 on a miss. Because the switch sits inside the if, a
			// miss can never fall into case 0.
			if (CssKeywordCache.usn.TryGetValue(key, out value))
			{
				switch (value)
				{
				case 0:
					return ReadBlipFill();
				case 1:
					return ReadTileFill();
				case 2:
					return ReadEmptyFill();
				case 3:
					return ReadDefaultBrush();
				case 4:
					return ReadPathFill();
				case 5:
					return ReadBlipSource();
				}
			}
		}
		ipu();
		return null;
	}

	private BlipSource ReadBlipSource()
	{
		BlipSource blipSource = new BlipSource();
		// The result is only a wrapper around whatever Store.ᜀ reads from ipq.
		blipSource.ᜁ(Store.ᜀ(ipq));
		return blipSource;
	}

	private PathFill ReadPathFill()
	{
		int num = 12;
		PathFill pathFill = new PathFill();
		// The shade type is read as an attribute before the child loop starts.
		pathFill.ᜀ(ReadPathShadeType());
		// The loop repeats while ipq.ᜁ returns true for this name. Each pass compares the string
		// from ipq.ᜎ() against the known child names.
		while (ipq.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", num)))
		{
			string text = ipq.ᜎ();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
			{
				pathFill.ᜂ(Store.ᜀ(ipq));
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
			{
				pathFill.ᜁ(Store.ᜀ(ipq));
			}
			else
			{
				// Any child that matches neither name is passed to ipu(), and the loop continues.
				ipu();
			}
		}
		return pathFill;
	}

	private DefaultBrush ReadDefaultBrush()
	{
		return new DefaultBrush();
	}

	private EmptyFill ReadEmptyFill()
	{
		return new EmptyFill();
	}

	private TileFill ReadTileFill()
	{
		int num = 9;
		TileFill tileFill = new TileFill();
		// The flip mode and the flag are attributes, so they are read before any child. The flag
		// defaults to false when absent.
		tileFill.TileFlipMode = ReadTileFlipMode();
		tileFill.IsFlagged = ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), false);
		while (ipq.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", num)))
		{
			string text = ipq.ᜎ();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
			{
				tileFill.Items = ReadGradientStops();
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
			{
				// Both of these branches assign to Brush. If a later child matches either branch,
				// it overwrites the earlier one, so the last match wins.
				tileFill.Brush = (BrushBase)ReadOffsetFill();
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
			{
				tileFill.Brush = (BrushBase)ReadGradientFill();
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
			{
				tileFill.Transform = ReadRelativeRect();
			}
			else
			{
				ipu();
			}
		}
		return tileFill;
	}

	private GradientFill ReadGradientFill()
	{
		int num = 15;
		GradientFill gradientFill = new GradientFill();
		gradientFill.ᜀ(ReadPathShadeType());
		while (ipq.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", num)))
		{
			string text = ipq.ᜎ();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
			{
				gradientFill.ᜀ(ReadRelativeRect());
			}
			else
			{
				ipu();
			}
		}
		return gradientFill;
	}

	private RelativeRect ReadRelativeRect()
	{
		int num = 10;
		RelativeRect relativeRect = new RelativeRect();
		// Each of the four edges defaults to 0.0 when its attribute is missing. A rectangle with
		// no attributes therefore yields four zero-valued edges.
		relativeRect.ᜁ(new ColorSpaceInfo(ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), 0.0)));
		relativeRect.ᜀ(new ColorSpaceInfo(ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), 0.0)));
		relativeRect.ᜃ(new ColorSpaceInfo(ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), 0.0)));
		relativeRect.ᜂ(new ColorSpaceInfo(ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), 0.0)));
		return relativeRect;
	}

	private DmlPathShadeType ReadPathShadeType()
	{
		int num = 14;
		// An absent attribute yields string.Empty, which matches none of the names. Missing, null
		// and unknown text all end in Shape.
		string text = ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), string.Empty);
		if (text == null)
		{
			return DmlPathShadeType.Shape;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
		{
			return DmlPathShadeType.Shape;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
		{
			return DmlPathShadeType.Circle;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
		{
			return DmlPathShadeType.Rectangle;
		}
		return DmlPathShadeType.Shape;
	}

	private OffsetFill ReadOffsetFill()
	{
		int num = 18;
		OffsetFill offsetFill = new OffsetFill();
		// Both attributes are optional. They default to a 0.0 scale and false.
		offsetFill.ᜀ(new ScaleValue(ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), 0.0)));
		offsetFill.ᜀ(ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), false));
		return offsetFill;
	}

	private System.Collections.ArrayList ReadGradientStops()
	{
		int num = 19;
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		// Only the matching child name adds a stop, so an element with no matching children
		// returns an empty list. Stops keep the order in which they appear.
		while (ipq.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", num)))
		{
			string text = ipq.ᜎ();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
			{
				arrayList.Add(ReadGradientStop());
			}
			else
			{
				ipu();
			}
		}
		return arrayList;
	}

	private GradientStop ReadGradientStop()
	{
		int num = 13;
		GradientStop gradientStop = new GradientStop();
		// The position defaults to 0.0. The stop's second value comes from Store.ᜀ and is read
		// after the position.
		gradientStop.ᜀ(new ColorSpaceInfo(ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), 0.0)));
		gradientStop.ᜀ(Store.ᜀ(ipq));
		return gradientStop;
	}

	private DmlTileFlipMode ReadTileFlipMode()
	{
		int num = 19;
		// Missing, null or unknown text falls back to None, so an element without this attribute
		// is never flipped.
		string text = ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), string.Empty);
		if (text == null)
		{
			return DmlTileFlipMode.None;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
		{
			return DmlTileFlipMode.None;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
		{
			return DmlTileFlipMode.Horizontal;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
		{
			return DmlTileFlipMode.Vertical;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
		{
			return DmlTileFlipMode.HorizontalAndVertical;
		}
		return DmlTileFlipMode.None;
	}

	private BlipFill ReadBlipFill()
	{
		int num = 15;
		BlipFill blipFill = new BlipFill();
		// The int is cast to uint without a checked context, so -1 would become 4294967295. The
		// default is 0.
		blipFill.ᜀ((uint)ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), 0));
		// The bool attribute defaults to false.
		blipFill.ᜀ(ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), false));
		// The four recognised children may arrive in any order. A repeated child calls the same
		// setter again.
		while (ipq.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", num)))
		{
			string text = ipq.ᜎ();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
			{
				blipFill.ᜀ(ReadRelativeFill());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
			{
				blipFill.ᜀ(ReadRelativeRect());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
			{
				blipFill.ᜀ((FillElementBase)ReadShadeFill());
			}
			else if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
			{
				blipFill.ᜀ((FillElementBase)ReadTileFill2());
			}
			else
			{
				ipu();
			}
		}
		return blipFill;
	}

	private TileFill2 ReadTileFill2()
	{
		int num = 5;
		TileFill2 tileFill = new TileFill2();
		tileFill.ᜀ(ReadRectangleAlignment());
		tileFill.ᜀ(ReadTileFlipMode());
		// The first two values default to 1.0 and the last two to 0.0. A tile with no attributes
		// therefore keeps a factor of one and a zero shift.
		tileFill.ᜀ(new ColorSpaceInfo(ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), 1.0)));
		tileFill.ᜁ(new ColorSpaceInfo(ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), 1.0)));
		tileFill.ᜁ(ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), 0.0));
		tileFill.ᜀ(ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), 0.0));
		return tileFill;
	}

	private DmlRectangleAlignment ReadRectangleAlignment()
	{
		int num = 8;
		int value;
		// The alignment attribute defaults to string.Empty, which matches no table key and so
		// gives TopLeft.
		string key = ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), string.Empty);
		if (key == null)
		{
			return DmlRectangleAlignment.TopLeft;
		}
		if (CssKeywordCache.uso == null)
		{
			// Nine keys map to 0 to 8 in row-major order over a 3x3 grid. For example, 4 is the
			// middle row and middle column, which is Center, and 8 is BottomRight.
			CssKeywordCache.uso = new System.Collections.Generic.Dictionary<string, int>(9)
			{
				{
					LanvoDex.Actions.PdfNamedAction.b("", num),
					0
				},
				{
					LanvoDex.Actions.PdfNamedAction.b("", num),
					1
				},
				{
					LanvoDex.Actions.PdfNamedAction.b("", num),
					2
				},
				{
					LanvoDex.Actions.PdfNamedAction.b("", num),
					3
				},
				{
					LanvoDex.Actions.PdfNamedAction.b("", num),
					4
				},
				{
					LanvoDex.Actions.PdfNamedAction.b("", num),
					5
				},
				{
					LanvoDex.Actions.PdfNamedAction.b("", num),
					6
				},
				{
					LanvoDex.Actions.PdfNamedAction.b("", num),
					7
				},
				{
					LanvoDex.Actions.PdfNamedAction.b("", num),
					8
				}
			};
		}
		if (CssKeywordCache.uso.TryGetValue(key, out value))
		{
			switch (value)
			{
			case 0:
				return DmlRectangleAlignment.TopLeft;
			case 1:
				return DmlRectangleAlignment.Top;
			case 2:
				return DmlRectangleAlignment.TopRight;
			case 3:
				return DmlRectangleAlignment.Left;
			case 4:
				return DmlRectangleAlignment.Center;
			case 5:
				return DmlRectangleAlignment.Right;
			case 6:
				return DmlRectangleAlignment.BottomLeft;
			case 7:
				return DmlRectangleAlignment.Bottom;
			case 8:
				return DmlRectangleAlignment.BottomRight;
			}
		}
		// Reached on a table miss, and also on any value outside the switch. It gives the same
		// default as missing text.
		return DmlRectangleAlignment.TopLeft;
	}

	private ShadeFill ReadShadeFill()
	{
		int num = 9;
		ShadeFill shadeFill = new ShadeFill();
		// Only one child name is recognised here. Each match replaces the rectangle that a
		// previous match set.
		while (ipq.ᜁ(LanvoDex.Actions.PdfNamedAction.b("", num)))
		{
			string text = ipq.ᜎ();
			if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
			{
				shadeFill.ᜀ(ReadRelativeRect());
			}
			else
			{
				ipu();
			}
		}
		return shadeFill;
	}

	private RelativeFill ReadRelativeFill()
	{
		int num = 16;
		RelativeFill relativeFill = new RelativeFill();
		// The compression state and both string attributes are read before ReadColorItems, because
		// that method consumes the children.
		relativeFill.ᜀ(ReadCompressionState());
		relativeFill.ᜁ(ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), string.Empty));
		relativeFill.ᜀ(ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), string.Empty));
		relativeFill.ᜀ(ReadColorItems());
		return relativeFill;
	}

	private System.Collections.ArrayList ReadColorItems()
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		// The name is captured once, before the loop, so every pass checks ipq.ᜁ against the same
		// name.
		string text = ipq.ᜎ();
		while (ipq.ᜁ(text))
		{
			ColorItem item = Layout.ParseValue(ipq);
			// Null results from Layout.ParseValue are dropped, so the list can hold fewer items
			// than there are children.
			if (item != null)
			{
				arrayList.Add(item);
			}
		}
		return arrayList;
	}

	private DmlCompressionState ReadCompressionState()
	{
		int num = 13;
		// Missing, null and unrecognised values all resolve to Email. Only exact matches select
		// the other four states.
		string text = ipq.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), string.Empty);
		if (text == null)
		{
			return DmlCompressionState.Email;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
		{
			return DmlCompressionState.Email;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
		{
			return DmlCompressionState.Screen;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
		{
			return DmlCompressionState.Print;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
		{
			return DmlCompressionState.HighQualityPrint;
		}
		if (text == LanvoDex.Actions.PdfNamedAction.b("", num))
		{
			return DmlCompressionState.None;
		}
		return DmlCompressionState.Email;
	}
}
