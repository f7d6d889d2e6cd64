internal partial class AppearanceWriter : System.IDisposable
{
	/// <summary>
	/// Dispatches one parsed content-stream operator to the handler that updates this writer's
	/// graphics, text, path, color and layer state. Every case returns at once, and any operator
	/// with no case label falls to the default and is ignored. Before matching, the name is
	/// stripped of every character in bracketPairs and then trimmed.
	/// </summary>
	private void ProcessContent(ContentOperator contentOperator)
	{
		string name = contentOperator.OperatorName();
		string[] operands = contentOperator.Operands();
		PdfStream state = contentOperator.State();
		// Replace deletes every occurrence of each bracket character, so a token that carries
		// bracket characters around an operator reduces to the bare operator and still reaches its
		// plain case label.
		char[] array = bracketPairs;
		for (int j = 0; j < array.Length; j++)
		{
			char c = array[j];
			if (name.Contains(c.ToString()))
			{
				name = name.Replace(c.ToString(), "");
			}
		}
		switch (name.Trim())
		{
		default:
			return;
		case null:
			return;
		case "q":
			SaveGraphicsState();
			return;
		case "Q":
			RestoreGraphicsState();
			return;
		// IsSuspended is set to true after each text-positioning and text-state operator below. It
		// is cleared only by BT, by ET and after a Tj-style string is drawn.
		case "Tm":
			SetBaseMatrix(operands);
			IsSuspended = true;
			return;
		case "cm":
			// The graphics state is saved first only when no font name has been pushed. The matrix
			// is applied only outside a text object, so a cm between BT and ET changes nothing
			// here.
			if (FontNameStack.Count == 0)
			{
				SaveGraphicsState();
			}
			if (!IsInTextObject())
			{
				ApplyMatrixOperands(operands);
			}
			return;
		case "BT":
			// In WPF, default(Matrix) is the identity, so each new text object starts from
			// untransformed current, base and pending matrices.
			SetCurrentMatrix(default(System.Windows.Media.Matrix));
			BaseMatrix = default(System.Windows.Media.Matrix);
			IsSuspended = false;
			PendingMatrix = default(System.Windows.Media.Matrix);
			return;
		case "ET":
			CurrentGlyph = null;
			CurrentTransform = default(System.Windows.Media.Matrix);
			BaseMatrix = default(System.Windows.Media.Matrix);
			IsSuspended = false;
			PendingMatrix = default(System.Windows.Media.Matrix);
			return;
		case "T*":
			ResetTranslation();
			IsSuspended = true;
			return;
		case "Tj":
		case "'":
		case "\"":
			// Strings are drawn only when the render mode from Tr has set IsOverprint or
			// IsAntialiased, and the innermost marked-content layer is displayed (hasText).
			// isDrawn records that a string was drawn.
			if ((IsOverprint || IsAntialiased) && hasText)
			{
				// When the name equals the value returned by PdfNamedAction.b, IsSuspended is
				// raised before DrawForm. It is cleared after DrawForm whatever the name.
				if (name.Trim() == LanvoDex.Actions.PdfNamedAction.b("", 17))
				{
					IsSuspended = true;
				}
				DrawForm(operands, name);
				isDrawn = true;
				IsSuspended = false;
			}
			return;
		case "Tf":
			SetFontFromOperands(operands);
			return;
		case "TJ":
			// The action depends on the operand shape. Two operands starting with a slash, such as
			// ["/F1","12"], set the font; any other pair translates; six operands replace the base
			// matrix; a single parenthesized string is drawn under the same checks as Tj. Any
			// exception is swallowed, so the state stays as far as the handler got.
			try
			{
				if (operands.Length == 2 && operands[0].Length > 0 && operands[0][0] == '/')
				{
					SetFontFromOperands(operands);
				}
				else if (operands.Length == 2)
				{
					TranslateMatrix(operands, true);
					IsSuspended = true;
				}
				else if (operands.Length == 6)
				{
					SetBaseMatrix(operands);
					IsSuspended = true;
				}
				else if (operands.Length == 1 && operands[0].Length > 0 && operands[0][0] == '(' && operands[0][operands[0].Length - 1] == ')' && hasText && (IsOverprint || IsAntialiased))
				{
					DrawForm(operands, name);
				}
			}
			catch
			{
			}
			return;
		case "TD":
			TranslateMatrix(operands, true);
			IsSuspended = true;
			return;
		case "Td":
			TranslateMatrix(operands, false);
			IsSuspended = true;
			return;
		case "TL":
			// This parse, like those in Tr, Ts, J, j and M, has no guard. An empty operand array
			// or a non-numeric operand throws to the caller. float.Parse also follows the current
			// culture.
			leading = float.Parse(operands[0]);
			IsSuspended = true;
			return;
		case "Tc":
			SetLineHeight(operands);
			IsSuspended = true;
			return;
		case "Tw":
			SetLineSpacing(operands);
			IsSuspended = true;
			return;
		case "Tz":
			SetLineWidth(operands);
			IsSuspended = true;
			return;
		case "Tr":
		{
			// The integer is cast directly to the enum, so a value matching no case leaves all
			// three flags as they were. Of the eight cases, only Clip sets isClipping to true.
			int modeValue = int.Parse(operands[0]);
			LanvoDex.Graphics.TextRenderingMode textRenderingMode = (LanvoDex.Graphics.TextRenderingMode)modeValue;
			switch (textRenderingMode)
			{
			case LanvoDex.Graphics.TextRenderingMode.Fill:
				isClipping = false;
				IsOverprint = true;
				IsAntialiased = false;
				break;
			case LanvoDex.Graphics.TextRenderingMode.Stroke:
				isClipping = false;
				IsOverprint = false;
				IsAntialiased = true;
				break;
			case LanvoDex.Graphics.TextRenderingMode.FillStroke:
				isClipping = false;
				IsOverprint = true;
				IsAntialiased = true;
				break;
			case LanvoDex.Graphics.TextRenderingMode.None:
				isClipping = false;
				IsOverprint = false;
				IsAntialiased = false;
				break;
			case LanvoDex.Graphics.TextRenderingMode.ClipFill:
				IsOverprint = true;
				IsAntialiased = false;
				isClipping = false;
				break;
			case LanvoDex.Graphics.TextRenderingMode.ClipStroke:
				IsOverprint = false;
				IsAntialiased = true;
				isClipping = false;
				break;
			case LanvoDex.Graphics.TextRenderingMode.ClipFillStroke:
				isClipping = false;
				IsOverprint = true;
				IsAntialiased = true;
				break;
			case LanvoDex.Graphics.TextRenderingMode.Clip:
				isClipping = true;
				IsOverprint = true;
				IsAntialiased = true;
				break;
			}
			return;
		}
		case "cs":
			// The lowercase color operators (cs, rg, sc, scn, g, k) go through PaintState().olt
			// and olx. Their uppercase counterparts go through olv, which keeps the two color
			// slots separate.
			PaintState().olt(ParseColorSpace(operands));
			return;
		case "CS":
			PaintState().olv(ParseColorSpace(operands));
			return;
		case "rg":
			PaintState().olt(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB));
			SetColorFromOperands(operands, LanvoDex.Actions.PdfNamedAction.b("", 17), PaintState().olx());
			return;
		case "RG":
			PaintState().olv(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB));
			SetColorFromOperands(operands, LanvoDex.Actions.PdfNamedAction.b("", 17), PaintState().olv());
			return;
		case "sc":
		case "scn":
			SetColorFromOperands(operands, LanvoDex.Actions.PdfNamedAction.b("", 17), PaintState().olx());
			return;
		case "SC":
		case "SCN":
			SetColorFromOperands(operands, LanvoDex.Actions.PdfNamedAction.b("", 17), PaintState().olv());
			return;
		case "g":
			PaintState().olt(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.Gray));
			SetColorFromOperands(operands, LanvoDex.Actions.PdfNamedAction.b("", 17), PaintState().olx());
			return;
		case "G":
			PaintState().olv(new LanvoDex.General.Render.ColorSpace.PDFColorSpace(LanvoDex.General.Render.ColorSpace.ColorSpaceType.Gray));
			SetColorFromOperands(operands, LanvoDex.Actions.PdfNamedAction.b("", 17), PaintState().olv());
			return;
		case "k":
			PaintState().olt(LanvoDex.General.Render.ColorSpace.PDFColorSpace.GetColorSpace(LanvoDex.Actions.PdfNamedAction.b("", 17)));
			SetColorFromOperands(operands, LanvoDex.Actions.PdfNamedAction.b("", 17), PaintState().olx());
			return;
		case "K":
			PaintState().olv(LanvoDex.General.Render.ColorSpace.PDFColorSpace.GetColorSpace(LanvoDex.Actions.PdfNamedAction.b("", 17)));
			SetColorFromOperands(operands, LanvoDex.Actions.PdfNamedAction.b("", 17), PaintState().olv());
			return;
		case "Do":
		{
			// The graphics state is captured here and restored by lcv at the end, so the ldg call
			// and anything the XObject draws do not carry over to later operators. The cast to
			// PdfObjectDictionary throws if the state is another kind of PdfStream.
			LanvoDex.General.Render.Graphics.WPFGraphicsState graphicsState = Graphics().ldh();
			if (IsClipped)
			{
				Graphics().ldg(-1.0, 0.0);
			}
			else
			{
				Graphics().ldg(0.0, -1.0);
			}
			// A pending Clip render mode consumes this XObject: the flag is cleared and nothing is
			// drawn. Otherwise the XObject is drawn as an image resource, or, inside a form
			// context, as a Type 3 glyph. That glyph's graphics object is carried over from one
			// call to the next.
			if (isClipping)
			{
				isClipping = false;
			}
			else if (!inFormContext)
			{
				XObjectRenderer.DrawImageResource(this, Graphics(), (PdfObjectDictionary)state);
			}
			else
			{
				type3Graphics = XObjectRenderer.CreateType3Glyph(this, Graphics(), (PdfObjectDictionary)state, type3Graphics);
				if (type3Graphics != null)
				{
					type3Graphics.ContentElements = contentElements;
				}
			}
			Graphics().lcv(graphicsState);
			return;
		}
		case "EI":
			// EI consumes a pending clip flag in the same way as Do.
			if (isClipping)
			{
				isClipping = false;
				return;
			}
			if (hasText)
			{
				ApplyTransform(operands);
			}
			return;
		case "re":
			AddRectanglePath(operands);
			// The rectangle also becomes the clip rectangle, but only for fields whose type is Tx.
			if (FormFieldType() == LanvoDex.General.FormFieldFTType.Tx)
			{
				SetClipRectangle(operands);
			}
			return;
		case "d":
			SetDashPattern(operands);
			return;
		case "gs":
			ReloadResources(operands);
			return;
		case "b":
			// CloseFigure2 runs whether or not the layer is displayed; only the fill and stroke
			// depend on hasText.
			CloseFigure2();
			if (hasText)
			{
				FillAndStrokePath(LanvoDex.General.Render.Graphics.FillMode.Winding);
			}
			return;
		case "b*":
			CloseFigure2();
			FillAndStrokePath(LanvoDex.General.Render.Graphics.FillMode.Alternate);
			return;
		case "B":
			if (hasText)
			{
				FillAndStrokePath(LanvoDex.General.Render.Graphics.FillMode.Winding);
			}
			return;
		case "B*":
			if (hasText)
			{
				FillAndStrokePath(LanvoDex.General.Render.Graphics.FillMode.Alternate);
			}
			return;
		case "n":
			// Replacing the path with a new empty one discards it without painting it.
			CurrentPath(new LanvoDex.General.Render.Graphics.WPFGraphicsPath());
			return;
		case "i":
			return;
		case "w":
			if (operands == null)
			{
				return;
			}
			if (operands.Length <= 0)
			{
				return;
			}
			lineWidth = float.Parse(operands[0]);
			return;
		case "W":
			// The current path's fill rule is set, and the path is intersected into the clip. The
			// path itself is not reset here.
			CurrentPath().FillMode = LanvoDex.General.Render.Graphics.FillMode.Winding;
			Graphics().lcv(CurrentPath(), LanvoDex.General.Render.Graphics.WPFCombineMode.Intersect);
			return;
		case "W*":
			CurrentPath().FillMode = LanvoDex.General.Render.Graphics.FillMode.Alternate;
			Graphics().lcv(CurrentPath(), LanvoDex.General.Render.Graphics.WPFCombineMode.Intersect);
			return;
		case "S":
			if (hasText)
			{
				StrokeCurrentPath(LanvoDex.General.Render.Graphics.FillMode.Winding);
			}
			return;
		case "s":
			CloseFigure2();
			if (hasText)
			{
				StrokeCurrentPath(LanvoDex.General.Render.Graphics.FillMode.Winding);
			}
			return;
		case "f*":
			if (hasText)
			{
				FillCurrentPath(LanvoDex.General.Render.Graphics.FillMode.Alternate);
			}
			// The current point returns to (0,0) even when a hidden layer stopped the fill.
			CurrentPoint2(default(System.Windows.Point));
			return;
		case "f":
		case "F":
			if (hasText)
			{
				FillCurrentPath(LanvoDex.General.Render.Graphics.FillMode.Winding);
			}
			CurrentPoint2(default(System.Windows.Point));
			return;
		case "v":
			AddCurveToCurrentStart(operands);
			return;
		case "y":
			AddCurveSegment(operands);
			return;
		case "h":
			CloseFigure2();
			return;
		case "m":
			ParsePathCommand(operands);
			return;
		case "c":
			AddCurveTo(operands);
			return;
		case "l":
			AddLineSegment(operands);
			return;
		case "sh":
			if (hasText)
			{
				ResolveColorSpace(operands);
			}
			return;
		case "BDC":
		case "BMC":
		{
			// layers is a stack of marked-content layers, and hasText follows the Displayed flag
			// of the innermost one. For example, pushing a hidden layer and then a visible one
			// gives true; one EMC gives false; a second EMC, with the stack now empty, gives true.
			LanvoDex.PageLayerDefine pageLayerDefine = FindLayer(operands);
			layers.Add(pageLayerDefine);
			hasText = pageLayerDefine.Displayed;
			return;
		}
		case "EMC":
			if (layers.Count > 0)
			{
				layers.RemoveAt(layers.Count - 1);
			}
			if (layers.Count != 0)
			{
				hasText = layers[layers.Count - 1].Displayed;
			}
			else
			{
				hasText = true;
			}
			return;
		case "Ts":
		{
			// A nonzero operand is stored in miterLimit and used as the vertical offset. A zero
			// operand offsets by the negated stored value and clears it. So Ts 3 followed by Ts 0
			// shifts by +3 and then by −3.
			float rise = float.Parse(operands[0]);
			if (rise != 0f)
			{
				miterLimit = rise;
			}
			else
			{
				rise = -miterLimit;
				miterLimit = 0f;
			}
			CurrentTransform.TranslatePrepend(0.0, rise);
			SetCurrentMatrix(CurrentTransform);
			IsSuspended = true;
			return;
		}
		case "J":
			// Cap values outside 0–2 leave lineCap unchanged; the j case treats lineJoin the same
			// way.
			switch (int.Parse(operands[0]))
			{
			case 0:
				lineCap = System.Windows.Media.PenLineCap.Flat;
				break;
			case 1:
				lineCap = System.Windows.Media.PenLineCap.Round;
				break;
			case 2:
				lineCap = System.Windows.Media.PenLineCap.Square;
				break;
			}
			return;
		case "j":
			switch (int.Parse(operands[0]))
			{
			case 0:
				lineJoin = System.Windows.Media.PenLineJoin.Miter;
				break;
			case 1:
				lineJoin = System.Windows.Media.PenLineJoin.Round;
				break;
			case 2:
				lineJoin = System.Windows.Media.PenLineJoin.Bevel;
				break;
			}
			return;
		case "M":
			TextLeading = float.Parse(operands[0]);
			return;
		case "MP":
		// MP and DP are consumed without effect, the same as i and any unmatched operator.
		case "DP":
			return;
		}
	}
}
