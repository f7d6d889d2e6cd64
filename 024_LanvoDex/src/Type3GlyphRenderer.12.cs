/*
 * Keeps the drawing state for rendering text and Type 3 glyphs onto a System.Drawing Graphics. It
 * applies named state parameters, parses matrix operands into the Graphics transform, and draws
 * text through a PathData object whose callbacks lead back into RenderTextItem and RenderGlyph.
 * SaveGraphicsState and RestoreGraphicsState work as a pair over parallel stacks: a save pushes
 * onto every stack, and a restore pops them back. DrawText wraps its own work in a Graphics save
 * and restore, so transforms applied while drawing end with the call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.Font;

internal partial class Type3GlyphRenderer : IDisposable, IDrawState
{
	private void ApplyStateParameter(string key, PdfObject2 value)
	{
		// Only a PdfNumber value sets number, so numeric keys ignore any other value type and
		// leave their fields unchanged.
		float number = 0f;
		bool isNumber = value is PdfNumber;
		if (isNumber)
		{
			number = (value as PdfNumber).GetFloat();
		}
		string name = key;
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		switch (name)
		{
			case "SC":
				if (isNumber)
				{
					Color color = GetColorState().GetStrokeColor();
					// Only the alpha channel changes and the RGB values are kept. Example: 0.5
					// gives 127, and with alphaPending and alphaValue 128 this becomes 127*128/255
					// = 63.
					byte b = (byte)(number * 255.0);
					if (alphaPending)
					{
						b = (byte)(b * alphaValue / 255);
					}
					GetColorState().SetStrokeColor(Color.FromArgb(b, color.R, color.G, color.B));
				}
				break;
			case "sc":
				if (isNumber)
				{
					Color color2 = GetColorState().GetFillColor();
					byte b3 = (byte)(number * 255.0);
					if (alphaPending)
					{
						b3 = (byte)(b3 * alphaValue / 255);
					}
					// The fill alpha is also stored in fillAlpha, apart from the color itself.
					fillAlpha = b3;
					GetColorState().SetFillColor(Color.FromArgb(b3, color2.R, color2.G, color2.B));
				}
				break;
			case "TL":
				if (isNumber)
				{
					LineWidth = number;
				}
				break;
			case "J":
				if (isNumber)
				{
					// The operand is truncated, so 1.7 selects Round. Values other than 0, 1 or 2
					// leave lineCap as it was.
					switch ((int)number)
					{
						case 0:
							lineCap = LineCap.Flat;
							break;
						case 1:
							lineCap = LineCap.Round;
							break;
						case 2:
							lineCap = LineCap.Square;
							break;
					}
				}
				break;
			case "j":
				if (isNumber)
				{
					switch ((int)number)
					{
						case 0:
							lineJoin = LineJoin.Miter;
							break;
						case 1:
							lineJoin = LineJoin.Round;
							break;
						case 2:
							lineJoin = LineJoin.Bevel;
							break;
					}
				}
				break;
			case "w":
				if (isNumber)
				{
					miterLimit = number;
				}
				break;
			case "Tm":
				// An indirect reference is resolved first. Any value that is not a dictionary
				// leaves currentResource null through the 'as' casts.
				if (value is PdfReference)
				{
					currentResource = (value as PdfReference).Resolve() as PdfDictionary;
				}
				else
				{
					currentResource = value as PdfDictionary;
				}
				break;
			case "Tf":
				if (value is PdfName2)
				{
					currentName = (value as PdfName2).GetValue();
				}
				break;
		}
	}

	private void ResetColorState()
	{
		glyphCache = new ColorState();
	}

	private void RestoreGraphicsState()
	{
		// Each stack is checked on its own, so a restore without a matching save leaves that part
		// of the state alone.
		if (patternStack.Count > 0)
		{
			glyphCache = patternStack.Pop();
		}
		if (graphicsStateStack.Count > 0)
		{
			GetGraphics().Restore(graphicsStateStack.Pop());
		}
		if (matrixStack.Count > 0)
		{
			currentMatrix = matrixStack.Pop();
		}
		// When fontNameStack is empty, the fields and brush below keep their current values.
		if (fontNameStack.Count <= 0)
		{
			return;
		}
		NamePrefix = fontNameStack.Pop();
		Rotation(lineWidthStack.Pop());
		SetOpacity(leadingStack.Pop());
		dashArgs = dashArrayStack.Pop();
		characterSpacing = characterSpacingStack.Pop();
		height = wordSpacingStack.Pop();
		LineWidth = textRiseStack.Pop();
		isStroked = strokeAdjustStack.Pop();
		filling = knockoutStack.Pop();
		lineCap = lineCapStack.Pop();
		lineJoin = lineJoinStack.Pop();
		miterLimit = miterLimitStack.Pop();
		// The current brush is disposed because the saved entry is a separate clone, not this
		// object.
		if (fillBrush != null)
		{
			fillBrush.Dispose();
			fillBrush = null;
		}
		if (brushStack.Count <= 0)
		{
			return;
		}
		fillBrush = brushStack.Pop();
	}

	private void SaveGraphicsState()
	{
		GraphicsState state = GetGraphics().Save();
		// The color state is cloned so that later changes cannot alter the saved snapshot.
		patternStack.Push(glyphCache.Clone());
		graphicsStateStack.Push(state);
		matrixStack.Push(currentMatrix);
		fontNameStack.Push(NamePrefix);
		lineWidthStack.Push(Rotation());
		leadingStack.Push(Opacity());
		dashArrayStack.Push(dashArgs);
		characterSpacingStack.Push(characterSpacing);
		wordSpacingStack.Push(height);
		textRiseStack.Push(LineWidth);
		strokeAdjustStack.Push(isStroked);
		knockoutStack.Push(filling);
		lineCapStack.Push(lineCap);
		lineJoinStack.Push(lineJoin);
		miterLimitStack.Push(miterLimit);
		// A null is pushed so that brushStack stays in step with the other stacks and a restore
		// can bring back "no brush".
		if (fillBrush == null)
		{
			brushStack.Push(null);
			return;
		}
		brushStack.Push(fillBrush.Clone() as Brush);
	}

	private void ApplyTextMatrix(string[] A_0)
	{
		// A seven-element operand array drops its first entry and uses the remaining six as m11
		// m12 m21 m22 dx dy.
		if (A_0.Length == 7)
		{
			A_0 = new string[6]
			{
				A_0[1],
				A_0[2],
				A_0[3],
				A_0[4],
				A_0[5],
				A_0[6]
			};
		}
		// Parsing runs before the try, so a malformed operand throws to the caller; only the
		// transform update is guarded.
		float m11 = float.Parse(A_0[0]);
		float m12 = float.Parse(A_0[1]);
		float m21 = float.Parse(A_0[2]);
		float m22 = float.Parse(A_0[3]);
		float dx = float.Parse(A_0[4]);
		float dy = float.Parse(A_0[5]);
		try
		{
			NeedsHorizontalOffset = false;
			// This matches a quarter-turn matrix. For [0 2 -2 0 10 20], dx becomes 8 and dy
			// becomes 22. The exact [0 1 -1 0] form keeps its offsets.
			if (m12 * m21 < 0f && m11 == 0f && m22 == 0f && m12 >= 0f && m21 < 0f)
			{
				NeedsHorizontalOffset = true;
				if (m12 != 1f || m21 != -1f)
				{
					dx += m21;
					dy += m12;
				}
			}
			// The off-diagonal terms and dy are negated for the y-down device space. For example,
			// [1 0 0 1 5 7] becomes Matrix(1, 0, 0, 1, 5, -7).
			m12 = 0f - m12;
			m21 = 0f - m21;
			if (m11 == 1f && m22 == -1f)
			{
				// For [1 0 0 -1 ...], a visible clip whose top is above zero flips dy here, so the
				// later negation cancels and dy is used as given.
				RectangleF clipBounds = GetGraphics().VisibleClipBounds;
				if (clipBounds.Y > 0f)
				{
					dy = 0f - dy;
				}
			}
			GetGraphics().Transform = BitmapHelper.Multiply(new Matrix(m11, m12, m21, m22, dx, 0f - dy), GetGraphics().Transform);
		}
		catch
		{
		}
	}

	private void SetBaseTransform(string[] A_0)
	{
		try
		{
			// Any parse failure or a short array is swallowed and leaves BaseTransform unchanged.
			// Two separate Matrix objects are built, so the two fields never share an instance.
			float num = float.Parse(A_0[0]);
			float num2 = float.Parse(A_0[1]);
			float num3 = float.Parse(A_0[2]);
			float num4 = float.Parse(A_0[3]);
			float num5 = float.Parse(A_0[4]);
			float num6 = float.Parse(A_0[5]);
			BaseTransform = new Matrix(num, num2, num3, num4, num5, num6);
			SetTextMatrix(new Matrix(num, num2, num3, num4, num5, num6));
		}
		catch
		{
		}
	}

	private void SetTextMatrix(Matrix A_0)
	{
		// Setting a text matrix clears currentPattern and resets the text position to the origin.
		// It also sets isClipped, which DrawText passes to FillPath2.
		currentMatrix = A_0;
		currentPattern = null;
		SetTextPosition(PointF.Empty);
		isClipped = true;
	}

	private void ApplyTransform(float A_0, float A_1, float A_2, float A_3, float A_4, float A_5)
	{
		// The y offset is negated, as in ApplyTextMatrix, before the matrix is combined with the
		// current transform.
		GetGraphics().Transform = BitmapHelper.MultiplyPrepend(new Matrix(A_0, A_1, A_2, A_3, A_4, 0f - A_5), GetGraphics().Transform);
	}

	private void SetFont(string[] A_0)
	{
		// The last operand is passed to Rotation and the second-to-last, with spaces removed, is
		// the font name.
		Rotation(float.Parse(A_0[A_0.Length - 1]));
		// A zero size falls back to the visible clip height minus 2, so a 100-high clip gives 98.
		if (Rotation() == 0f && GetGraphics() != null)
		{
			RectangleF clipBounds = GetGraphics().VisibleClipBounds;
			Rotation(clipBounds.Height - 2f);
		}
		SetFontName(A_0[A_0.Length - 2].Replace(" ", ""));
	}

	private void DrawText(string[] A_0, string A_1)
	{
		bool flag = false;
		PathData pathData = null;
		Type3Font type3Font = null;
		Matrix fontMatrix = null;
		GraphicsState state = GetGraphics().Save();
		// The matrix cached by the previous Type 3 draw replaces currentMatrix unless
		// pendingTransform is set.
		if (!pendingTransform && cachedMatrix != null)
		{
			currentMatrix = cachedMatrix;
		}
		if (A_1 == "Tx")
		{
			SendMoveCommand();
		}
		if (currentMatrix != null)
		{
			try
			{
				ApplyTransform(currentMatrix.Elements[0], currentMatrix.Elements[1], currentMatrix.Elements[2], currentMatrix.Elements[3], currentMatrix.Elements[4], currentMatrix.Elements[5]);
			}
			catch (Exception ex)
			{
				// An ArgumentException skips all drawing below, though the Graphics state is still
				// restored.
				if (ex is ArgumentException)
				{
					flag = true;
				}
			}
		}
		// Opposite signs of Rotation() and Opacity() rotate the text by 180 degrees, and both
		// negative flips it vertically. In both cases the text is shifted by twice Rotation().
		if ((Rotation() < 0f && Opacity() > 0f) || (Rotation() > 0f && Opacity() < 0f))
		{
			ApplyTransform(-1f, 0f, 0f, -1f, 0f, Rotation() * 2f);
		}
		else if (Rotation() < 0f && Opacity() < 0f)
		{
			ApplyTransform(1f, 0f, 0f, -1f, 0f, Rotation() * 2f);
		}
		string text2 = string.Join("", A_0);
		if (!flag)
		{
			// Lookup order is the suffixed key, then the plain key as PathData, then the plain key
			// as a string naming a standard font.
			if (resources.ContainsResource(GetFontKey() + "<suffix>"))
			{
				pathData = resources.GetResource(GetFontKey() + "<suffix>") as PathData;
			}
			else if (resources.GetResource(GetFontKey()) is PathData)
			{
				pathData = resources.GetResource(GetFontKey()) as PathData;
			}
			else if (resources.GetResource(GetFontKey()) is string)
			{
				pathData = new PathData();
				pathData.SetFontName(resources.GetResource(GetFontKey()) as string);
				pathData.SetStandard(true);
			}
			// With no resource found, a PathData with a minimal dictionary is used instead.
			if (pathData == null)
			{
				pathData = new PathData();
				PdfDictionary fontDictionary = new PdfDictionary();
				fontDictionary.SetItem("Row1", new PdfName2("1"));
				fontDictionary.SetItem("Row2", new PdfName2("0"));
				fontDictionary.SetItem("Row3", new PdfName2("0"));
				pathData.SetFontDictionary(fontDictionary);
			}
			pathData.SetFontSize(0f);
			pathData.SetFontSize(GetFontSize());
			if (pathData.HasGlyphs())
			{
				pathData.SetGlyphsEnabled(true);
			}
			// These callbacks route item drawing and glyph creation back into this renderer.
			pathData.DrawHandler = new PathData.DrawCallback(RenderTextItem);
			pathData.GlyphHandler = new Type3GlyphFactory(RenderGlyph);
			if (pathData.Font is Type3Font)
			{
				type3Font = pathData.Font as Type3Font;
				Color color = GetColorState().GetFillColor();
				type3Font.FontColorArgb = color.ToArgb();
				// A copy of FontMatrix is kept so that it can be put back on the font after
				// drawing.
				if (type3Font.FontMatrix != null)
				{
					float[] fontElements = type3Font.FontMatrix.Elements;
					fontMatrix = new Matrix(fontElements[0], fontElements[1], fontElements[2], fontElements[3], fontElements[4], fontElements[5]);
				}
			}
			string text = pathData.BuildText(this, A_1, text2);
			FillPath2(A_1, pathData, text, isClipped);
			if (currentMatrix != null && type3Font != null && type3Font.FontMatrix != null)
			{
				float[] elements = currentMatrix.Elements;
				// The cached x offset moves on by elements[0] times the font matrix OffsetX times
				// Rotation(), for example 1 * 0.5 * 10 = 5.
				cachedMatrix = new Matrix(elements[0], elements[1], elements[2], elements[3], currentMatrix.OffsetX + elements[0] * type3Font.FontMatrix.OffsetX * Rotation(), currentMatrix.OffsetY);
			}
			if (type3Font != null)
			{
				type3Font.FontMatrix = fontMatrix;
			}
		}
		// This discards every transform applied during this call.
		GetGraphics().Restore(state);
	}
}
