/*
 * Lazily creates and caches six drawing parts (pen, brush, stroke, font, transform and shader),
 * each built from ozw() the first time its getter runs unless a setter has already supplied one.
 * Two methods each call ozx(spec) and then loop while ozu.ouk accepts a fixed key string. They map
 * each entry name to an index through a static dictionary that is built once, then hand the entry
 * to the matching part and pass what it returns to the writer. Names that are null or not in the
 * table go to ozz(), and a few indexes go to ozy(). WriteSettings first walks attributes through
 * ozv(), turning one matching attribute into a DmlBWMode with ParseBwMode.
 */
using System.Collections.Generic;
using LanvoDex.Actions;

internal class DmlBwRenderer : ChartPartBase, IDmlRenderable
{
	/// <summary>
	/// Each of these six fields stays null until its getter runs or a setter assigns it. Setting
	/// one to null makes the next getter build a fresh default, so a getter never returns null.
	/// </summary>
	private DmlBrush brush;
	private DmlPen pen;
	private DmlFont font;
	private IConverter stroke;
	private DmlTransform transform;
	private DmlShader shader;
	public DmlBwRenderer(IBrushProvider provider)
		: base(provider)
	{
	}
	/// <summary>
	/// Returns the cached pen, or builds a DmlDefaultPen from ozw() once and keeps it for every
	/// later call.
	/// </summary>
	internal DmlPen Pen()
	{
		if (pen != null)
		{
			return pen;
		}
		pen = new DmlDefaultPen(ozw());
		return pen;
	}
	/// <summary>
	/// Replaces the cached pen, so the getter and every later read in WriteSettings use this value
	/// instead of the default.
	/// </summary>
	internal void Pen(DmlPen value)
	{
		pen = value;
	}
	public DmlBrush Brush()
	{
		if (brush != null)
		{
			return brush;
		}
		brush = new DmlSolidBrush(ozw());
		return brush;
	}
	public void Brush(DmlBrush value)
	{
		brush = value;
	}
	public IConverter Stroke()
	{
		if (stroke != null)
		{
			return stroke;
		}
		stroke = new DmlStrokeImpl(ozw());
		return stroke;
	}
	public void Stroke(IConverter value)
	{
		stroke = value;
	}
	public DmlFont Font()
	{
		if (font != null)
		{
			return font;
		}
		font = new DmlFontImpl(ozw());
		return font;
	}
	public void Font(DmlFont value)
	{
		font = value;
	}
	/// <summary>
	/// Maps a mode string to a DmlBWMode. A null string, or one that is not a key in the table,
	/// falls through to Automatic, the same result as table index 0.
	/// </summary>
	private LanvoDex.General.Paper.Drawing.Rendering.Dml.Common.DmlBWMode ParseBwMode(string mode)
	{
		string key;
		int value;
		if ((key = mode) != null)
		{
			// The table lives in a static field, so it is built on the first call with a non-null
			// mode and then reused by every later call and every instance.
			if (ActionLookupTable.StringIntTable104 == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(11)
				{
					{
						PdfNamedAction.b("\n\ndm*\bwqr", 8),
						0
					},
					{
						PdfNamedAction.b("\n\ndm*\b##9}N", 8),
						1
					},
					{
						PdfNamedAction.b("\n\ndm*\b&KLQET", 8),
						2
					},
					{
						PdfNamedAction.b("\n\ndm*\bRPJNAIET", 8),
						3
					},
					{
						PdfNamedAction.b("\n\ndm*\bORHZUXLLM", 8),
						4
					},
					{
						PdfNamedAction.b("\n\ndm*\bDCAEUB€LC{g|UIQ", 8),
						5
					},
					{
						PdfNamedAction.b("\n\ndm*\bCEJB€LC{g|uiq", 8),
						6
					},
					{
						PdfNamedAction.b("\n\ndm*\bGEDSXR~LYHBFZVTE_EUB", 8),
						7
					},
					{
						PdfNamedAction.b("\n\ndm*\bORHZZkmpUUXGI", 8),
						8
					},
					{
						PdfNamedAction.b("\n\ndm*\bYWJIco|EUB€LC{g|", 8),
						9
					},
					{
						PdfNamedAction.b("\n\ndm*\b_]Ncasr€EUB4", 8),
						10
					}
				};
				ActionLookupTable.StringIntTable104 = dictionary;
			}
			// Indexes 0 to 10 map in order to the enum members; for example, a key stored with
			// index 5 returns GrayScale and index 10 returns White.
			if (ActionLookupTable.StringIntTable104.TryGetValue(key, out value))
			{
				switch (value)
				{
				case 0:
					return LanvoDex.General.Paper.Drawing.Rendering.Dml.Common.DmlBWMode.Automatic;
				case 1:
					return LanvoDex.General.Paper.Drawing.Rendering.Dml.Common.DmlBWMode.Black;
				case 2:
					return LanvoDex.General.Paper.Drawing.Rendering.Dml.Common.DmlBWMode.BlackTextLine;
				case 3:
					return LanvoDex.General.Paper.Drawing.Rendering.Dml.Common.DmlBWMode.HighContrast;
				case 4:
					return LanvoDex.General.Paper.Drawing.Rendering.Dml.Common.DmlBWMode.Color;
				case 5:
					return LanvoDex.General.Paper.Drawing.Rendering.Dml.Common.DmlBWMode.GrayScale;
				case 6:
					return LanvoDex.General.Paper.Drawing.Rendering.Dml.Common.DmlBWMode.GrayOutline;
				case 7:
					return LanvoDex.General.Paper.Drawing.Rendering.Dml.Common.DmlBWMode.DontShow;
				case 8:
					return LanvoDex.General.Paper.Drawing.Rendering.Dml.Common.DmlBWMode.InverseGray;
				case 9:
					return LanvoDex.General.Paper.Drawing.Rendering.Dml.Common.DmlBWMode.LightGrayScale;
				case 10:
					return LanvoDex.General.Paper.Drawing.Rendering.Dml.Common.DmlBWMode.White;
				}
			}
		}
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Common.DmlBWMode.Automatic;
	}
	public DmlTransform Transform()
	{
		if (transform != null)
		{
			return transform;
		}
		transform = new DmlTransformImpl(ozw());
		return transform;
	}
	public void Transform(DmlTransform value)
	{
		transform = value;
	}
	public DmlShader Shader()
	{
		if (shader != null)
		{
			return shader;
		}
		shader = new DmlShaderImpl(ozw());
		return shader;
	}
	public void Shader(DmlShader value)
	{
		shader = value;
	}
	/// <summary>
	/// ozx(spec) runs before the loop, and each pass asks ozu.ouk with the same key string whether
	/// to continue.
	/// </summary>
	public void __n5feceb66ffc86f38d952786c(ChartSpec spec, DmlWriter writer)
	{
		ozx(spec);
		while (ozu.ouk(PdfNamedAction.b("\n\ndm*\bcasrvbFGTL묧:깲綽ᖸ", 2)))
		{
			string name;
			int value;
			// A null name skips the table entirely, and ozz() is called before moving on.
			if ((name = ozu.ouc()) == null)
			{
				ozz();
				continue;
			}
			// This table is shared and static like the one in ParseBwMode, so it is built only
			// once and then reused.
			if (ActionLookupTable.StringIntTable105 == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(11)
				{
					{
						PdfNamedAction.b("\n\ndm*\bcasrvbFGTL묧:깲綽ᖸ", 2),
						0
					},
					{
						PdfNamedAction.b("\n\ndm*\bcasrvbFGTL중:깾綿ᖬ", 2),
						1
					},
					{
						PdfNamedAction.b("\n\ndm*\bcasrvbFGTL찺:깾細ᕾ", 2),
						2
					},
					{
						PdfNamedAction.b("\n\ndm*\bcasrvbFGTL긥:깂綾ᖶ", 2),
						3
					},
					{
						PdfNamedAction.b("\n\ndm*\bcasrvbFGTL조:깄線ᕼ", 2),
						4
					},
					{
						PdfNamedAction.b("\n\ndm*\bcasrvbFGTL\uc57a:깎細ᕾ", 2),
						5
					},
					{
						PdfNamedAction.b("\n\ndm*\bcasrvbFGTL՚묥:깲綽ᖸ", 2),
						6
					},
					{
						PdfNamedAction.b("\n\ndm*\bcasrvbFGTL۞중:깾綿ᖬ", 2),
						7
					},
					{
						PdfNamedAction.b("\n\ndm*\bcasrvbFGTL.찺:깾細ᕾ", 2),
						8
					},
					{
						PdfNamedAction.b("\n\ndm*\bcasrvbFGTL=긥:깂綾ᖶ", 2),
						9
					},
					{
						PdfNamedAction.b("\n\ndm*\bcasrvbFGTL̟조:깄線ᕼ", 2),
						10
					}
				};
				ActionLookupTable.StringIntTable105 = dictionary;
			}
			// A name missing from the table is handed to ozz() rather than treated as an error.
			if (!ActionLookupTable.StringIntTable105.TryGetValue(name, out value))
			{
				ozz();
				continue;
			}
			switch (value)
			{
			// Index 0 reads through the stroke part and sends the result to writer.jfm.
			case 0:
				writer.jfm(Stroke().__n5feceb66ffc86f38d952786c(ozu));
				break;
			// The six indexes 1 to 6 all share one path: the brush reads from ozu, and its result
			// goes to the same writer method.
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
			case 6:
				writer.__n7902699be42c8a8e46fbbb45(Brush().__n5feceb66ffc86f38d952786c(ozu));
				break;
			// The transform is given both writer.__n2c624232cdd221771294dfbb() and ozv(), so it
			// writes its result itself instead of returning one.
			case 7:
				Transform().__n5feceb66ffc86f38d952786c(writer.__n2c624232cdd221771294dfbb(), ozv());
				break;
			// Indexes 8 to 10 go to ozy(), and any value outside the switch goes to ozz().
			case 8:
			case 9:
			case 10:
				ozy();
				break;
			default:
				ozz();
				break;
			}
		}
	}
	/// <summary>
	/// Works in two phases: first an attribute loop driven by ozv(), then an entry loop driven by
	/// ozu, both after ozx(spec).
	/// </summary>
	public void WriteSettings(ChartSpec spec, DmlOutputWriter writer)
	{
		ozx(spec);
		while (ozv().oum())
		{
			string attributeName = ozv().ouc();
			// Only an attribute whose name equals the string from PdfNamedAction.b is parsed into
			// a black-and-white mode; every other attribute goes to ozz().
			if (attributeName != null && attributeName == PdfNamedAction.b("", 17))
			{
				writer.__n19581e27de7ced00ff1ce50b(ParseBwMode(ozv().oue()));
			}
			else
			{
				ozz();
			}
		}
		// The second loop uses its own key string and StringIntTable106, which holds 15 entries
		// with indexes 0 to 14.
		while (ozu.ouk(PdfNamedAction.b("\n\ndm*\bcegdXQPTZduLGIKA", 17)))
		{
			string key;
			int value;
			if ((key = ozu.ouc()) == null)
			{
				ozz();
				continue;
			}
			if (ActionLookupTable.StringIntTable106 == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(15)
				{
					{
						PdfNamedAction.b("\n\ndm*\bcegdKUVXP`VQ[LDO@", 17),
						0
					},
					{
						PdfNamedAction.b("\n\ndm*\bcegdT\\[]WcMHMJG", 17),
						1
					},
					{
						PdfNamedAction.b("\n\ndm*\bcegdBXYW^fPedXS", 17),
						2
					},
					{
						PdfNamedAction.b("\n\ndm*\bcegdAY^V_eQgEKBF", 17),
						3
					},
					{
						PdfNamedAction.b("\n\ndm*\bcegdD\\[]WcMPYQ", 17),
						4
					},
					{
						PdfNamedAction.b("\n\ndm*\bcegdLZ_ZYe[ZG@BMM", 17),
						5
					},
					{
						PdfNamedAction.b("\n\ndm*\bcegdKUVXP`VQ[Y]]wkgbmghn", 17),
						6
					},
					{
						PdfNamedAction.b("\n\ndm*\bcegdA[PV^fZ|ckjuiq./", 17),
						7
					},
					{
						PdfNamedAction.b("\n\ndm*\bcegdFX]ZT~]spzq-88", 17),
						8
					},
					{
						PdfNamedAction.b("\n\ndm*\bcegdJXU[_eZrqhv}", 17),
						9
					},
					{
						PdfNamedAction.b("\n\ndm*\bcegdF`c{OR[U@MELH", 17),
						10
					},
					{
						PdfNamedAction.b("\n\ndm*\bcegdfd`Yacel}uilhf\u007fc`Wknbbb}aլixzjsۧݙֱ۟٣", 17),
						11
					},
					{
						PdfNamedAction.b("\n\ndm*\bcegdfd`Yacel}uilhf\u007fc`Wknbbb}jxzjߚյګܫ٣", 17),
						12
					},
					{
						PdfNamedAction.b("\n\ndm*\bcegdfd`Yacel}uilhf\u007fc`Wknbbb}kacYmcհ߬غ۟", 17),
						13
					},
					{
						PdfNamedAction.b("\n\ndm*\bcegdfd`Yacel}uilhf\u007fc`Wknbbb}nebWijxueԭ߱խߜݙ", 17),
						14
					}
				};
				ActionLookupTable.StringIntTable106 = dictionary;
			}
			if (!ActionLookupTable.StringIntTable106.TryGetValue(key, out value))
			{
				ozz();
				continue;
			}
			switch (value)
			{
			// Indexes 0 and 2 both read through the pen, while index 1 calls Reverse on the stroke
			// part.
			case 0:
				writer.__n19581e27de7ced00ff1ce50b(Pen().__n5feceb66ffc86f38d952786c(ozu));
				break;
			case 1:
				writer.__n19581e27de7ced00ff1ce50b(Stroke().Reverse(ozu));
				break;
			case 2:
				writer.__n19581e27de7ced00ff1ce50b(Pen().__n5feceb66ffc86f38d952786c(ozu));
				break;
			// Indexes 3 to 8 all go through the brush and the same writer method used for brushes
			// in the other loop.
			case 3:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
				writer.__n7902699be42c8a8e46fbbb45(Brush().__n5feceb66ffc86f38d952786c(ozu));
				break;
			// The font result is cast to DmlFontReference, so a result of any other type throws
			// InvalidCastException.
			case 9:
				writer.__n19581e27de7ced00ff1ce50b((DmlFontReference)Font().__n5feceb66ffc86f38d952786c(ozu));
				break;
			case 10:
				Transform().__n5feceb66ffc86f38d952786c(writer.__n2c624232cdd221771294dfbb(), ozv());
				break;
			// The two shader indexes read from ozv() instead of ozu and call two different shader
			// methods.
			case 11:
				writer.__n19581e27de7ced00ff1ce50b(Shader().__n5feceb66ffc86f38d952786c(ozv()));
				break;
			case 12:
				writer.__n19581e27de7ced00ff1ce50b(Shader().__n6b86b273ff34fce19d6b804e(ozv()));
				break;
			// Indexes 13 and 14 go to ozy(), and the default branch sends anything else to ozz().
			case 13:
			case 14:
				ozy();
				break;
			default:
				ozz();
				break;
			}
		}
	}
}
