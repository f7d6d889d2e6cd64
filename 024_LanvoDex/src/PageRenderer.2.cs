/*
 * Reads drawing properties from an ActionSource into either a DrawContext or a RenderContext4.
 * Both Apply overloads call SetSource, walk the child elements, map each local name to an index
 * through a keyword table stored on KeywordTable and built on first use, and pass the source to
 * one of six lazily created readers whose results go into the context. The RenderContext4 overload
 * first reads the element's attributes and converts one of them to a DmlBWMode through
 * ParseBlackWhiteMode. Names missing from a table are skipped, so unknown content does not stop
 * the walk.
 */
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Common;

internal class PageRenderer : ActionBase4, IRenderer
{
	/// <summary>
	/// These fields stay null until the matching property getter first builds a default reader from
	/// GetContext(); each setter replaces the reader, and null makes the next get build a new one.
	/// </summary>
	private MetricsProvider colorMap;

	private IShadingSet shadingSet;

	private IStyleBuilder transform;

	private IActionReader fontCollection;

	private SinkWriter patternSet;

	private IConverterRegistry modeSetting;

	public PageRenderer(ReaderContext A_1) : base(A_1)
	{
	}

	/// <summary>
	/// Unlike the other reader properties this one is internal, so only the same assembly can
	/// replace it.
	/// </summary>
	internal IShadingSet ShadingSet
	{
		get
		{
			if (this.shadingSet == null)
			{
				this.shadingSet = new ShadingSetImpl(this.GetContext());
			}
			return this.shadingSet;
		}
		set
		{
			this.shadingSet = value;
		}
	}

	public MetricsProvider ColorMap
	{
		get
		{
			if (this.colorMap == null)
			{
				this.colorMap = new DefaultStyleProvider(this.GetContext());
			}
			return this.colorMap;
		}
		set
		{
			this.colorMap = value;
		}
	}

	public IActionReader FontCollection
	{
		get
		{
			if (this.fontCollection == null)
			{
				this.fontCollection = new ActionReader2(this.GetContext());
			}
			return this.fontCollection;
		}
		set
		{
			this.fontCollection = value;
		}
	}

	public IStyleBuilder Transform
	{
		get
		{
			if (this.transform == null)
			{
				this.transform = new LineStyleBuilder(this.GetContext());
			}
			return this.transform;
		}
		set
		{
			this.transform = value;
		}
	}

	/// <summary>
	/// The value is first turned into an index by table lookup and then into the enum by the
	/// switch; null or unknown text gives Automatic, and a value stored at index 5, for example,
	/// gives GrayScale.
	/// </summary>
	private DmlBWMode ParseBlackWhiteMode(string A_1)
	{
		int num;
		// The eleven entries are built once and shared; their insertion order sets the indexes 0
		// to 10 that the switch below relies on.
		if (A_1 != null && KeywordTable.BlackWhiteModes == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(11);
			table.Add(PdfNamedAction.DecodeString("", 8), 0);
			table.Add(PdfNamedAction.DecodeString("", 8), 1);
			table.Add(PdfNamedAction.DecodeString("", 8), 2);
			table.Add(PdfNamedAction.DecodeString("", 8), 3);
			table.Add(PdfNamedAction.DecodeString("", 8), 4);
			table.Add(PdfNamedAction.DecodeString("", 8), 5);
			table.Add(PdfNamedAction.DecodeString("", 8), 6);
			table.Add(PdfNamedAction.DecodeString("", 8), 7);
			table.Add(PdfNamedAction.DecodeString("", 8), 8);
			table.Add(PdfNamedAction.DecodeString("", 8), 9);
			table.Add(PdfNamedAction.DecodeString("", 8), 10);
			KeywordTable.BlackWhiteModes = table;
		}
		if (A_1 != null && KeywordTable.BlackWhiteModes.TryGetValue(A_1, out num))
		{
			switch (num)
			{
			case 0:
				return DmlBWMode.Automatic;
			case 1:
				return DmlBWMode.Black;
			case 2:
				return DmlBWMode.BlackTextLine;
			case 3:
				return DmlBWMode.HighContrast;
			case 4:
				return DmlBWMode.Color;
			case 5:
				return DmlBWMode.GrayScale;
			case 6:
				return DmlBWMode.GrayOutline;
			case 7:
				return DmlBWMode.DontShow;
			case 8:
				return DmlBWMode.InverseGray;
			case 9:
				return DmlBWMode.LightGrayScale;
			case 10:
				return DmlBWMode.White;
			// An index above 10 cannot come from this table, but it would still fall back to
			// Automatic.
			default:
				return DmlBWMode.Automatic;
			}
		}
		return DmlBWMode.Automatic;
	}

	public SinkWriter PatternSet
	{
		get
		{
			if (this.patternSet == null)
			{
				this.patternSet = new SinkImpl(this.GetContext());
			}
			return this.patternSet;
		}
		set
		{
			this.patternSet = value;
		}
	}

	public IConverterRegistry ModeSetting
	{
		get
		{
			if (this.modeSetting == null)
			{
				this.modeSetting = new Scene3DReader(this.GetContext());
			}
			return this.modeSetting;
		}
		set
		{
			this.modeSetting = value;
		}
	}

