/*
 * Interprets one page-content operator against this renderer's shared state. Characters listed in
 * contentChars are stripped from the operator name and the result is trimmed. That name is then
 * looked up in a static name-to-index table, which is built on the first call and reused
 * afterwards. The index picks a handler that changes graphics, text, color, path, clipping or
 * layer state, or paints. Fields such as isClipping, contentVisible, clipMode and layerDefinitions
 * carry state from one operator to the next, so calls must arrive in content order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.Graphics;

internal partial class ContentRenderer : IDisposable, IDrawingOptions
{
	/// <summary>
	/// Returns nothing. Every effect is a field update or a call into the renderer's helpers, and
	/// an operator with an unknown name changes nothing.
	/// </summary>
	private void ApplyMatrix(ContentOperator contentOperator)
	{
		// The same key goes to every PdfNamedAction.b call here, so the table entries and the
		// comparisons in the cases are produced the same way.
		int key = 2;
		string op = contentOperator.xhe();
		string[] operands = contentOperator.xhc();
		// The stream is used only by case 31, which casts it to PdfDictionary.
		MetadataStream stream = contentOperator.xhf();
		char[] chars = contentChars;
		// Each character of contentChars is removed wherever it occurs in op. The untrimmed result
		// is still passed on to DrawForm in later cases.
		for (int n = 0; n < chars.Length; n++)
		{
			string ch = chars[n].ToString();
			if (op.Contains(ch))
			{
				op = op.Replace(ch, "");
			}
		}
		string name = op.Trim();
		// The table is static and is filled only while it is null. Its capacity of 66 matches the
		// 66 entries, indexed 0 to 65.
		if (ActionIndex.atre == null)
		{
			ActionIndex.atre = new Dictionary<string, int>(66)
			{
				{ PdfNamedAction.b("", key), 0 },
				{ PdfNamedAction.b("", key), 1 },
				{ PdfNamedAction.b("", key), 2 },
				{ PdfNamedAction.b("", key), 3 },
				{ PdfNamedAction.b("", key), 4 },
				{ PdfNamedAction.b("", key), 5 },
				{ PdfNamedAction.b("", key), 6 },
				{ PdfNamedAction.b("", key), 7 },
				{ PdfNamedAction.b("", key), 8 },
				{ PdfNamedAction.b("", key), 9 },
				{ PdfNamedAction.b("", key), 10 },
				{ PdfNamedAction.b("", key), 11 },
				{ PdfNamedAction.b("", key), 12 },
				{ PdfNamedAction.b("", key), 13 },
				{ PdfNamedAction.b("", key), 14 },
				{ PdfNamedAction.b("", key), 15 },
				{ PdfNamedAction.b("", key), 16 },
				{ PdfNamedAction.b("", key), 17 },
				{ PdfNamedAction.b("", key), 18 },
				{ PdfNamedAction.b("", key), 19 },
				{ PdfNamedAction.b("", key), 20 },
				{ PdfNamedAction.b("", key), 21 },
				{ PdfNamedAction.b("", key), 22 },
				{ PdfNamedAction.b("", key), 23 },
				{ PdfNamedAction.b("", key), 24 },
				{ PdfNamedAction.b("", key), 25 },
				{ PdfNamedAction.b("", key), 26 },
				{ PdfNamedAction.b("", key), 27 },
				{ PdfNamedAction.b("", key), 28 },
				{ PdfNamedAction.b("", key), 29 },
				{ PdfNamedAction.b("", key), 30 },
				{ PdfNamedAction.b("", key), 31 },
				{ PdfNamedAction.b("", key), 32 },
				{ PdfNamedAction.b("", key), 33 },
				{ PdfNamedAction.b("", key), 34 },
				{ PdfNamedAction.b("", key), 35 },
				{ PdfNamedAction.b("", key), 36 },
				{ PdfNamedAction.b("", key), 37 },
				{ PdfNamedAction.b("", key), 38 },
				{ PdfNamedAction.b("", key), 39 },
				{ PdfNamedAction.b("", key), 40 },
				{ PdfNamedAction.b("", key), 41 },
				{ PdfNamedAction.b("", key), 42 },
				{ PdfNamedAction.b("", key), 43 },
				{ PdfNamedAction.b("", key), 44 },
				{ PdfNamedAction.b("", key), 45 },
				{ PdfNamedAction.b("", key), 46 },
				{ PdfNamedAction.b("", key), 47 },
				{ PdfNamedAction.b("", key), 48 },
				{ PdfNamedAction.b("", key), 49 },
				{ PdfNamedAction.b("", key), 50 },
				{ PdfNamedAction.b("", key), 51 },
				{ PdfNamedAction.b("", key), 52 },
				{ PdfNamedAction.b("", key), 53 },
				{ PdfNamedAction.b("", key), 54 },
				{ PdfNamedAction.b("", key), 55 },
				{ PdfNamedAction.b("", key), 56 },
				{ PdfNamedAction.b("", key), 57 },
				{ PdfNamedAction.b("", key), 58 },
				{ PdfNamedAction.b("", key), 59 },
				{ PdfNamedAction.b("", key), 60 },
				{ PdfNamedAction.b("", key), 61 },
				{ PdfNamedAction.b("", key), 62 },
				{ PdfNamedAction.b("", key), 63 },
				{ PdfNamedAction.b("", key), 64 },
				{ PdfNamedAction.b("", key), 65 }
			};
		}
		int index;
		// A name that is missing from the table ends the call before any state is touched.
		if (!ActionIndex.atre.TryGetValue(name, out index))
		{
			return;
		}
		switch (index)
		{
			case 0:
				SaveGraphicsState();
				return;
			case 1:
				RestoreGraphicsState();
				return;
			case 2:
				SetMatrixFromOperands(operands);
				isClipping = true;
				return;
			// If fontNameStack is empty, the state is saved first. The operands are applied only
			// when xcd() returns false.
			case 3:
				if (fontNameStack.Count == 0)
				{
					SaveGraphicsState();
				}
				if (!xcd())
				{
					ApplyMatrixOperands(operands);
				}
				return;
			case 4:
				SetCurrentMatrix(new Matrix());
				textMatrix = new Matrix();
				isClipping = false;
				pendingMatrix = null;
				return;
			// Unlike case 4, this case also clears clipRegion and assigns currentMatrix directly
			// instead of going through SetCurrentMatrix.
			case 5:
				clipRegion = null;
				currentMatrix = new Matrix();
				textMatrix = new Matrix();
				isClipping = false;
				pendingMatrix = null;
				return;
			case 6:
				SetTextRise();
				isClipping = true;
				return;
			case 7:
			case 8:
			case 9:
				// Drawing happens only when the content is visible and a stroke or clip-text flag
				// is on. isClipping is raised only for one particular trimmed name and is always
				// lowered after DrawForm.
				if ((isStrokeEnabled || clipTextMode) && contentVisible)
				{
					if (op.Trim() == PdfNamedAction.b("", key))
					{
						isClipping = true;
					}
					DrawForm(operands, op);
					hasPendingText = true;
					isClipping = false;
				}
				return;
			case 10:
				ShowTextOperands(operands);
				return;
			case 11:
				// The branch is chosen by operand shape. Two operands starting with '/' go to the
				// text handler, and two other operands translate. Six operands set the matrix, and
				// one parenthesized operand draws. Any other count does nothing, and an exception
				// from any branch ends the case silently.
				try
				{
					if (operands.Length == 2 && operands[0].Length > 0 && operands[0][0] == '/')
					{
						ShowTextOperands(operands);
					}
					else if (operands.Length == 2)
					{
						ApplyTranslate(operands, true);
						isClipping = true;
					}
					else if (operands.Length == 6)
					{
						SetMatrixFromOperands(operands);
						isClipping = true;
					}
					else if (operands.Length == 1 && operands[0].Length > 0 && operands[0][0] == '('
						&& operands[0][operands[0].Length - 1] == ')' && contentVisible
						&& (isStrokeEnabled || clipTextMode))
					{
						DrawForm(operands, op);
					}
				}
				catch
				{
				}
				return;
			case 12:
				// Cases 12 and 13 differ only in the flag passed to ApplyTranslate.
				ApplyTranslate(operands, true);
				isClipping = true;
				return;
			case 13:
				ApplyTranslate(operands, false);
				isClipping = true;
				return;
			case 14:
				// Requires at least one operand that float.Parse accepts.
				leading = float.Parse(operands[0]);
				isClipping = true;
				return;
			case 15:
				SetScaleY(operands);
				isClipping = true;
				return;
			case 16:
				SetOpacity(operands);
				isClipping = true;
				return;
			case 17:
				SetScaleX(operands);
				isClipping = true;
				return;
			case 18:
			{
				// renderDepth keeps the raw number even if it matches no enum member. In that case
				// the three flags keep their previous values.
				int mode = int.Parse(operands[0]);
				renderDepth = mode;
				switch ((TextRenderingMode)mode)
				{
					case TextRenderingMode.Fill:
						clipMode = false;
						isStrokeEnabled = true;
						clipTextMode = false;
						return;
					case TextRenderingMode.Stroke:
						clipMode = false;
						isStrokeEnabled = false;
						clipTextMode = true;
						return;
					case TextRenderingMode.FillStroke:
						clipMode = false;
						isStrokeEnabled = true;
						clipTextMode = true;
						return;
					case TextRenderingMode.None:
						clipMode = false;
						isStrokeEnabled = false;
						clipTextMode = false;
						return;
					case TextRenderingMode.ClipFill:
						isStrokeEnabled = true;
						clipTextMode = false;
						clipMode = false;
						return;
					case TextRenderingMode.ClipStroke:
						isStrokeEnabled = false;
						clipTextMode = true;
						clipMode = false;
						return;
					case TextRenderingMode.ClipFillStroke:
						clipMode = false;
						isStrokeEnabled = true;
						clipTextMode = true;
						return;
					// Clip is the only mode that sets clipMode. Cases 31 and 32 consume that flag
					// by clearing it instead of drawing.
					case TextRenderingMode.Clip:
						clipMode = true;
						isStrokeEnabled = true;
						clipTextMode = true;
						return;
				}
				return;
			}
			case 19:
				// Cases 19 and 20 install a resolved color space through pmi and pmk respectively.
				// Cases 21 to 30 install a fixed space, or reuse the current one in cases 23 to
				// 26, and then hand the operands to SetFillColor.
				xck().pmi(ResolveColorSpace(operands));
				return;
			case 20:
				xck().pmk(ResolveColorSpace(operands));
				return;
			case 21:
				xck().pmi(new PDFColorSpace(ColorSpaceType.RGB));
				SetFillColor(operands, PdfNamedAction.b("", key), xck().pmm());
				return;
			case 22:
				xck().pmk(new PDFColorSpace(ColorSpaceType.RGB));
				SetFillColor(operands, PdfNamedAction.b("", key), xck().pmk());
				return;
			case 23:
			case 24:
				SetFillColor(operands, PdfNamedAction.b("", key), xck().pmm());
				return;
			case 25:
			case 26:
				SetFillColor(operands, PdfNamedAction.b("", key), xck().pmk());
				return;
			case 27:
				xck().pmi(new PDFColorSpace(ColorSpaceType.Gray));
				SetFillColor(operands, PdfNamedAction.b("", key), xck().pmm());
				return;
			case 28:
				xck().pmk(new PDFColorSpace(ColorSpaceType.Gray));
				SetFillColor(operands, PdfNamedAction.b("", key), xck().pmk());
				return;
			case 29:
				xck().pmi(PDFColorSpace.GetColorSpace(PdfNamedAction.b("", key)));
				SetFillColor(operands, PdfNamedAction.b("", key), xck().pmm());
				return;
			case 30:
				xck().pmk(PDFColorSpace.GetColorSpace(PdfNamedAction.b("", key)));
				SetFillColor(operands, PdfNamedAction.b("", key), xck().pmk());
				return;
			case 31:
			{
				// The saved state is restored at the end, so the one-unit shift below never
				// outlasts this operator. The shift is along x when clipPending is set and along y
				// otherwise.
				GraphicsState state = xcl().Save();
				if (clipPending)
				{
					xcl().TranslateTransform(-1f, 0f);
				}
				else
				{
					xcl().TranslateTransform(0f, -1f);
				}
				if (clipMode)
				{
					clipMode = false;
				}
				else if (!hasClipPath)
				{
					ContentElement.xgl(this, xcl(), (PdfDictionary)stream);
				}
				else
				{
					// With a clip path present, the result replaces type3Graphics and, if it is
					// not null, receives the current contentElements.
					type3Graphics = ContentElement.xgo(this, xcl(), (PdfDictionary)stream, type3Graphics);
					if (type3Graphics != null)
					{
						type3Graphics.ContentElements = contentElements;
					}
				}
				xcl().Restore(state);
				return;
			}
			case 32:
				if (clipMode)
				{
					clipMode = false;
				}
				else if (contentVisible)
				{
					ExecuteStateOperator(operands);
				}
				return;
			case 33:
				AppendRectangle(operands);
				// The bounding rectangle is recorded only when the field type is Tx.
				if (xci() == FormFieldFTType.Tx)
				{
					SetBoundingRect(operands);
				}
				return;
			case 34:
				__n59e19706d51d39f66711c265(operands);
				return;
			case 35:
				LoadNamedResources(operands);
				return;
			case 36:
				CloseCurrentFigure();
				if (contentVisible)
				{
					StrokePath(FillMode.Winding);
				}
				return;
			case 37:
				// Unlike case 36, this stroke is not gated on contentVisible.
				CloseCurrentFigure();
				StrokePath(FillMode.Alternate);
				return;
			case 38:
				if (contentVisible)
				{
					StrokePath(FillMode.Winding);
				}
				return;
			case 39:
				if (contentVisible)
				{
					StrokePath(FillMode.Alternate);
				}
				return;
			case 40:
				// Replaces the current path with an empty one.
				xbt(new GraphicsPath());
				return;
			case 41:
				return;
			case 42:
				// Null or empty operands leave lineWidth2 unchanged.
				if (operands != null && operands.Length > 0)
				{
					lineWidth2 = float.Parse(operands[0]);
				}
				return;
			case 43:
				xcm().FillMode = FillMode.Winding;
				// Case 43 clips only when the path has points, while case 44 intersects the clip
				// regardless.
				if (xcm().PointCount > 0)
				{
					xcl().SetClip(xcm(), CombineMode.Intersect);
				}
				return;
			case 44:
				xcm().FillMode = FillMode.Alternate;
				xcl().SetClip(xcm(), CombineMode.Intersect);
				return;
			case 45:
				if (contentVisible)
				{
					StrokePath2(FillMode.Winding);
				}
				return;
			case 46:
				CloseCurrentFigure();
				if (contentVisible)
				{
					StrokePath2(FillMode.Winding);
				}
				return;
			case 47:
				if (contentVisible)
				{
					FillPathWithBrush(FillMode.Alternate);
				}
				// The current point is reset even when nothing was filled because the layer is
				// hidden.
				xbt(PointF.Empty);
				return;
			case 48:
			case 49:
				if (contentVisible)
				{
					FillPathWithBrush(FillMode.Winding);
				}
				xbt(PointF.Empty);
				return;
			case 50:
				CurveToCurrentStart(operands);
				return;
			case 51:
				CurveToQuad(operands);
				return;
			case 52:
				CloseCurrentFigure();
				return;
			case 53:
				ExecuteOperator(operands);
				return;
			case 54:
				CurveTo(operands);
				return;
			case 55:
				LineTo(operands);
				return;
			case 56:
				if (contentVisible)
				{
					SetColorSpace(operands);
				}
				return;
			case 57:
			case 58:
			{
				// Layers form a stack, and visibility follows the newest entry.
				PageLayerDefine layer = FindLayerDefine(operands);
				layerDefinitions.Add(layer);
				contentVisible = layer.Displayed;
				return;
			}
			case 59:
				// Popping restores the visibility of the new top, or true when the stack is empty.
				// For example, after pushing a hidden layer and then a shown one, one pop hides
				// content and a second pop makes it visible again.
				if (layerDefinitions.Count > 0)
				{
					layerDefinitions.RemoveAt(layerDefinitions.Count - 1);
				}
				if (layerDefinitions.Count != 0)
				{
					contentVisible = layerDefinitions[layerDefinitions.Count - 1].Displayed;
				}
				else
				{
					contentVisible = true;
				}
				return;
			case 60:
			{
				// A null matrix skips the operator, including parsing its operand.
				if (currentMatrix == null)
				{
					return;
				}
				float offset = float.Parse(operands[0]);
				// A nonzero value is remembered in opacity and translated by. Zero undoes the last
				// remembered shift. For example, 5 moves by 5 and stores 5, then 0 moves by -5 and
				// stores 0.
				if (offset != 0f)
				{
					opacity = offset;
				}
				else
				{
					offset = -opacity;
					opacity = 0f;
				}
				currentMatrix.Translate(0f, offset);
				SetCurrentMatrix(currentMatrix);
				isClipping = true;
				return;
			}
			case 61:
				// Values other than 0, 1 or 2 leave lineCap unchanged, and case 62 treats lineJoin
				// the same way.
				switch (int.Parse(operands[0]))
				{
					case 0:
						lineCap = LineCap.Flat;
						return;
					case 1:
						lineCap = LineCap.Round;
						return;
					case 2:
						lineCap = LineCap.Square;
						return;
				}
				return;
			case 62:
				switch (int.Parse(operands[0]))
				{
					case 0:
						lineJoin = LineJoin.Miter;
						return;
					case 1:
						lineJoin = LineJoin.Round;
						return;
					case 2:
						lineJoin = LineJoin.Bevel;
						return;
				}
				return;
			case 63:
				miterLimit = float.Parse(operands[0]);
				return;
			// Indices 64 and 65 come here and have no effect.
			default:
				return;
		}
	}
}
