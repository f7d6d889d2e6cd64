/*
 * Renders an XML chart document by saving it to a memory stream, finding the chart element under
 * the root, and handing the first recognised part element to one of four readers. The readers are
 * created lazily and share one resource-bag context. The chosen reader's document is laid out at
 * the page size, measured, scaled and converted to the requested units. While dispatching, the
 * renderer records whether the part is a painted one, and Render uses that flag to pick the
 * scaling mode and to decide whether bounds are applied.
 */
using System.Drawing;
using System.IO;
using System.Xml;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class SvgRenderer
{
	private readonly ActionContext context;

	private ChartPartWriter parser;

	private Painter painter;

	private Loader loader;

	private ActionResolver writer;

	/// <summary>
	/// Set by ReadChartDocument just before it returns a document; only painted parts set it to
	/// true. Render reads it only after ReadDocument, so that order must hold.
	/// </summary>
	private bool scaleToTarget;

	private XmlDocumentReader reader;

	public SvgRenderer(IThemeResolver themeResolver, FontFactory2 fontFactory, IEffectsRenderer effectsRenderer)
	{
		ResourceBag bag = new ResourceBag();
		bag.Register(themeResolver);
		bag.Register(fontFactory);
		bag.Register(effectsRenderer);
		context = bag;
	}

	/// <summary>
	/// This and the next three properties create their reader on first use from the shared context.
	/// Assigning null makes the next access create a new one.
	/// </summary>
	internal Painter Painter
	{
		get
		{
			if (painter == null)
			{
				painter = new Painter(context);
			}
			return painter;
		}
		set
		{
			painter = value;
		}
	}

	internal ActionResolver Writer
	{
		get
		{
			if (writer == null)
			{
				writer = new ActionResolver(context);
			}
			return writer;
		}
		set
		{
			writer = value;
		}
	}

	internal ChartPartWriter Parser
	{
		get
		{
			if (parser == null)
			{
				parser = new ChartPartWriter(context);
			}
			return parser;
		}
		set
		{
			parser = value;
		}
	}

	internal Loader Loader
	{
		get
		{
			if (loader == null)
			{
				loader = new Loader(context);
			}
			return loader;
		}
		set
		{
			loader = value;
		}
	}

	/// <summary>
	/// Returns null when there is no chart element under the root or no recognised part container
	/// child.
	/// </summary>
	public RenderResult Render(XmlDocument document, SizeF size, RectangleF bounds, PsUnits units)
	{
		RenderResult result;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			XmlHelper.SaveXml(document, memoryStream);
			memoryStream.Seek(0L, SeekOrigin.Begin);
			// Replaces the reader field that ReadDocument and ReadChartDocument consume.
			reader = new XmlDocumentReader(memoryStream);
			PdfDocument2 chart = ReadDocument();
			if (chart != null)
			{
				RenderContext2 renderContext = new RenderContext2(context);
				renderContext.SetPageSize(size);
				LayoutElement2 element = (LayoutElement2)chart.Layout(renderContext);
				RectangleF imageBox = MeasureBounds(element);
				result = new RenderResult(element, imageBox);
				// Non-painted parts are scaled from the root element's size, converted from EMU to
				// points, against the target size. Painted parts are scaled directly to the size.
				if (!scaleToTarget)
				{
					GraphicElement graphic = chart.GetRootElement();
					float width = (float)UnitConverter.EmuToPoints(graphic.Width);
					float height = (float)UnitConverter.EmuToPoints(graphic.Height);
					result.ScaleBy(width, height, size);
				}
				else
				{
					result.Scale(size);
				}
				result.ApplyUnits(units);
				// The bounds are applied only to non-painted parts.
				if (!scaleToTarget)
				{
					result.Bounds(bounds);
				}
				return result;
			}
		}
		return null;
	}

	private RectangleF MeasureBounds(LayoutElement2 element)
	{
		BoundsMeasurer measurer = new BoundsMeasurer();
		return measurer.MeasureBounds(element);
	}

	private PdfDocument2 ReadDocument()
	{
		// Root children other than the chart element are skipped, and scanning continues.
		while (reader.ReadUntilElement(StringTable.RootElement))
		{
			string name;
			if ((name = reader.LocalName()) != null && name == StringTable.ChartElement)
			{
				return ReadChartDocument();
			}
			reader.SkipCurrent();
		}
		return null;
	}

	private PdfDocument2 ReadChartDocument()
	{
		// Advances until MoveToNextElement returns false before searching for part containers.
		while (reader.MoveToNextElement())
		{
		}
		while (reader.ReadUntilElement(StringTable.PartContainer))
		{
			string name;
			if ((name = reader.LocalName()) != null)
			{
				if (name == StringTable.PaintedPart || name == StringTable.PaintedPartAlt)
				{
					scaleToTarget = true;
					return Painter.ReadDocument(reader);
				}
				if (name == StringTable.ActionPart)
				{
					scaleToTarget = false;
					return Writer.Read(reader);
				}
				if (name == StringTable.ParsedPart)
				{
					scaleToTarget = false;
					return Parser.ReadPart(reader);
				}
				if (name == StringTable.LoadedPart)
				{
					scaleToTarget = false;
					return Loader.Load(reader);
				}
				if (name == StringTable.NestedPart || name == StringTable.NestedPartAlt)
				{
					scaleToTarget = false;
					// Nested parts go through the painter's nested reader but still leave
					// scaleToTarget false.
					return Painter.GetNestedReader().Read(reader);
				}
				if (name == StringTable.ShapePart || name == StringTable.ShapePartAlt)
				{
					scaleToTarget = false;
					return Painter.ReadElement(reader);
				}
			}
			// Unrecognised or unnamed elements are skipped, so only the first matching part is
			// read.
			reader.SkipCurrent();
		}
		return null;
	}
}
