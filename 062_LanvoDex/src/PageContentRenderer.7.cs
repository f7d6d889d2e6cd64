/*
 * Walks a page's parsed content operations to collect the images they draw, keeping fill and
 * stroke color state current along the way so each image is produced against the colors in force
 * at that point. Named resource dictionaries are applied entry by entry through ApplyOperand,
 * which changes alpha, font size, resources and current text. SaveState and RestoreState push and
 * pop a group of parallel stacks, one per tracked field, so every RestoreState needs an earlier
 * matching SaveState. The remaining helpers parse matrix and line-width operands into the canvas
 * transform or renderer fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;

internal partial class PageContentRenderer : IDisposable
	, IContentRenderer
{
	/// <summary>
	/// Collects the images drawn by the page content.
	/// </summary>
	/// <returns>The images, or null when there are none.</returns>
	internal List<Image> ExtractImages(bool masked, bool inverted)
	{
		// Stays null until the first image is found, so a page with no images returns null rather
		// than an empty list.
		List<Image> images = null;
		if (contentElements == null)
		{
			return images;
		}
		// Operations are handled in stream order, so a color change takes effect only for images
		// that come after it.
		foreach (Operation operation in contentElements)
		{
			string operatorName = operation.OperatorName();
			string[] operands = operation.Operands();
			ContentStream target = operation.Target();
			// Every delimiter character is removed from the operator name before lookup, so the
			// same operator with or without delimiters maps to one code.
			char[] chars = delimiters;
			int index = 0;
			for (; index < chars.Length; index++)
			{
				char delimiter = chars[index];
				if (operatorName.Contains(delimiter.ToString()))
				{
					operatorName = operatorName.Replace(delimiter.ToString(), "");
				}
			}
			string key = operatorName.Trim();
			// The table is built once and then shared through LookupTables by every later call.
			if (LookupTables.StringCodeTable38 == null)
			{
				LookupTables.StringCodeTable38 = new Dictionary<string, int>(14)
				{
					{ PdfNamedAction.DecryptString("", 9), 0 },
					{ PdfNamedAction.DecryptString("", 9), 1 },
					{ PdfNamedAction.DecryptString("", 9), 2 },
					{ PdfNamedAction.DecryptString("", 9), 3 },
					{ PdfNamedAction.DecryptString("", 9), 4 },
					{ PdfNamedAction.DecryptString("", 9), 5 },
					{ PdfNamedAction.DecryptString("", 9), 6 },
					{ PdfNamedAction.DecryptString("", 9), 7 },
					{ PdfNamedAction.DecryptString("", 9), 8 },
					{ PdfNamedAction.DecryptString("", 9), 9 },
					{ PdfNamedAction.DecryptString("", 9), 10 },
					{ PdfNamedAction.DecryptString("", 9), 11 },
					{ PdfNamedAction.DecryptString("", 9), 12 },
					{ PdfNamedAction.DecryptString("", 9), 13 }
				};
			}
			int code;
			// Operators with no entry in the table have no effect on state or output.
			if (!LookupTables.StringCodeTable38.TryGetValue(key, out code))
			{
				continue;
			}
			switch (code)
			{
				// Cases 0 and 1 parse a color space from the operands and store it through two
				// different setters; the remaining color cases follow the same even/odd split.
				case 0:
					{
						CurrentState().ᜀ(ParseColorSpace(operands));
						break;
					}
				case 1:
					{
						CurrentState().ᜁ(ParseColorSpace(operands));
						break;
					}
				case 2:
					{
						CurrentState().ᜀ(new PDFColorSpace(ColorSpaceType.RGB));
						SetColor(operands, PdfNamedAction.DecryptString("", 9), CurrentState().ᜆ());
						break;
					}
				case 3:
					{
						CurrentState().ᜁ(new PDFColorSpace(ColorSpaceType.RGB));
						SetColor(operands, PdfNamedAction.DecryptString("", 9), CurrentState().ᜁ());
						break;
					}
				// Codes 4 and 5, and likewise 6 and 7, share a body that only passes the operands
				// to SetColor without changing the color space.
				case 4:
				case 5:
					{
						SetColor(operands, PdfNamedAction.DecryptString("", 9), CurrentState().ᜆ());
						break;
					}
				case 6:
				case 7:
					{
						SetColor(operands, PdfNamedAction.DecryptString("", 9), CurrentState().ᜁ());
						break;
					}
				case 8:
					{
						CurrentState().ᜀ(new PDFColorSpace(ColorSpaceType.Gray));
						SetColor(operands, PdfNamedAction.DecryptString("", 9), CurrentState().ᜆ());
						break;
					}
				case 9:
					{
						CurrentState().ᜁ(new PDFColorSpace(ColorSpaceType.Gray));
						SetColor(operands, PdfNamedAction.DecryptString("", 9), CurrentState().ᜁ());
						break;
					}
				case 10:
					{
						CurrentState().ᜀ(PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("", 9)));
						SetColor(operands, PdfNamedAction.DecryptString("", 9), CurrentState().ᜆ());
						break;
					}
				case 11:
					{
						CurrentState().ᜁ(PDFColorSpace.GetColorSpace(PdfNamedAction.DecryptString("", 9)));
						SetColor(operands, PdfNamedAction.DecryptString("", 9), CurrentState().ᜁ());
						break;
					}
				case 12:
					{
						// The operation's target must be a PdfDictionary; when no image is
						// produced, nothing is added.
						Image image = ImageXObject.CreateImageWithOptions(this, Canvas(), (PdfDictionary)target, masked, inverted);
						if (image != null)
						{
							if (images == null)
							{
								images = new List<Image>();
							}
							images.Add(image);
						}
						break;
					}
				case 13:
					{
						// A name that is not found in the resources ends this case without adding
						// anything.
						string name = operands[0].Replace(PdfNamedAction.DecryptString("", 9), "");
						if (!resources.ᜁ(name))
						{
							break;
						}
						ImageXObject xObject = resources.ᜂ(name) as ImageXObject;
						// When the resource is not already an ImageXObject, its dictionary is
						// wrapped in a new ImageXObject under the same name.
						if (xObject == null)
						{
							xObject = new ImageXObject(resources.ᜂ(name) as PdfDictionary, name);
						}
						Image[] xObjectImages = xObject.RenderImagesWithOptions(Canvas(), resources, this, masked, inverted);
						if (xObjectImages != null && xObjectImages.Length > 0)
						{
							if (images == null)
							{
								images = new List<Image>();
							}
							images.AddRange(xObjectImages);
						}
						break;
					}
			}
		}
		return images;
	}
	private void CloseCurrentFigure()
	{
		// Does nothing without a current path; any exception from CloseFigure is discarded.
		if (CurrentPath() != null)
		{
			try
			{
				CurrentPath().CloseFigure();
			}
			catch { }
		}
	}
	private sprḅ CreateGraphicsPathState(sprᰪ state)
	{
		return new sprḅ();
	}
	private void ApplyResources(string[] operands)
	{
		if (operands.Length <= 0)
		{
			return;
		}
		// Only the first operand is used, as the name to look up.
		string name = operands[0].Replace(PdfNamedAction.DecryptString("", 19), string.Empty);
		if (currentPage.Page() == null)
		{
			return;
		}
		Dictionary<string, object> entries = null;
		// Entries from the background page take precedence; the current page's resources are used
		// when those are missing or empty.
		if (backgroundPage != null)
		{
			entries = ToDictionary(backgroundPage.ᜂ(PdfNamedAction.DecryptString("", 19)) as PdfDictionary);
		}
		if (entries == null || entries.Count == 0)
		{
			entries = ToNamedDictionary((PdfDictionary)currentPage.Page().GetResources(), PdfNamedAction.DecryptString("", 19));
		}
		if (entries == null)
		{
			return;
		}
		// Keys other than the requested name are applied directly with their own value. The
		// matching key first clears Resources and CurrentText, then applies every entry of its
		// dictionary. For example, with keys A and B and name B, A is applied as one operand and
		// B's dictionary is expanded.
		foreach (string key in entries.Keys)
		{
			if (!key.Equals(name))
			{
				ApplyOperand(key, entries[key] as PdfObject);
				continue;
			}
			Resources = null;
			CurrentText = "";
			PdfDictionary state;
			// For a spr᳸ entry, the dictionary comes from its ᜅ() result.
			if (entries[name] is spr᳸)
			{
				state = (entries[name] as spr᳸).ᜅ() as PdfDictionary;
			}
			else
			{
				state = entries[name] as PdfDictionary;
			}
			if (state == null)
			{
				continue;
			}
			foreach (KeyValuePair<sprិ, PdfObject> entry in state.dmh())
			{
				ApplyOperand(entry.Key.ᜅ(), entry.Value);
			}
		}
	}
	private void ApplyOperand(string name, PdfObject value)
	{
		// The number is read before the name check, and it stays 0 for values that are not
		// PdfNumber.
		double number = 0d;
		bool isNumber = value is PdfNumber;
		if (isNumber)
		{
			number = (value as PdfNumber).GetIndex();
		}
		if (string.IsNullOrEmpty(name))
		{
			return;
		}
		if (LookupTables.StringCodeTable39 == null)
		{
			LookupTables.StringCodeTable39 = new Dictionary<string, int>(8)
			{
				{ PdfNamedAction.DecryptString("", 1), 0 },
				{ PdfNamedAction.DecryptString("", 1), 1 },
				{ PdfNamedAction.DecryptString("", 1), 2 },
				{ PdfNamedAction.DecryptString("", 1), 3 },
				{ PdfNamedAction.DecryptString("", 1), 4 },
				{ PdfNamedAction.DecryptString("", 1), 5 },
				{ PdfNamedAction.DecryptString("", 1), 6 },
				{ PdfNamedAction.DecryptString("", 1), 7 }
			};
		}
		int code;
		if (!LookupTables.StringCodeTable39.TryGetValue(name, out code))
		{
			return;
		}
		// Codes with no case below do nothing.
		switch (code)
		{
			case 0:
				{
					if (!isNumber)
					{
						break;
					}
					Color color = CurrentState().ᜂ();
					// The number is scaled to 0–255; for example, 0.5 gives 127.5, which truncates
					// to 127. With hasOpacity set, the result is further scaled by alphaScale/255.
					byte alpha = (byte)(number * 255d);
					if (hasOpacity)
					{
						alpha = (byte)(alpha * alphaScale / 255);
					}
					CurrentState().ᜁ(Color.FromArgb((int)alpha, (int)color.R, (int)color.G, (int)color.B));
					break;
				}
			case 1:
				{
					if (!isNumber)
					{
						break;
					}
					CurrentState().ᜃ();
					Color color = CurrentState().ᜃ();
					byte alpha = (byte)(number * 255d);
					if (hasOpacity)
					{
						alpha = (byte)(alpha * alphaScale / 255);
					}
					// Only this case records the computed alpha in lastAlpha.
					lastAlpha = alpha;
					CurrentState().ᜀ(Color.FromArgb((int)alpha, (int)color.R, (int)color.G, (int)color.B));
					break;
				}
			case 5:
				{
					if (isNumber)
					{
						FontSize((float)number);
					}
					break;
				}
			case 6:
				{
					if (value is spr᳸)
					{
						// For a spr᳸, the resources come from its ᜅ() result; otherwise, the value
						// itself is used when it is a dictionary.
						Resources = (value as spr᳸).ᜅ() as PdfDictionary;
						break;
					}
					Resources = value as PdfDictionary;
					break;
				}
			case 7:
				{
					if (value is sprិ)
					{
						CurrentText = (value as sprិ).ᜅ();
					}
					break;
				}
		}
	}
	private void RestoreState()
	{
		// These three stacks are popped only when not empty; the pops after them expect the
		// matching pushes from SaveState.
		if (colorStateStack.Count > 0)
		{
			currentState = colorStateStack.Pop();
		}
		if (graphicsStateStack.Count > 0)
		{
			Canvas().Restore(graphicsStateStack.Pop());
		}
		if (matrixStack.Count > 0)
		{
			transformMatrix = matrixStack.Pop();
		}
		// Each pop pairs with the push of the same field in SaveState.
		currentFontName = savedFontNames.Pop();
		LineWidth(numberStack.Pop());
		dashArray = arrayStack.Pop();
		characterSpacing2 = leadingStack.Pop();
		leading = savedLineWidths.Pop();
		fontSize = riseStack.Pop();
		hasLineWidth = flagStack.Pop();
	}
	private void SaveState()
	{
		// The canvas state is saved first so its token can be pushed alongside the other fields.
		System.Drawing.Drawing2D.GraphicsState state = Canvas().Save();
		colorStateStack.Push(currentState.ᜀ());
		graphicsStateStack.Push(state);
		matrixStack.Push(transformMatrix);
		savedFontNames.Push(currentFontName);
		numberStack.Push(LineWidth());
		arrayStack.Push(dashArray);
		leadingStack.Push(characterSpacing2);
		savedLineWidths.Push(leading);
		riseStack.Push(fontSize);
		flagStack.Push(hasLineWidth);
	}
	private void ApplyMatrixOperands(string[] operands)
	{
		// With seven operands, the first one is dropped and the next six are used.
		if (operands.Length == 7)
		{
			operands = new string[] { operands[1], operands[2], operands[3], operands[4], operands[5], operands[6] };
		}
		// Parsing happens outside the try, so a malformed operand throws to the caller.
		float a = float.Parse(operands[0]);
		float b = float.Parse(operands[1]);
		float c = float.Parse(operands[2]);
		float d = float.Parse(operands[3]);
		float e = float.Parse(operands[4]);
		float f = float.Parse(operands[5]);
		try
		{
			flipHorizontal = false;
			// For example, with a=0, b=1, c=-1 and d=0, flipHorizontal is set, e becomes e-1 and f
			// becomes f+1.
			if (b * c < 0f && a == 0f && d == 0f && b >= 0f && c < 0f)
			{
				flipHorizontal = true;
				e += c;
				f += b;
			}
			// b and c are negated here, and f is negated when the matrix is built.
			b = -b;
			c = -c;
			if (a == 1f && d == -1f)
			{
				RectangleF bounds = Canvas().VisibleClipBounds;
				// When the clip bounds start below zero on Y, f is negated here so that the later
				// negation restores its parsed value.
				if (bounds.Y > 0f)
				{
					f = -f;
				}
			}
			// Errors while combining the transforms are discarded, leaving the canvas transform
			// unchanged.
			Canvas().Transform = spr᩹.ᜁ(new Matrix(a, b, c, d, e, -f), Canvas().Transform);
		}
		catch
		{
		}
	}
	private void ConcatenateMatrixOperands(string[] operands)
	{
		try
		{
			// Parsing is inside the try, so malformed or missing operands are ignored without
			// changing the matrix.
			float a = float.Parse(operands[0]);
			float b = float.Parse(operands[1]);
			float c = float.Parse(operands[2]);
			float d = float.Parse(operands[3]);
			float e = float.Parse(operands[4]);
			float f = float.Parse(operands[5]);
			SetMatrix(new Matrix(a, b, c, d, e, f));
		}
		catch
		{
		}
	}
	private void SetMatrix(Matrix matrix)
	{
		// Only renderer fields change here, not the canvas transform; the clip path and current
		// point are reset and pending text is flagged.
		transformMatrix = matrix;
		clipPath = null;
		CurrentPoint((PointF)Point.Empty);
		HasPendingText = true;
	}
	private void ConcatenateMatrix(float a, float b, float c, float d, float e, float f)
	{
		// f is negated before the matrix is combined with the canvas transform.
		Canvas().Transform = spr᩹.ᜀ(new Matrix(a, b, c, d, e, -f), Canvas().Transform);
	}
	private void ApplyLineWidthOperands(string[] operands)
	{
		// The last operand is the width. A width of 0 is replaced with 0.001, so for example "0"
		// yields 0.001. The second-to-last operand, with a string removed, becomes the font name.
		LineWidth(float.Parse(operands[operands.Length - 1]));
		if (LineWidth() == 0f)
		{
			LineWidth(0.001f);
		}
		FontName(operands[operands.Length - 2].Replace(PdfNamedAction.DecryptString("", 8), ""));
	}
}
