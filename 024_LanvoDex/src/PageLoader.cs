/*
 * Reads one shape element from an ActionSource into a new ShapeProperties. LoadPage checks the
 * current element's local name against three decoded names and, on a match, calls ReadShape.
 * ReadShape walks the child elements, maps each child's local name to an index through a keyword
 * table built on first use, and passes the source to one of four lazily created readers whose
 * results are stored on the shape. Any exception raised while reading makes LoadPage return null
 * instead of a partly filled shape.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Common;

internal partial class PageLoader : ActionBase4, IPageCache
{
	/// <summary>
	/// Each reader field stays null until its property is first read; the getter then builds a
	/// default reader from GetContext(), and the setter can swap in another implementation or reset
	/// it to null.
	/// </summary>
	private PageRenderer renderOptions;

	private IResourceTableReader resources;

	private ITextSink fontTable;

	private IActionReader colorTable;

	public PageLoader(ReaderContext A_1) : base(A_1)
	{
	}

	public IResourceTableReader Resources
	{
		get
		{
			if (this.resources == null)
			{
				this.resources = new ResourceTable(this.GetContext());
			}
			return this.resources;
		}
		set
		{
			this.resources = value;
		}
	}

	public PageRenderer RenderOptions
	{
		get
		{
			if (this.renderOptions == null)
			{
				this.renderOptions = new PageRenderer(this.GetContext());
			}
			return this.renderOptions;
		}
		set
		{
			this.renderOptions = value;
		}
	}

	public ITextSink FontTable
	{
		get
		{
			if (this.fontTable == null)
			{
				this.fontTable = new DmlTextStyleReader(this.GetContext());
			}
			return this.fontTable;
		}
		set
		{
			this.fontTable = value;
		}
	}

	public IActionReader ColorTable
	{
		get
		{
			if (this.colorTable == null)
			{
				this.colorTable = new ActionReader2(this.GetContext());
			}
			return this.colorTable;
		}
		set
		{
			this.colorTable = value;
		}
	}

	/// <summary>
	/// SetSource must run first so that Source and the sub-readers work on A_1; the result is null
	/// when the name is null or does not match.
	/// </summary>
	public ShapeProperties LoadPage(ActionSource A_1)
	{
		ShapeProperties shapeProperties = null;
		string item;
		this.SetSource(A_1);
		try
		{
			if ((item = A_1.GetLocalName()) != null && (item == PdfNamedAction.DecodeString("Zapfino", 2) || item == PdfNamedAction.DecodeString("", 2) || item == PdfNamedAction.DecodeString("", 2)))
			{
				this.ReadShape();
				shapeProperties = this.shape;
			}
		}
		catch (Exception)
		{
			// Any failure from a sub-reader lands here, so callers only ever see a complete shape
			// or null.
			shapeProperties = null;
		}
		return shapeProperties;
	}

	private void ReadShape()
	{
		// A fresh shape on each call keeps one LoadPage result from leaking into the next.
		this.shape = new ShapeProperties();
		// The parent name is captured before the loop so TryReadElement stops at the end of this
		// element rather than at a child's end.
		string parent = this.Source.GetLocalName();
		while (this.Source.TryReadElement(parent))
		{
			string item = this.Source.GetLocalName();
			int num;
			// The name table is built once, the first time a non-null name appears, and is then
			// shared through KeywordTable by later calls.
			if (item != null && KeywordTable.ShapeElements == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(7);
				table.Add(PdfNamedAction.DecodeString("", 12), 0);
				table.Add(PdfNamedAction.DecodeString("", 12), 1);
				table.Add(PdfNamedAction.DecodeString("", 12), 2);
				table.Add(PdfNamedAction.DecodeString("", 12), 3);
				table.Add(PdfNamedAction.DecodeString("", 12), 4);
				table.Add(PdfNamedAction.DecodeString("", 12), 5);
				table.Add(PdfNamedAction.DecodeString("", 12), 6);
				KeywordTable.ShapeElements = table;
			}
			if (item != null && KeywordTable.ShapeElements.TryGetValue(item, out num))
			{
				switch (num)
				{
				case 0:
					// The shape itself is passed as the RenderContext4, so the renderer reads
					// attributes and child elements straight into it.
					this.RenderOptions.Apply(this.Source, (RenderContext4)this.shape);
					break;
				case 1:
					this.shape.SetFill(this.Resources.Read(this.Source));
					break;
				case 2:
					this.shape.SetText(this.FontTable.ParseRuns(this.Source));
					break;
				// This case needs FontTable to be a DmlTextStyleReader; if another ITextSink was
				// assigned, the cast throws and LoadPage returns null.
				case 3:
					// The style is created on demand here and in case 4, so either element may
					// come first and both write to the same style.
					if (this.shape.GetStyle() == null)
					{
						this.shape.SetStyle(new ShapeStyle());
					}
					((DmlTextStyleReader)this.FontTable).ApplyRunStyle(this.Source, this.shape.GetStyle().GetRunStyle(), PdfNamedAction.DecodeString("", 12));
					break;
				case 4:
					if (this.shape.GetStyle() == null)
					{
						this.shape.SetStyle(new ShapeStyle());
					}
					this.shape.GetStyle().SetContent(this.ColorTable.ReadFormAction(this.Source));
					break;
				case 5:
				// These two known names are skipped as unsupported, apart from names absent from
				// the table.
				case 6:
					this.SkipUnsupported();
					break;
				default:
					this.SkipUnknown();
					break;
				}
			}
			else
			{
				// Null names and names not in the table are skipped so the loop can move on to the
				// next sibling.
				this.SkipUnknown();
			}
		}
	}
}