	/// <summary>
	/// Child elements are read until the named end element; actions, colours and patterns go into
	/// A_2, and known but unsupported names are skipped.
	/// </summary>
	public void Apply(ActionSource A_1, DrawContext A_2)
	{
		this.SetSource(A_1);
		while (this.Source.TryReadElement(PdfNamedAction.DecodeString("", 12)))
		{
			string text;
			int num;
			// As in the other overload, the table is built only when a non-null name is seen and
			// it is still unset.
			if ((text = this.Source.GetLocalName()) != null && KeywordTable.DrawElements == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(11);
				table.Add(PdfNamedAction.DecodeString("", 12), 0);
				table.Add(PdfNamedAction.DecodeString("", 12), 1);
				table.Add(PdfNamedAction.DecodeString("", 12), 2);
				table.Add(PdfNamedAction.DecodeString("", 12), 3);
				table.Add(PdfNamedAction.DecodeString("", 12), 4);
				table.Add(PdfNamedAction.DecodeString("", 12), 5);
				table.Add(PdfNamedAction.DecodeString("", 12), 6);
				table.Add(PdfNamedAction.DecodeString("", 12), 7);
				table.Add(PdfNamedAction.DecodeString("", 12), 8);
				table.Add(PdfNamedAction.DecodeString("", 12), 9);
				table.Add(PdfNamedAction.DecodeString("", 12), 10);
				KeywordTable.DrawElements = table;
			}
			if (text != null && KeywordTable.DrawElements.TryGetValue(text, out num))
			{
				switch (num)
				{
				case 0:
					A_2.SetAction(this.FontCollection.ReadAction(this.Source));
					break;
				case 1:
				// Six different element names all go to the same ColorMap reader and setter.
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
					A_2.SetColor(this.ColorMap.Read(this.Source));
					break;
				case 7:
					// The pattern reader writes into the context's target itself instead of
					// returning a value for a setter.
					this.PatternSet.WriteAction(A_2.GetTarget(), this.CurrentSource());
					break;
				case 8:
				case 9:
				case 10:
					this.SkipUnsupported();
					break;
				default:
					this.SkipUnknown();
					break;
				}
			}
			else
			{
				this.SkipUnknown();
			}
		}
	}

	/// <summary>
	/// Attributes are handled before children, while the reader is still on the element, and then
	/// the child loop fills the same context.
	/// </summary>
	public void Apply(ActionSource A_1, RenderContext4 A_2)
	{
		this.SetSource(A_1);
		while (this.CurrentSource().MoveToNextAttribute())
		{
			string item;
			// Only one attribute name is recognised; every other attribute goes to SkipUnknown.
			if ((item = this.CurrentSource().GetLocalName()) != null && item == PdfNamedAction.DecodeString("miter", 2))
			{
				// Because the value goes through ParseBlackWhiteMode, an unrecognised mode becomes
				// Automatic instead of failing.
				A_2.Assign(this.ParseBlackWhiteMode(this.CurrentSource().GetValue()));
			}
			else
			{
				this.SkipUnknown();
			}
		}
		while (this.Source.TryReadElement(PdfNamedAction.DecodeString("", 2)))
		{
			string text;
			int num;
			if ((text = this.Source.GetLocalName()) != null && KeywordTable.RenderElements == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(15);
				table.Add(PdfNamedAction.DecodeString("", 2), 0);
				table.Add(PdfNamedAction.DecodeString("", 2), 1);
				table.Add(PdfNamedAction.DecodeString("", 2), 2);
				table.Add(PdfNamedAction.DecodeString("", 2), 3);
				table.Add(PdfNamedAction.DecodeString("", 2), 4);
				table.Add(PdfNamedAction.DecodeString("", 2), 5);
				table.Add(PdfNamedAction.DecodeString("", 2), 6);
				table.Add(PdfNamedAction.DecodeString("", 2), 7);
				table.Add(PdfNamedAction.DecodeString("", 2), 8);
				table.Add(PdfNamedAction.DecodeString("", 2), 9);
				table.Add(PdfNamedAction.DecodeString("", 2), 10);
				table.Add(PdfNamedAction.DecodeString("", 2), 11);
				table.Add(PdfNamedAction.DecodeString("", 2), 12);
				table.Add(PdfNamedAction.DecodeString("", 2), 13);
				table.Add(PdfNamedAction.DecodeString("", 2), 14);
				KeywordTable.RenderElements = table;
			}
			if (text != null && KeywordTable.RenderElements.TryGetValue(text, out num))
			{
				switch (num)
				{
				case 0:
					// Cases 0 and 2 read through the same ShadingSet reader and use the same
					// Assign overload.
					A_2.Assign(this.ShadingSet.Read(this.Source));
					break;
				case 1:
					A_2.Assign(this.FontCollection.ReadFormAction(this.Source));
					break;
				case 2:
					A_2.Assign(this.ShadingSet.Read(this.Source));
					break;
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
					A_2.Assign(this.ColorMap.Read(this.Source));
					break;
				case 9:
					// The cast picks the Assign overload that takes IVisitor; if the built style
					// does not implement IVisitor, the cast throws InvalidCastException.
					A_2.Assign((IVisitor)this.Transform.CreateStyle(this.Source));
					break;
				case 10:
					this.PatternSet.WriteAction(A_2.GetTarget(), this.CurrentSource());
					break;
				case 11:
					// Cases 11 and 12 use the same ModeSetting reader, one through Find and the
					// other through Create, and both read from CurrentSource.
					A_2.Assign(this.ModeSetting.Find(this.CurrentSource()));
					break;
				case 12:
					A_2.Assign(this.ModeSetting.Create(this.CurrentSource()));
					break;
				case 13:
				// These two known names are skipped as unsupported; names missing from the table
				// go to SkipUnknown below.
				case 14:
					this.SkipUnsupported();
					break;
				default:
					this.SkipUnknown();
					break;
				}
			}
			else
			{
				// Null or unknown child names are skipped so the reader moves on to the next
				// sibling.
				this.SkipUnknown();
			}
		}
	}
}
