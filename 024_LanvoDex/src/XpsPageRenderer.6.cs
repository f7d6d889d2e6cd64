/*
 * Renders part of an XPS page onto a PDF canvas: it walks nested canvases, resolves keyed
 * resources and turns XPS matrix strings into canvas transforms. RenderCanvas keeps the innermost
 * canvas in currentCanvas and links each nested canvas to its parent through awfk.
 * FindResourceByKey follows that chain outwards to find resources, then tries the page's own
 * resources. External resource dictionaries are read on first use and kept in
 * cache.resourceDictionaries, keyed by their Source. Matrices are parsed from strings, and their
 * offsets are converted with ToPoints before they reach the canvas.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS.Schema.Mc;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;
using Brush = LanvoDex.Exporting.XPS.Schema.Brush;
using LinearGradientBrush = LanvoDex.Exporting.XPS.Schema.LinearGradientBrush;
using Path = LanvoDex.Exporting.XPS.Schema.Path;

internal partial class XpsPageRenderer : IDisposable
{
    private object FindResourceByKey(string key)
	{
		// Strips braces from both ends of the key and removes a marker substring, so a markup
		// reference and a plain key match the same stored Key.
		key = key.Trim(new char[2]
		{
			'{',
			'}'
		}).Replace(PdfNamedAction.b("", 0), string.Empty);
		object resource = null;
		page.Section.Parent.IndexOf(page.Section);
		object[] items = null;
		// Search order is the current canvas, then each enclosing canvas outwards, then the page,
		// and the first match wins; if nothing matches, the result is null.
		if (currentCanvas != null)
		{
			items = LoadResourceItems(currentCanvas.CanvasResources);
			resource = FindResource(items, key);
		}
		if (currentCanvas != null && resource == null)
		{
			Canvas canvas = currentCanvas;
			while (canvas.awfk != null)
			{
				canvas = canvas.awfk as Canvas;
				items = LoadResourceItems(canvas.CanvasResources);
				resource = FindResource(items, key);
				if (resource != null)
				{
					break;
				}
			}
		}
		if (resource == null && fixedPage.FixedPageResources != null)
		{
			items = LoadResourceItems(fixedPage.FixedPageResources);
			resource = FindResource(items, key);
		}
		return resource;
	}

    /// <summary>
    /// Returns the dictionary's items, or null when there are no resources or no dictionary.
    /// </summary>
    private object[] LoadResourceItems(Resources resources)
	{
		if (resources != null)
		{
			ResourceDictionary resourceDictionary = resources.ResourceDictionary;
			string source = null;
			// A dictionary is loaded from its Source only when it has no inline Items and Source
			// is non-empty.
			if (resourceDictionary != null && resourceDictionary.Items == null && resourceDictionary.Source != null && resourceDictionary.Source != string.Empty)
			{
				if (cache.resourceDictionaries.ContainsKey(resourceDictionary.Source))
				{
					resourceDictionary = cache.resourceDictionaries[resourceDictionary.Source];
					// The cached dictionary is written back into resources, so later calls find
					// its Items set and skip the lookup.
					resources.ResourceDictionary = resourceDictionary;
				}
				else
				{
					source = resourceDictionary.Source;
					Stream stream = cache.ReadMarkupStream(resourceDictionary.Source);
					try
					{
						TextReader textReader = new StreamReader(stream);
						XmlReaderSettings settings = new XmlReaderSettings();
						// DTDs are prohibited and no resolver is set, so the markup cannot pull in
						// external entities.
						settings.DtdProcessing = DtdProcessing.Prohibit;
						settings.XmlResolver = null;
						XmlReader xmlReader = XmlReader.Create(textReader, settings);
						// The serializer uses attribute overrides only when the cache reports that
						// overrides are in use.
						if (cache.AttributeOverridesUsed())
						{
							XmlAttributeOverrides overrides = cache.CreateOverridesFor(typeof(ResourceDictionary).Name);
							XmlSerializer xmlSerializer = new XmlSerializer(typeof(ResourceDictionary), overrides);
							resourceDictionary = (ResourceDictionary)xmlSerializer.Deserialize(xmlReader);
						}
						else
						{
							XmlSerializer xmlSerializer2 = new XmlSerializer(typeof(ResourceDictionary));
							resourceDictionary = (ResourceDictionary)xmlSerializer2.Deserialize(xmlReader);
						}
						resources.ResourceDictionary = resourceDictionary;
						cache.resourceDictionaries[source] = resourceDictionary;
					}
					finally
					{
						if (stream != null)
						{
							((IDisposable)stream).Dispose();
						}
					}
				}
			}
		}
		if (resources != null && resources.ResourceDictionary != null)
		{
			return resources.ResourceDictionary.Items;
		}
		return null;
	}

    /// <summary>
    /// Scans items in array order and compares keys with exact string equality.
    /// </summary>
    private object FindResource(object[] items, string key)
	{
		object result = null;
		// Brush matches are wrapped in a new Brush whose Item is the match, while MatrixTransform
		// and PathGeometry matches are returned unwrapped.
		Brush brush = new Brush();
		if (items != null)
		{
			for (int i = 0; i < items.Length; i++)
			{
				object item = items[i];
				if (item is LinearGradientBrush && ((LinearGradientBrush)item).Key == key)
				{
					brush.Item = item;
					return brush;
				}
				if (item is RadialGradientBrush && ((RadialGradientBrush)item).Key == key)
				{
					brush.Item = item;
					return brush;
				}
				if (item is ImageBrush && ((ImageBrush)item).Key == key)
				{
					brush.Item = item;
					return brush;
				}
				if (item is VisualBrush && ((VisualBrush)item).Key == key)
				{
					brush.Item = item;
					return brush;
				}
				if (item is MatrixTransform && ((MatrixTransform)item).Key == key)
				{
					return (MatrixTransform)item;
				}
				if (item is PathGeometry && ((PathGeometry)item).Key == key)
				{
					return (PathGeometry)item;
				}
			}
		}
		return result;
	}

    /// <summary>
    /// Graphics state is saved before the canvas's own transform and clip are applied and restored
    /// at the end, so neither leaks to sibling content.
    /// </summary>
    public void RenderCanvas(Canvas canvas)
	{
		PdfGraphicsState state = GetCanvas().Save();
		ApplyCanvasState(canvas);
		if (currentCanvas != null)
		{
			// Linking to the previous canvas builds the chain that FindResourceByKey walks, and it
			// lets currentCanvas return to the parent once this canvas is done.
			canvas.awfk = currentCanvas;
		}
		currentCanvas = canvas;
		if (canvas.Items != null)
		{
			object[] items = canvas.Items;
			for (int i = 0; i < items.Length; i++)
			{
				object item = items[i];
				if (item is Glyphs)
				{
					Glyphs glyphs = item as Glyphs;
					// Opacity multiplies down the tree: a canvas at 0.5 holding a path at 0.8
					// renders the path at 0.4.
					glyphs.Opacity *= canvas.Opacity;
					ConvertGlyphs(glyphs);
				}
				else if (item is Path)
				{
					Path path = (Path)item;
					path.Opacity *= canvas.Opacity;
					RenderPath(path);
				}
				else if (item is Canvas)
				{
					Canvas childCanvas = item as Canvas;
					childCanvas.Opacity *= canvas.Opacity;
					RenderCanvas(childCanvas);
				}
				else if (item is AlternateContent)
				{
					RenderAlternateContent((AlternateContent)item);
				}
				else
				{
					// Any item type not handled above stops rendering with the type name as the
					// message.
					throw new NotImplementedException(item.GetType().ToString());
				}
			}
		}
		currentCanvas = (Canvas)currentCanvas.awfk;
		GetCanvas().Restore(state);
	}

    /// <summary>
    /// A Choice is rendered only when Requires equals one specific value, and a Fallback is
    /// rendered only if no matching Choice came before it in Items. A Baloo is rendered every time.
    /// </summary>
    internal void RenderAlternateContent(AlternateContent content)
	{
		bool choiceRendered = false;
		string ignorable = content.Ignorable.ToString();
		object[] items = content.Items;
		for (int i = 0; i < items.Length; i++)
		{
			object item = items[i];
			if (item is Choice)
			{
				Choice choice = item as Choice;
				if (choice.Requires == PdfNamedAction.b("", 3))
				{
					RenderChoice(choice, ignorable);
					choiceRendered = true;
				}
			}
			else if (item is Fallback)
			{
				if (!choiceRendered)
				{
					RenderFallback((Fallback)item, ignorable);
				}
			}
			else if (item is Baloo)
			{
				RenderBaloo((Baloo)item, ignorable);
			}
		}
	}

    /// <summary>
    /// Only Glyphs items are converted; items of any other type are skipped without error.
    /// </summary>
    internal void RenderChoice(Choice choice, string ignorable)
	{
		if (choice.Items != null)
		{
			for (int i = 0; i < choice.Items.Length; i++)
			{
				if (choice.Items[i] is Glyphs)
				{
					ConvertGlyphs((Glyphs)choice.Items[i]);
				}
			}
		}
	}

    internal void RenderFallback(Fallback fallback, string ignorable)
	{
		if (fallback.Items != null)
		{
			for (int i = 0; i < fallback.Items.Length; i++)
			{
				if (fallback.Items[i] is Glyphs)
				{
					ConvertGlyphs((Glyphs)fallback.Items[i]);
				}
			}
		}
	}

    internal void RenderBaloo(Baloo baloo, string ignorable)
	{
		if (baloo.Items == null)
		{
			return;
		}
		for (int i = 0; i < baloo.Items.Length; i++)
		{
			if (baloo.Items[i] is Glyphs)
			{
				ConvertGlyphs((Glyphs)baloo.Items[i]);
			}
		}
	}

    public void ApplyCanvasState(Canvas canvas)
	{
		if (canvas != null)
		{
			// The matrix from the CanvasRenderTransform element is applied before the
			// RenderTransform attribute string.
			if (canvas.CanvasRenderTransform != null)
			{
				ApplyRenderTransform(canvas.CanvasRenderTransform.MatrixTransform.Matrix);
			}
			if (canvas.RenderTransform != null)
			{
				ApplyRenderTransform(canvas.RenderTransform);
			}
			if (canvas.Clip != null)
			{
				PdfPath pdfPath = ParsePath(canvas.Clip);
				GetCanvas().SetClip(pdfPath);
				if (canvas.Name != null)
				{
					if (canvas.Name != "")
					{
						// A named canvas with a non-empty clip registers a destination at the
						// clip's first point, stored in the catalog dictionary under the canvas
						// name.
						if (pdfPath.PointCount > 0)
						{
							PdfDestination destination = new PdfDestination(page, new PointF(pdfPath.Points[0].X, pdfPath.Points[0].Y));
							PdfDictionary dictionary = page.Document.Catalog.appr();
							dictionary.kjb(new PdfName2(canvas.Name), new PdfReference(destination));
						}
					}
				}
			}
			return;
		}
		// A null canvas throws an ArgumentNullException.
		throw new ArgumentNullException(PdfNamedAction.b("", 13));
	}

    public void ApplyTransform(string transform, PdfCanvas canvas)
	{
		Matrix matrix = ParseMatrix(transform);
		ExportState value = CreateFlippedMatrix(matrix);
		GetCanvas().awxq(value);
		matrix.Dispose();
	}

    public void ApplyRenderTransform(string transform)
	{
		Matrix matrix = null;
		// A string containing the marker is treated as a resource reference and resolved to a
		// MatrixTransform; any other string is parsed as six numbers.
		if (!transform.Contains(PdfNamedAction.b("", 18)))
		{
			matrix = ParseMatrix(transform);
		}
		else
		{
			matrix = ParseMatrix((FindResourceByKey(transform) as MatrixTransform).Matrix);
		}
		ExportState state = CreateFlippedMatrix(matrix);
		GetCanvas().Matrix.abxi(state);
		GetCanvas().awxq(state);
		// The resulting state is also kept in currentMatrix for later use.
		currentMatrix = state;
		matrix.Dispose();
	}

    public void RenderVisualBrush(VisualBrush brush)
	{
		if (brush.Viewbox != "")
		{
			RectangleF rectangleF = ParseRect(brush.Viewbox);
			RectangleF rectangleF2 = ParseRect(brush.Viewport);
			// Maps the viewbox onto the viewport: a viewbox of 0,0,100,50 and a viewport of
			// 0,0,200,100 give a scale of 2 on both axes and a translation of (0, 0).
			Matrix matrix = new Matrix(1f, 0f, 0f, 1f, 0f - rectangleF.X, 0f - rectangleF.Y + rectangleF2.Y);
			ExportState value = CreateFlippedMatrix(matrix);
			GetCanvas().ScaleTransform(rectangleF2.Width / rectangleF.Width, rectangleF2.Height / rectangleF.Height);
			GetCanvas().Matrix.abxi(value);
			GetCanvas().awxq(value);
			GetCanvas().SetClip(rectangleF);
			matrix.Dispose();
		}
	}

    /// <summary>
    /// Wraps the parsed matrix between two abxi calls with the arguments 1 and -1, one applied
    /// before it and one after.
    /// </summary>
    private ExportState CreateFlippedMatrix(Matrix matrix)
	{
		ExportState result = new ExportState();
		ExportState source = new ExportState();
		source.abxi(matrix);
		result.abxi(1f, -1f);
		result.abxi(source);
		result.abxi(1f, -1f);
		return result;
	}

    private Matrix ParseMatrix(string value)
	{
		if (value == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 16));
		}
		float[] elements = new float[6];
		// Uses only the first six parts, and a string with fewer than six parts throws. For
		// example, "1,0,0,1,96,48" gives the identity scale and passes 96 and 48 through ToPoints
		// as the offsets.
		string[] parts = value.Split(separators);
		for (int i = 0; i < elements.Length; i++)
		{
			elements[i] = ParseFloat(parts[i]);
		}
		Matrix result = new Matrix(elements[0], elements[1], elements[2], elements[3], ToPoints(elements[4]), ToPoints(elements[5]));
		return result;
	}
}
