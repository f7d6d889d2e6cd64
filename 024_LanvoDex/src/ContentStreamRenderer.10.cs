/*
 * Draws an embedded content dictionary into a target rectangle on the shared canvas, and finds
 * page layer definitions by name. DrawLayer saves the canvas state and builds up a transform from
 * the rectangle, an optional outer box and the dictionary's own box. It then hands drawing to a
 * ContentOperator, which either paints directly or, when collectImages is set, returns images to
 * collect. The canvas state is restored on both exit paths.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ContentStreamRenderer : IPageStyle, IDisposable
{
	private void DrawLayer(PdfDictionary A_0, PdfDictionary A_1, RectangleF A_2, int A_3, string A_4)
	{
		SaveGraphicsState();
		GraphicsState state = Canvas().Save();
		if (LanvoDex.Actions.PdfNamedAction.b("", 7) == A_4 || LanvoDex.Actions.PdfNamedAction.b("", 7) == A_4)
		{
			// A negative vertical scale means the canvas is flipped, so a flip plus a page-height
			// shift is prepended.
			if (Canvas().Transform.Elements[3] < 0f)
			{
				Canvas().Transform = TransformHelper.Multiply(new Matrix(1f, 0f, 0f, -1f, 0f, 0f - page.GetHeight()), Canvas().Transform);
			}
		}
		// Prepending the translation moves the origin to the target rectangle, with its Y negated.
		Canvas().Transform = TransformHelper.Multiply(new Matrix(1f, 0f, 0f, 1f, A_2.X, 0f - A_2.Y), Canvas().Transform);
		if (A_1 != null && A_1.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 7)))
		{
			PdfArray outerBox = A_1.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfArray;
			RectangleF outerRect = outerBox.ToRectangle();
			// Scales the outer box onto the rectangle: a 200-wide rectangle over a 100-wide box
			// gives an X scale of 2.
			Canvas().ScaleTransform(A_2.Width / outerRect.Width, A_2.Height / outerRect.Height);
		}
		// With no dictionary, only a blue line along the rectangle's top edge is drawn, and any
		// drawing exception is swallowed.
		if (A_0 == null)
		{
			Pen pen = new Pen(Color.Blue);
			try
			{
				Canvas().DrawLine(pen, new PointF(0f, 0f), new PointF(A_2.Width, 0f));
			}
			catch
			{
			}
			pen.Dispose();
			Canvas().Restore(state);
			return;
		}
		if (A_0.ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", 7)))
		{
			PdfObject boxObject = A_0.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 7));
			if (boxObject != null)
			{
				if (boxObject is IndirectReference)
				{
					boxObject = ((IndirectReference)boxObject).GetInnerObject();
				}
				if (boxObject is PdfArray)
				{
					RectangleF rectangleF = ((PdfArray)boxObject).ToRectangle();
					if (rectangleF.Y < 0f)
					{
						Canvas().TranslateTransform(0f, rectangleF.Y);
					}
					// For this name with a positive rotation, width and height swap: a 100x50 box
					// in a 50x100 rectangle scales by 1 on both axes.
					if (LanvoDex.Actions.PdfNamedAction.b("", 7) == A_4 && A_3 > 0)
					{
						if (rectangleF.Height != 0f && rectangleF.Width != 0f)
						{
							Canvas().ScaleTransform(A_2.Width / rectangleF.Height, A_2.Height / rectangleF.Width);
						}
					}
					else if (A_2.Width > 20f && rectangleF.Height != 0f && rectangleF.Width != 0f)
					{
						PdfArray matrixArray = A_0.GetValue(LanvoDex.Actions.PdfNamedAction.b("", 7)) as PdfArray;
						// The axes also swap when the array's third entry is -1 and the rotation
						// is exactly 90.
						if (matrixArray != null && (matrixArray.GetAt(2) as PdfNumber).GetIntValue() == -1 && A_3 == 90)
						{
							Canvas().ScaleTransform(A_2.Height / rectangleF.Width, A_2.Width / rectangleF.Height);
						}
						else
						{
							Canvas().ScaleTransform(A_2.Width / rectangleF.Width, A_2.Height / rectangleF.Height);
						}
					}
				}
			}
		}
		PdfDictionary sprite = A_0;
		string cft = Guid.NewGuid().ToString();
		ContentOperator contentOperator = new ContentOperator(sprite, cft);
		PropertyBag2 resources = ContentOperator.MergeResources(contentOperator.GetResources(), A_0);
		if (Page() != null)
		{
			contentOperator.SetPage(Page().GetWidget());
		}
		contentOperator.SetRotation(A_3);
		if (!collectImages)
		{
			contentOperator.Draw(Canvas(), resources, this);
		}
		else
		{
			// Returned images are appended to collectedImages; a null or empty result adds
			// nothing.
			Image[] array = contentOperator.DrawToImages(Canvas(), resources, this);
			if (array != null && array.Length > 0)
			{
				for (int i = 0; i < array.Length; i++)
				{
					collectedImages.Add(array[i]);
				}
			}
		}
		// The flag is overwritten on each call, so it reflects only the last drawn layer.
		HasUnhandledOperator = contentOperator.GetHasUnhandledOperator();
		Canvas().Restore(state);
	}

	private void DrawPage(ContentOperation A_0)
	{
		RenderOperation(A_0);
	}

	private LanvoDex.PageLayerDefine FindLayerDefine(string[] A_0)
	{
		LanvoDex.PageLayerDefine pageLayerDefine = null;
		string text = "";
		if (A_0.Length > 1)
		{
			// Leading slashes are stripped from the second token to get the layer name; a single
			// token leaves the name empty.
			text = A_0[1].TrimStart('/');
		}
		if (page.GetWidget() is LanvoDex.PdfPageWidget)
		{
			List<LanvoDex.PageLayerDefine> pageLayerDefines = ((LanvoDex.PdfPageWidget)page.GetWidget()).PageLayerDefines;
			foreach (LanvoDex.PageLayerDefine current in pageLayerDefines)
			{
				// The comparison uses the current culture and ignores case; the first match wins.
				if (current.LayerId.Equals(text, StringComparison.CurrentCultureIgnoreCase))
				{
					pageLayerDefine = current;
					break;
				}
			}
		}
		if (pageLayerDefine == null)
		{
			// An unmatched name yields a new definition that uses the name for both of its string
			// arguments.
			pageLayerDefine = new LanvoDex.PageLayerDefine(text, text, true);
		}
		return pageLayerDefine;
	}
}
