/*
 * Turns deserialized XPS page markup into drawing calls on a PDF canvas. RenderCanvasItems saves
 * graphics state and applies a canvas's transform and clip through RenderCanvas. It then walks the
 * canvas's children, multiplying each child's opacity by the canvas's own before recursing into
 * canvases or rendering glyphs, paths and alternate content, and restores the state at the end.
 * The field canvas2 tracks the canvas being walked and links it to its parent through
 * ParentCanvas. Transform strings are parsed into matrices and passed through ConvertMatrix before
 * being multiplied onto the canvas. Resource dictionaries named by a Source are deserialized once
 * and cached in context under that name.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS.Schema.Mc;
using LanvoDex.General;
using Brush = LanvoDex.Exporting.XPS.Schema.Brush;
using Matrix = System.Drawing.Drawing2D.Matrix;
using Path = LanvoDex.Exporting.XPS.Schema.Path;

internal partial class PathDataParser2 : IDisposable
{
	/// <summary>
	/// Returns the items of the resources' dictionary, or null when resources or its dictionary is
	/// null. An external dictionary is loaded only when the inline one has no items and names a
	/// non-empty Source.
	/// </summary>
	private object[] LoadResourceDictionary(Resources resources)
	{
		if (resources == null)
		{
			return null;
		}
		ResourceDictionary resourceDictionary = resources.ResourceDictionary;
		if (resourceDictionary != null && resourceDictionary.Items == null)
		{
			if (resourceDictionary.Source != null && resourceDictionary.Source != string.Empty)
			{
				// A cached dictionary is reused and written back into resources, so each source is
				// read and deserialized at most once per context.
				if (context.resourceDictionaries.ContainsKey(resourceDictionary.Source))
				{
					resourceDictionary = context.resourceDictionaries[resourceDictionary.Source];
					resources.ResourceDictionary = resourceDictionary;
				}
				else
				{
					string source = resourceDictionary.Source;
					using (Stream stream = context.ReadXmlEntry(resourceDictionary.Source))
					{
						TextReader reader = new StreamReader(stream);
						XmlSerializer serializer;
						// When the fallback is in use, the serializer is built with attribute
						// overrides keyed by the ResourceDictionary type name.
						if (context.IsFallbackUsed())
						{
							XmlAttributeOverrides overrides = context.BuildOverrides(typeof(ResourceDictionary).Name);
							serializer = new XmlSerializer(typeof(ResourceDictionary), overrides);
						}
						else
						{
							serializer = new XmlSerializer(typeof(ResourceDictionary));
						}
						resourceDictionary = (ResourceDictionary)serializer.Deserialize(reader);
						resources.ResourceDictionary = resourceDictionary;
						// The cache key is the source string captured before resourceDictionary
						// was replaced by the deserialized object.
						context.resourceDictionaries[source] = resourceDictionary;
					}
				}
			}
		}
		if (resources.ResourceDictionary == null)
		{
			return null;
		}
		return resources.ResourceDictionary.Items;
	}

	/// <summary>
	/// Searches linearly for the first item whose Key equals key. Gradient, visual and image
	/// brushes are wrapped in a new Brush, while PathGeometry and MatrixTransform items are
	/// returned as they are.
	/// </summary>
	private object FindBrushByKey(object[] items, string key)
	{
		object result = null;
		Brush brush = new Brush();
		if (items != null)
		{
			for (int i = 0; i < items.Length; i++)
			{
				result = items[i];
				if (items[i] is LinearGradientBrush && (items[i] as LinearGradientBrush).Key == key)
				{
					brush.Item = result;
					return brush;
				}
				if (items[i] is RadialGradientBrush && (items[i] as RadialGradientBrush).Key == key)
				{
					brush.Item = result;
					return brush;
				}
				if (items[i] is VisualBrush && (items[i] as VisualBrush).Key == key)
				{
					brush.Item = result;
					return brush;
				}
				if (items[i] is ImageBrush && (items[i] as ImageBrush).Key == key)
				{
					brush.Item = result;
					return brush;
				}
				if (items[i] is PathGeometry && (items[i] as PathGeometry).Key == key)
				{
					return result as PathGeometry;
				}
				if (items[i] is MatrixTransform && (items[i] as MatrixTransform).Key == key)
				{
					return result as MatrixTransform;
				}
			}
		}
		// When nothing matches, result still holds the last item examined. It is null only when
		// items is null or empty.
		return result;
	}

	public void RenderCanvasItems(Canvas canvas)
	{
		// The state is saved before RenderCanvas so that the canvas's transform and clip are
		// undone by the Restore at the end.
		PdfGraphicsState state = Canvas().Save();
		RenderCanvas(canvas);
		// The previous canvas becomes this canvas's parent, so the assignment after the loop can
		// step back to it once the children are done.
		if (canvas2 != null)
		{
			canvas.ParentCanvas = canvas2;
		}
		canvas2 = canvas;
		if (canvas.Items != null)
		{
			object[] items = canvas.Items;
			for (int i = 0; i < items.Length; i++)
			{
				object obj = items[i];
				// Opacity accumulates down the tree because each parent's value already includes
				// its ancestors'. For example, a child at 0.5 inside a canvas at 0.5 renders at
				// 0.25.
				if (!(obj is AlternateContent))
				{
					if (obj is Glyphs)
					{
						(obj as Glyphs).Opacity *= canvas.Opacity;
						RenderGlyphs(obj as Glyphs);
						continue;
					}
					if (obj is Canvas)
					{
						(obj as Canvas).Opacity *= canvas.Opacity;
						RenderCanvasItems(obj as Canvas);
						continue;
					}
					if (obj is Path)
					{
						Path path;
						(path = obj as Path).Opacity *= canvas.Opacity;
						RenderPath(path);
						continue;
					}
					// Any other item type stops rendering with an exception that names the type.
					throw new NotImplementedException(obj.GetType().ToString());
				}
				RenderAlternateContent(obj as AlternateContent);
			}
		}
		canvas2 = (Canvas)canvas2.ParentCanvas;
		Canvas().Restore(state);
	}

	/// <summary>
	/// Renders each Choice whose Requires is empty and all Baloo content. A Fallback is rendered
	/// only if no such Choice appeared earlier in the item order.
	/// </summary>
	internal void RenderAlternateContent(AlternateContent alternateContent)
	{
		object obj = null;
		string value = alternateContent.Ignorable.ToString();
		bool flag = false;
		object[] items = alternateContent.Items;
		foreach (object obj2 in items)
		{
			obj = obj2;
			if (obj is Choice)
			{
				Choice choice = obj as Choice;
				if (choice.Requires == "")
				{
					RenderChoice(obj as Choice, value);
					flag = true;
				}
			}
			if (obj is Baloo)
			{
				RenderBalooContent(obj as Baloo, value);
			}
			else if (obj is Fallback && !flag)
			{
				RenderFallback(obj as Fallback, value);
			}
		}
	}

	/// <summary>
	/// Only Glyphs items are rendered; other items in the choice are skipped.
	/// </summary>
	internal void RenderChoice(Choice choice, string ignorable)
	{
		if (choice.Items == null)
		{
			return;
		}
		for (int num = 0; num < choice.Items.Length; num++)
		{
			if (choice.Items[num] is Glyphs)
			{
				RenderGlyphs((Glyphs)choice.Items[num]);
			}
		}
	}

	/// <summary>
	/// Only Glyphs items are rendered; other items in the fallback are skipped.
	/// </summary>
	internal void RenderFallback(Fallback fallback, string ignorable)
	{
		if (fallback.Items == null)
		{
			return;
		}
		for (int num = 0; num < fallback.Items.Length; num++)
		{
			if (fallback.Items[num] is Glyphs)
			{
				RenderGlyphs((Glyphs)fallback.Items[num]);
			}
		}
	}

	/// <summary>
	/// Only Glyphs items are rendered; other items are skipped.
	/// </summary>
	internal void RenderBalooContent(Baloo baloo, string ignorable)
	{
		if (baloo.Items == null)
		{
			return;
		}
		for (int num = 0; num < baloo.Items.Length; num++)
		{
			if (baloo.Items[num] is Glyphs)
			{
				RenderGlyphs((Glyphs)baloo.Items[num]);
			}
		}
	}

	/// <summary>
	/// Applies the CanvasRenderTransform matrix first, then the RenderTransform string, then the
	/// clip. A named canvas with a non-empty clip also registers a named destination at the clip's
	/// first point.
	/// </summary>
	public void RenderCanvas(Canvas canvas)
	{
		if (canvas == null)
		{
			throw new ArgumentNullException("visual");
		}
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
			PdfPath pdfPath = ParsePathData(canvas.Clip);
			Canvas().SetClip(pdfPath);
			if (canvas.Name != "" && canvas.Name != null && pdfPath.PointCount > 0)
			{
				PdfDestination destination = new PdfDestination(page, new PointF(pdfPath.Points[0].X, pdfPath.Points[0].Y));
				PdfObjectDictionary destinations = page.Document.Catalog.GetNamedDestinations();
				destinations.SetItem(new PdfName(canvas.Name), new IndirectObjectEntry(destination));
			}
		}
	}

	/// <summary>
	/// Parses a matrix string and multiplies the converted result onto the current canvas
	/// transform.
	/// </summary>
	public void ApplyTransformString(string transform, PdfCanvas pdfCanvas)
	{
		Matrix matrix = ParseMatrix(transform);
		Transform2 converted = ConvertMatrix(matrix);
		Canvas().MultiplyTransform(converted);
		matrix.Dispose();
	}

	/// <summary>
	/// A string containing a space is resolved as a resource whose MatrixTransform matrix is then
	/// parsed. The converted matrix is multiplied into both Canvas().Matrix and the canvas
	/// transform, and it is kept in lastTransform.
	/// </summary>
	public void ApplyRenderTransform(string transform)
	{
		Matrix matrix;
		if (transform.Contains(" "))
		{
			matrix = ParseMatrix((ResolveResource(transform) as MatrixTransform).Matrix);
		}
		else
		{
			matrix = ParseMatrix(transform);
		}
		Transform2 converted = ConvertMatrix(matrix);
		Canvas().Matrix.Multiply(converted);
		Canvas().MultiplyTransform(converted);
		lastTransform = converted;
		matrix.Dispose();
	}

	/// <summary>
	/// Only a non-empty Viewbox has an effect. The scale is the viewport size over the viewbox
	/// size, so a viewbox 100 wide in a 50-wide viewport scales by 0.5. A translation by the
	/// negative viewbox origin plus the viewport Y follows, then a clip to the viewbox.
	/// </summary>
	public void RenderVisualBrush(VisualBrush visualBrush)
	{
		if (visualBrush.Viewbox != "")
		{
			RectangleF rect = ParseRectangle(visualBrush.Viewbox);
			RectangleF baseRect = ParseRectangle(visualBrush.Viewport);
			Matrix matrix = new Matrix(1f, 0f, 0f, 1f, 0f - rect.X, (0f - rect.Y) + baseRect.Y);
			Transform2 converted = ConvertMatrix(matrix);
			Canvas().ScaleTransform(baseRect.Width / rect.Width, baseRect.Height / rect.Height);
			Canvas().Matrix.Multiply(converted);
			Canvas().MultiplyTransform(converted);
			Canvas().SetClip(rect);
			matrix.Dispose();
		}
	}

	/// <summary>
	/// Wraps the source matrix between two Scale(1, -1) steps, which mirror the y axis before and
	/// after it.
	/// </summary>
	private Transform2 ConvertMatrix(Matrix matrix)
	{
		Transform2 result = new Transform2();
		Transform2 source = new Transform2();
		source.SetNativeMatrix(matrix);
		result.Scale(1f, -1f);
		result.Multiply(source);
		result.Scale(1f, -1f);
		return result;
	}

	/// <summary>
	/// Splits on separators and reads the first six parts as a, b, c, d, offsetX and offsetY,
	/// passing only the offsets through ToPoints. Fewer than six parts throws an index exception.
	/// </summary>
	private Matrix ParseMatrix(string transform)
	{
		if (transform == null)
		{
			throw new ArgumentNullException("transform");
		}
		float[] array = new float[6];
		string[] array2 = transform.Split(separators);
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = ParseFloat(array2[i]);
		}
		return new Matrix(array[0], array[1], array[2], array[3], ToPoints(array[4]), ToPoints(array[5]));
	}

	/// <summary>
	/// Parses a string in the same way as ParseMatrix but builds a System.Windows.Media.Matrix.
	/// </summary>
	private System.Windows.Media.Matrix ParseWindowsMatrix(string transform)
	{
		if (transform == null)
		{
			throw new ArgumentNullException("transform");
		}
		float[] array = new float[6];
		string[] array2 = transform.Split(separators);
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = ParseFloat(array2[i]);
		}
		return new System.Windows.Media.Matrix(array[0], array[1], array[2], array[3], ToPoints(array[4]), ToPoints(array[5]));
	}
}
