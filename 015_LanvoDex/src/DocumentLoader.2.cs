/*
 * Turns an XmlDocument into a PageTransform. Load copies the document into a memory stream and
 * reads the first recognised root element. It hands that element's content to one of four lazily
 * created readers that share the ActionContext built in the constructor. The resulting tree is
 * rendered at the page size and its bounds are measured. The page is then scaled either to those
 * bounds or to the size reported by the root's context, and finally converted to the target units.
 */
using System.Drawing;
using System.IO;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class DocumentLoader
{
	private readonly ActionContext context;

	private DmlChartSerializer images;

	private ActionBuilder2 canvas;

	private ThemePartReader forms;

	private NamedActionHandler content;

	/// <summary>
	/// ReadContent sets this according to which reader handled the element, and Load reads it
	/// afterwards. It only holds a meaningful value after ReadRoot has run in the same Load call.
	/// </summary>
	private bool fitToBounds;

	private InternalXmlContentReader reader;

	public DocumentLoader(IThemeResolver themeResolver, IDocumentLoader documentLoader, IWarningReporter warningReporter)
	{
		ThemedNode node = new ThemedNode();
		node.Source = themeResolver;
		node.Data = documentLoader;
		node.Theme = warningReporter;
		context = node;
	}

	/// <summary>
	/// Created on first read with the shared context, like the three properties below; assigning
	/// null through the setter makes the next read create a fresh instance.
	/// </summary>
	internal ActionBuilder2 Canvas
	{
		get
		{
			if (canvas == null)
			{
				canvas = new ActionBuilder2(context);
			}
			return canvas;
		}
		set
		{
			canvas = value;
		}
	}

	internal NamedActionHandler Content
	{
		get
		{
			if (content == null)
			{
				content = new NamedActionHandler(context);
			}
			return content;
		}
		set
		{
			content = value;
		}
	}

	internal DmlChartSerializer Images
	{
		get
		{
			if (images == null)
			{
				images = new DmlChartSerializer(context);
			}
			return images;
		}
		set
		{
			images = value;
		}
	}

	internal ThemePartReader Forms
	{
		get
		{
			if (forms == null)
			{
				forms = new ThemePartReader(context);
			}
			return forms;
		}
		set
		{
			forms = value;
		}
	}

	public PageTransform Load(XmlDocument document, SizeF pageSize, PsUnits units)
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			XmlUtilities.SaveXml(document, memoryStream);
			// Rewinds so the reader starts at the first saved byte instead of the position left
			// after writing.
			memoryStream.Seek(0L, SeekOrigin.Begin);
			reader = new InternalXmlContentReader(memoryStream);
			TreeNode2 root = ReadRoot();
			if (root == null)
			{
				return null;
			}

			RenderContext3 renderContext = new RenderContext3(context);
			renderContext.PageSize = pageSize;
			ChartSeriesElement element = (ChartSeriesElement)root.Accept(renderContext);
			RectangleF bounds = MeasureBounds(element);
			PageTransform result = new PageTransform(element, bounds);
			// Only the first branch of ReadContent sets this; every other reader leads to scaling
			// by the root's width and height converted from EMU to points.
			if (fitToBounds)
			{
				result.Scale(pageSize);
			}
			else
			{
				Element2 rootElement = root.GetContext();
				float width = (float)UnitConverter.EmuToPointsExact(rootElement.Width);
				float height = (float)UnitConverter.EmuToPointsExact(rootElement.Height);
				result.ScaleTo(width, height, pageSize);
			}
			result.ApplyUnits(units);
			return result;
		}
	}

	private RectangleF MeasureBounds(ChartSeriesElement element)
	{
		BoundsCalculator3 calculator = new BoundsCalculator3();
		return calculator.Measure((PathElement2)element);
	}

	private TreeNode2 ReadRoot()
	{
		// Elements with any other local name are skipped, only the first match is read, and null
		// results when no match is found.
		while (reader.IsStartElement(PdfNamedAction.b("", 6)))
		{
			string name = reader.LocalName;
			if (name != null && name == PdfNamedAction.b("", 6))
			{
				return ReadContent();
			}
			reader.SkipElement();
		}
		return null;
	}

	private TreeNode2 ReadContent()
	{
		// The empty loop steps through every namespace declaration so the reader is past them
		// before the child elements are checked.
		while (reader.MoveToFirstNamespaceDeclaration())
		{
		}

		while (reader.IsStartElement(PdfNamedAction.b("", 12)))
		{
			string name = reader.LocalName;
			if (name != null)
			{
				if (name == PdfNamedAction.b("", 12))
				{
					fitToBounds = true;
					return Canvas.CreateToggleAction(reader);
				}
				if (name == PdfNamedAction.b("", 12))
				{
					fitToBounds = false;
					return Content.ReadAction(reader);
				}
				if (name == PdfNamedAction.b("", 12))
				{
					fitToBounds = false;
					return Images.ReadChartPart(reader);
				}
				if (name == PdfNamedAction.b("", 12))
				{
					fitToBounds = false;
					return Forms.ReadThemeNode(reader);
				}
			}
			reader.SkipElement();
		}
		return null;
	}
}
