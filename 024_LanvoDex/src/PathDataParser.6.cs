internal partial class PathDataParser : System.IDisposable
{
	/// <summary>
	/// Resolves a resource reference string to an object by searching resource scopes from the
	/// innermost canvas outward. It strips the surrounding braces and removes one fixed piece of
	/// text, so the rest can be compared with resource keys. The page's resources are searched only
	/// when no canvas resource items were obtained, that is, when no canvas is active or the last
	/// canvas checked had no items.
	/// </summary>
	private object FindResource(string A_0)
	{
		A_0 = A_0.Trim('{', '}').Replace(LanvoDex.Actions.PdfNamedAction.b("", 16), string.Empty);
		object result = null;
		page.Section.Parent.IndexOf(page.Section);
		object[] array = null;
		if (currentCanvas != null)
		{
			array = GetResourceItems(currentCanvas.CanvasResources);
			result = FindResourceByKey(array, A_0);
			LanvoDex.Exporting.XPS.Schema.Canvas canvas = currentCanvas;
			// Walks up the ParentElement chain that RenderCanvas sets, so a key defined on an
			// enclosing canvas is found when nested canvases do not define it.
			while (result == null && canvas.ParentElement != null)
			{
				canvas = canvas.ParentElement as LanvoDex.Exporting.XPS.Schema.Canvas;
				array = GetResourceItems(canvas.CanvasResources);
				result = FindResourceByKey(array, A_0);
			}
		}
		if (array == null && fixedPage.FixedPageResources != null)
		{
			array = GetResourceItems(fixedPage.FixedPageResources);
			result = FindResourceByKey(array, A_0);
		}
		return result;
	}

	/// <summary>
	/// Returns the items of a Resources element, loading its external dictionary on first use. A
	/// dictionary with inline Items is used as it is. One with no Items but a non-empty Source is
	/// read from resourceCache, parsed once, and stored both on the element and in the cache under
	/// its Source. Later lookups for that Source reuse the cached dictionary and do not parse it
	/// again. A null argument, or a null dictionary, gives null.
	/// </summary>
	private object[] GetResourceItems(LanvoDex.Exporting.XPS.Schema.Resources A_0)
	{
		LanvoDex.Exporting.XPS.Schema.ResourceDictionary resourceDictionary = null;
		string text = null;
		System.IO.Stream stream = null;
		System.IO.TextReader reader = null;
		System.Xml.Serialization.XmlAttributeOverrides overrides = null;
		System.Xml.Serialization.XmlSerializer xmlSerializer = null;
		System.Xml.Serialization.XmlSerializer xmlSerializer2 = null;
		if (A_0 != null)
		{
			resourceDictionary = A_0.ResourceDictionary;
			if (resourceDictionary != null && resourceDictionary.Items == null && resourceDictionary.Source != null && resourceDictionary.Source != string.Empty)
			{
				if (!resourceCache.ResourceDictionaries.ContainsKey(resourceDictionary.Source))
				{
					text = resourceDictionary.Source;
					stream = resourceCache.GetStream(resourceDictionary.Source);
					try
					{
						reader = new System.IO.StreamReader(stream);
						System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings();
						// DTDs are ignored and no XmlResolver is set, so parsing the resource part
						// does not fetch any external entities.
						settings.DtdProcessing = System.Xml.DtdProcessing.Ignore;
						settings.XmlResolver = null;
						System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(reader, settings);
						// When the cache asks for overrides, the serializer is built with the
						// attribute overrides it supplies for ResourceDictionary, so the XML is
						// mapped through those overrides rather than the default attribute
						// mapping.
						if (resourceCache.RequiresOverrides())
						{
							overrides = resourceCache.GetAttributeOverrides(typeof(LanvoDex.Exporting.XPS.Schema.ResourceDictionary).Name);
							xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(LanvoDex.Exporting.XPS.Schema.ResourceDictionary), overrides);
							resourceDictionary = (LanvoDex.Exporting.XPS.Schema.ResourceDictionary)xmlSerializer.Deserialize(xmlReader);
						}
						else
						{
							xmlSerializer2 = new System.Xml.Serialization.XmlSerializer(typeof(LanvoDex.Exporting.XPS.Schema.ResourceDictionary));
							resourceDictionary = (LanvoDex.Exporting.XPS.Schema.ResourceDictionary)xmlSerializer2.Deserialize(xmlReader);
						}
						// The parsed dictionary replaces the reference-only one on the element, so
						// the next call for this element takes the inline Items path.
						A_0.ResourceDictionary = resourceDictionary;
						resourceCache.ResourceDictionaries[text] = resourceDictionary;
					}
					finally
					{
						// Only the stream is disposed here. It is released even when
						// deserialization throws.
						if (stream != null)
						{
							((System.IDisposable)stream).Dispose();
						}
					}
				}
				else
				{
					resourceDictionary = resourceCache.ResourceDictionaries[resourceDictionary.Source];
					A_0.ResourceDictionary = resourceDictionary;
				}
			}
			if (resourceDictionary != null)
			{
				return resourceDictionary.Items;
			}
			return null;
		}
		return null;
	}

	/// <summary>
	/// Scans the items in order, and the first item whose type and Key both match is returned. The
	/// four brush types are wrapped in a new Brush container with the match as its Item.
	/// MatrixTransform and PathGeometry are returned unwrapped.
	/// </summary>
	private object FindResourceByKey(object[] A_0, string A_1)
	{
		object result = null;
		if (A_0 != null)
		{
			for (int i = 0; i < A_0.Length; i++)
			{
				result = A_0[i];
				if (result is LanvoDex.Exporting.XPS.Schema.ImageBrush && (result as LanvoDex.Exporting.XPS.Schema.ImageBrush).Key == A_1)
				{
					LanvoDex.Exporting.XPS.Schema.Brush brush = new LanvoDex.Exporting.XPS.Schema.Brush();
					brush.Item = result;
					return brush;
				}
				if (result is LanvoDex.Exporting.XPS.Schema.LinearGradientBrush && (result as LanvoDex.Exporting.XPS.Schema.LinearGradientBrush).Key == A_1)
				{
					LanvoDex.Exporting.XPS.Schema.Brush brush2 = new LanvoDex.Exporting.XPS.Schema.Brush();
					brush2.Item = result;
					return brush2;
				}
				if (result is LanvoDex.Exporting.XPS.Schema.RadialGradientBrush && (result as LanvoDex.Exporting.XPS.Schema.RadialGradientBrush).Key == A_1)
				{
					LanvoDex.Exporting.XPS.Schema.Brush brush3 = new LanvoDex.Exporting.XPS.Schema.Brush();
					brush3.Item = result;
					return brush3;
				}
				if (result is LanvoDex.Exporting.XPS.Schema.VisualBrush && (result as LanvoDex.Exporting.XPS.Schema.VisualBrush).Key == A_1)
				{
					LanvoDex.Exporting.XPS.Schema.Brush brush4 = new LanvoDex.Exporting.XPS.Schema.Brush();
					brush4.Item = result;
					return brush4;
				}
				if (result is LanvoDex.Exporting.XPS.Schema.MatrixTransform && (result as LanvoDex.Exporting.XPS.Schema.MatrixTransform).Key == A_1)
				{
					return result as LanvoDex.Exporting.XPS.Schema.MatrixTransform;
				}
				if (result is LanvoDex.Exporting.XPS.Schema.PathGeometry && (result as LanvoDex.Exporting.XPS.Schema.PathGeometry).Key == A_1)
				{
					return result as LanvoDex.Exporting.XPS.Schema.PathGeometry;
				}
			}
			return result;
		}
		return result;
	}

	/// <summary>
	/// Draws a canvas and its children inside a saved graphics state. The canvas transform and clip
	/// are applied first, and the state is restored at the end, so they do not leak to siblings.
	/// The canvas becomes currentCanvas for the duration, and its previous value is restored from
	/// ParentElement afterwards. This keeps FindResource's scope chain correct during recursion.
	/// </summary>
	public void RenderCanvas(LanvoDex.Exporting.XPS.Schema.Canvas A_0)
	{
		object[] array = null;
		LanvoDex.Graphics.PdfGraphicsState state = GetCanvas().Save();
		ApplyCanvasState(A_0);
		if (currentCanvas != null)
		{
			A_0.ParentElement = currentCanvas;
		}
		currentCanvas = A_0;
		if (A_0.Items != null)
		{
			array = A_0.Items;
			for (int i = 0; i < array.Length; i++)
			{
				object obj = array[i];
				if (obj is LanvoDex.Exporting.XPS.Schema.Mc.AlternateContent)
				{
					RenderAlternateContent(obj as LanvoDex.Exporting.XPS.Schema.Mc.AlternateContent);
					continue;
				}
				if (obj is LanvoDex.Exporting.XPS.Schema.Path)
				{
					LanvoDex.Exporting.XPS.Schema.Path path = obj as LanvoDex.Exporting.XPS.Schema.Path;
					// Opacity is multiplied into each child before it is drawn, so nesting
					// compounds it. For example, 0.5 inside 0.8 draws at 0.4. This changes the
					// child object itself.
					path.Opacity *= A_0.Opacity;
					RenderPath(path);
					continue;
				}
				if (obj is LanvoDex.Exporting.XPS.Schema.Glyphs)
				{
					LanvoDex.Exporting.XPS.Schema.Glyphs glyphs = obj as LanvoDex.Exporting.XPS.Schema.Glyphs;
					glyphs.Opacity *= A_0.Opacity;
					DrawGlyphs(glyphs);
					continue;
				}
				if (obj is LanvoDex.Exporting.XPS.Schema.Canvas)
				{
					LanvoDex.Exporting.XPS.Schema.Canvas canvas = obj as LanvoDex.Exporting.XPS.Schema.Canvas;
					canvas.Opacity *= A_0.Opacity;
					RenderCanvas(canvas);
				}
				else
				{
					// Any child type other than AlternateContent, Path, Glyphs or Canvas stops
					// rendering with an exception that names the type.
					throw new System.NotImplementedException(obj.GetType().ToString());
				}
			}
		}
		currentCanvas = (LanvoDex.Exporting.XPS.Schema.Canvas)currentCanvas.ParentElement;
		GetCanvas().Restore(state);
	}

	/// <summary>
	/// Renders a markup-compatibility block. A Choice is drawn only when its Requires value equals
	/// one fixed string, and drawing one sets the flag. Because items are visited in order, a
	/// Fallback is skipped only if a matching Choice came before it. Baloo items are always drawn.
	/// </summary>
	internal void RenderAlternateContent(LanvoDex.Exporting.XPS.Schema.Mc.AlternateContent A_0)
	{
		bool flag = false;
		object[] items = A_0.Items;
		string text = A_0.Ignorable.ToString();
		for (int num = 0; num < items.Length; num++)
		{
			object obj = items[num];
			if (obj is LanvoDex.Exporting.XPS.Schema.Mc.Choice)
			{
				LanvoDex.Exporting.XPS.Schema.Mc.Choice choice = obj as LanvoDex.Exporting.XPS.Schema.Mc.Choice;
				if (choice.Requires == LanvoDex.Actions.PdfNamedAction.b("", 5))
				{
					RenderChoice(choice, text);
					flag = true;
				}
			}
			else if (obj is LanvoDex.Exporting.XPS.Schema.Mc.Baloo)
			{
				RenderBaloo(obj as LanvoDex.Exporting.XPS.Schema.Mc.Baloo, text);
			}
			else if (obj is LanvoDex.Exporting.XPS.Schema.Mc.Fallback)
			{
				if (!flag)
				{
					RenderFallback(obj as LanvoDex.Exporting.XPS.Schema.Mc.Fallback, text);
				}
			}
		}
	}

	/// <summary>
	/// Only Glyphs children of the choice are drawn, and any other item types are passed over.
	/// </summary>
	internal void RenderChoice(LanvoDex.Exporting.XPS.Schema.Mc.Choice A_0, string A_1)
	{
		if (A_0.Items != null)
		{
			for (int num = 0; num < A_0.Items.Length; num++)
			{
				if (A_0.Items[num] is LanvoDex.Exporting.XPS.Schema.Glyphs)
				{
					DrawGlyphs((LanvoDex.Exporting.XPS.Schema.Glyphs)A_0.Items[num]);
				}
			}
		}
	}

	internal void RenderFallback(LanvoDex.Exporting.XPS.Schema.Mc.Fallback A_0, string A_1)
	{
		if (A_0.Items != null)
		{
			for (int num = 0; num < A_0.Items.Length; num++)
			{
				if (A_0.Items[num] is LanvoDex.Exporting.XPS.Schema.Glyphs)
				{
					DrawGlyphs((LanvoDex.Exporting.XPS.Schema.Glyphs)A_0.Items[num]);
				}
			}
		}
	}

	internal void RenderBaloo(LanvoDex.Exporting.XPS.Schema.Mc.Baloo A_0, string A_1)
	{
		if (A_0.Items == null)
		{
			return;
		}
		for (int i = 0; i < A_0.Items.Length; i++)
		{
			if (A_0.Items[i] is LanvoDex.Exporting.XPS.Schema.Glyphs)
			{
				DrawGlyphs((LanvoDex.Exporting.XPS.Schema.Glyphs)A_0.Items[i]);
			}
		}
	}

	/// <summary>
	/// Applies a canvas's transforms and then its clip to the current graphics state. A null canvas
	/// throws ArgumentNullException.
	/// </summary>
	public void ApplyCanvasState(LanvoDex.Exporting.XPS.Schema.Canvas A_0)
	{
		LanvoDex.Graphics.PdfPath pdfPath = null;
		if (A_0 != null)
		{
			if (A_0.CanvasRenderTransform != null)
			{
				SetRenderTransform(A_0.CanvasRenderTransform.MatrixTransform.Matrix);
			}
			if (A_0.RenderTransform != null)
			{
				SetRenderTransform(A_0.RenderTransform);
			}
			if (A_0.Clip != null)
			{
				pdfPath = ParsePath(A_0.Clip);
				GetCanvas().SetClip(pdfPath);
				// A named canvas whose clip path has at least one point is registered as a named
				// destination in the document catalog. The destination is anchored at the first
				// point of the clip path.
				if (A_0.Name != null && A_0.Name != "" && pdfPath.PointCount > 0)
				{
					LanvoDex.PdfPageBase pdfPageBase = page;
					System.Drawing.PointF point = pdfPath.Points[0];
					LanvoDex.General.PdfDestination destination = new LanvoDex.General.PdfDestination(pdfPageBase, new System.Drawing.PointF(point.X, pdfPath.Points[0].Y));
					page.Document.Catalog.GetDestinations().SetProperty(new PdfName(A_0.Name), new PdfReference(destination));
				}
			}
		}
		else
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));
		}
	}

	/// <summary>
	/// Parses the matrix text, converts it to PDF space, and appends it to the canvas transform.
	/// The temporary GDI+ matrix is then disposed.
	/// </summary>
	public void ApplyTransform(string A_0, LanvoDex.Graphics.PdfCanvas A_1)
	{
		System.Drawing.Drawing2D.Matrix matrix = ParseMatrix(A_0);
		TransformMatrix2 matrix2 = ToPdfMatrix(matrix);
		GetCanvas().ConcatenateTransform(matrix2);
		matrix.Dispose();
	}

	/// <summary>
	/// Text without the fixed marker is parsed as literal matrix numbers. Text that contains it is
	/// treated as a resource reference and resolved to a MatrixTransform.
	/// </summary>
	public void SetRenderTransform(string A_0)
	{
		System.Drawing.Drawing2D.Matrix matrix = null;
		if (!A_0.Contains(LanvoDex.Actions.PdfNamedAction.b("", 18)))
		{
			matrix = ParseMatrix(A_0);
		}
		else
		{
			object obj = FindResource(A_0);
			matrix = ParseMatrix((obj as LanvoDex.Exporting.XPS.Schema.MatrixTransform).Matrix);
		}
		TransformMatrix2 matrix2 = ToPdfMatrix(matrix);
		// The matrix is multiplied into the canvas's tracked Matrix and also concatenated into its
		// output. This keeps both in step, and it is also kept as currentMatrix.
		GetCanvas().Matrix.Multiply(matrix2);
		GetCanvas().ConcatenateTransform(matrix2);
		currentMatrix = matrix2;
		matrix.Dispose();
	}

	/// <summary>
	/// Maps the brush's Viewbox onto its Viewport, and does nothing when Viewbox is empty. Each
	/// axis is scaled by the viewport size over the viewbox size. For example, a viewbox width of
	/// 200 and a viewport width of 100 gives 0.5. The content is then shifted by minus the viewbox
	/// origin, with the viewport Y added, and clipped to the viewbox rectangle.
	/// </summary>
	public void RenderVisualBrush(LanvoDex.Exporting.XPS.Schema.VisualBrush A_0)
	{
		if (A_0.Viewbox != "")
		{
			System.Drawing.RectangleF rectangleF = ParseRectangle(A_0.Viewbox);
			System.Drawing.RectangleF rectangleF2 = ParseRectangle(A_0.Viewport);
			System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(1f, 0f, 0f, 1f, 0f - rectangleF.X, 0f - rectangleF.Y + rectangleF2.Y);
			TransformMatrix2 matrix2 = ToPdfMatrix(matrix);
			GetCanvas().ScaleTransform(rectangleF2.Width / rectangleF.Width, rectangleF2.Height / rectangleF.Height);
			GetCanvas().Matrix.Multiply(matrix2);
			GetCanvas().ConcatenateTransform(matrix2);
			GetCanvas().SetClip(rectangleF);
			matrix.Dispose();
		}
	}

	/// <summary>
	/// Copies the GDI+ matrix into a TransformMatrix2 and wraps it between two Y-mirroring scales
	/// of (1, -1). This converts it between the two coordinate systems' Y directions.
	/// </summary>
	private TransformMatrix2 ToPdfMatrix(System.Drawing.Drawing2D.Matrix A_0)
	{
		TransformMatrix2 obj = new TransformMatrix2();
		TransformMatrix2 matrix = new TransformMatrix2();
		matrix.Multiply(A_0);
		obj.Scale(1f, -1f);
		obj.Multiply(matrix);
		obj.Scale(1f, -1f);
		return obj;
	}

	/// <summary>
	/// Expects at least six numbers split by the separators array. Only the first six are used as
	/// the matrix elements. The last two, the translation, are converted with DipToPoints, and the
	/// other four are unitless. A null string throws ArgumentNullException.
	/// </summary>
	private System.Drawing.Drawing2D.Matrix ParseMatrix(string A_0)
	{
		float[] array = null;
		string[] array2 = null;
		if (A_0 != null)
		{
			array = new float[6];
			array2 = A_0.Split(separators);
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = ParseFloat(array2[i]);
			}
			System.Drawing.Drawing2D.Matrix result = new System.Drawing.Drawing2D.Matrix(array[0], array[1], array[2], array[3], DipToPoints(array[4]), DipToPoints(array[5]));
			return result;
		}
		throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
	}
}
