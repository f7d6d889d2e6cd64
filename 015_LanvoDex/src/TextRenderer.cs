internal partial class TextRenderer
{
	/// <summary>
	/// Used directly as the shear entry of the text matrix when the font's ibp() is true.
	/// </summary>
	private const float ItalicSkew = 0.34906587f;

	/// <summary>
	/// Written only in the stroke branch, when font.ibq() is false.
	/// </summary>
	private const float DefaultLineWidth = 0.5f;

	/// <summary>
	/// The static constructor sets this to an empty array, and while it has no entries
	/// ContainsKnownName returns false for any input.
	/// </summary>
	private static string[] knownNames;

	private DocumentContext context;

	/// <summary>
	/// True from BeginBlock until near the end of RenderText. While it is true, UpdatePosition
	/// writes a full text matrix instead of a relative move.
	/// </summary>
	private bool blockStarted;

	/// <summary>
	/// Keeps BMC and EMC written in pairs so that they never nest.
	/// </summary>
	private bool markedContentOpen;

	private System.Drawing.PointF currentPosition;

	/// <summary>
	/// Set to the run's start along with currentPosition and then advanced by the run's width, so a
	/// run that starts where the previous one ended needs no move.
	/// </summary>
	private System.Drawing.PointF lastEndPosition;

	/// <summary>
	/// Written after the next EMC and then cleared. BeginBlock resets it.
	/// </summary>
	private string pendingOperator;

	/// <summary>
	/// Copied from each run and written by SetRenderMode.
	/// </summary>
	private float characterSpacing;

	private TextRenderer()
	{
	}

	/// <summary>
	/// Removes underscores and slashes, lowercases the result and compares it exactly with each
	/// entry. For example, "/Foo_Bar" becomes "foobar", so an entry matches only if it is stored in
	/// lowercase.
	/// </summary>
	internal bool ContainsKnownName(string A_0)
	{
		string normalized = A_0.Replace("_", "");
		normalized = normalized.Replace("/", "");
		foreach (string candidate in knownNames)
		{
			if (candidate.Equals(normalized.ToLower()))
			{
				return true;
			}
		}
		return false;
	}

	internal TextRenderer(DocumentContext A_0, ContentStream2 A_1)
	{
		context = A_0;
		contentStream = A_1;
	}

	internal void RenderText(TextRun A_0)
	{
		// Matches only when the style is exactly Strikeout, so a combined style such as Bold plus
		// Strikeout draws no line. The line runs from evg() to evg() plus the width, a third of
		// the height below evf().
		if (A_0.eux().Style() == System.Drawing.FontStyle.Strikeout)
		{
			context.adon().rwv(contentStream);
			context.adon().rwv(A_0.eux().Size() / 25.4f, contentStream);
			contentStream.hzp("", (object)PdfContentWriter.FormatColor(A_0.euz().qeu()), (object)"");
			contentStream.hzp("", (object)PdfContentWriter.FormatReal(A_0.evg()), (object)PdfContentWriter.FormatReal(A_0.evf() - A_0.evd().Height / 3f));
			contentStream.hzp("", (object)PdfContentWriter.FormatReal(A_0.evg() + A_0.evd().Width), (object)PdfContentWriter.FormatReal(A_0.evf() - A_0.evd().Height / 3f));
			contentStream.hzo("");
			context.adon().rwu(contentStream);
		}
		BeginBlock();
		// Always true, so WriteGlyphs always takes the binary path and casts the font to
		// BinaryOperand.
		bool embedFont = true;
		FontMetrics metrics = A_0.eux();
		FontReference font = context.adoi().iac(metrics.FamilyName(), metrics.Style(), embedFont);
		characterSpacing = A_0.evi();
		// A zero move is written only when neither eun nor eum is set.
		if (!A_0.eun && !A_0.eum)
		{
			contentStream.hzp("Td", (object)0, (object)"");
		}
		SetFont(font, metrics.Size());
		UpdatePosition(font, A_0);
		bool useStroke;
		// When eva().qes() is false the run is always stroked; otherwise stroking follows
		// font.ibq().
		if (A_0.eva().qes())
		{
			useStroke = font.ibq();
		}
		else
		{
			useStroke = true;
		}
		if (useStroke)
		{
			EndMarkedContent();
			if (A_0.euz().qes())
			{
				SetRenderMode(1);
			}
			else
			{
				SetRenderMode(2);
				context.adon().rwv(A_0.euz().qeu(), false, contentStream);
			}
			if (font.ibq())
			{
				// Grows with the font size: size 12 gives 0.4.
				float lineWidth = A_0.eux().Size() / 30f;
				contentStream.hzp("Tz", (object)PdfContentWriter.FormatReal(lineWidth));
				System.Drawing.Color strokeColor = A_0.euz().qes() ? A_0.eva().qeu() : A_0.euz().qeu();
				context.adon().rwv(strokeColor, true, contentStream);
			}
			else
			{
				contentStream.hzp("", (object)PdfContentWriter.FormatReal(DefaultLineWidth));
				context.adon().rwv(A_0.eva().qeu(), true, contentStream);
			}
		}
		else
		{
			// Closes any open marked content before the fill state is written, both when a block
			// has just started and when the current fill colour or rxw() differs.
			if (blockStarted || context.adon().rwv().rxs() != A_0.euz().qeu() || context.adon().rwv().rxw() != 0)
			{
				EndMarkedContent();
			}
			SetRenderMode(0);
			context.adon().rwv(A_0.euz().qeu(), false, contentStream);
		}
		if (A_0.eun)
		{
			// Both rises are fractions of the size: size 10 gives 1 here and 6 for eum.
			float lowRise = A_0.eux().Size() * 0.1f;
			contentStream.hzp("", (object)PdfContentWriter.FormatReal(lowRise), (object)"");
		}
		if (A_0.eum)
		{
			float highRise = A_0.eux().Size() * 0.6f;
			contentStream.hzp("Ts", (object)PdfContentWriter.FormatReal(highRise), (object)"Tf");
		}
		WriteGlyphs(A_0, font, embedFont);
		// blockStarted is cleared before EndBlock, so the next run starts a new block with
		// BeginBlock again.
		lastEndPosition.X = lastEndPosition.X + A_0.evd().Width;
		blockStarted = false;
		EndBlock();
	}

	internal void BeginBlock()
	{
		contentStream.hzo("BT");
		blockStarted = true;
		pendingOperator = "";
	}

	internal void EndBlock()
	{
		EndMarkedContent();
		contentStream.hzo("ET");
	}

	private void UpdatePosition(FontReference A_0, TextRun A_1)
	{
		// An italic font, or an italic current state, always gets a full matrix, because a
		// relative move cannot carry the shear.
		if (blockStarted || A_0.ibp() || context.adon().rwv().rxv().ibp())
		{
			EndMarkedContent();
			SetTextMatrix(A_0, A_1);
			return;
		}
		if (A_1.euy() == lastEndPosition)
		{
			return;
		}
		EndMarkedContent();
		// For example, with the current position at (10,20) and the run at (40,20), offsetX is 30
		// and offsetY is 0. Y is written negated because the matrix flips Y with -1.
		float offsetX = A_1.euy().X - currentPosition.X;
		float offsetY = A_1.euy().Y - currentPosition.Y;
		if (offsetY != context.adon().rwv().rxt())
		{
			if (A_1.euy().X != currentPosition.X)
			{
				contentStream.hzp("Td", (object)PdfContentWriter.FormatReal(offsetX), (object)PdfContentWriter.FormatReal(-offsetY));
				context.adon().rwv().rxu(offsetY);
			}
			else
			{
				// Same X but a new vertical offset: only that offset is written, and "Td" is
				// deferred until the next EMC.
				context.adon().rwu(offsetY, contentStream);
				pendingOperator = "Td";
			}
		}
		else if (A_1.euy().X != currentPosition.X)
		{
			contentStream.hzp("Td", (object)PdfContentWriter.FormatReal(offsetX), (object)PdfContentWriter.FormatReal(-offsetY));
		}
		else
		{
			// Same X and the same offset as before, so only a deferred "Tm" is queued.
			pendingOperator = "Tm";
		}
		currentPosition = A_1.euy();
		lastEndPosition = A_1.euy();
	}

	private void SetRenderMode(int A_0)
	{
		EndMarkedContent();
		context.adon().rwu(A_0, contentStream);
		context.adon().rww(characterSpacing, contentStream);
	}

	private void SetFont(FontReference A_0, float A_1)
	{
		EndMarkedContent();
		context.adon().rwv(A_0, A_1, contentStream);
	}

	private void SetTextMatrix(FontReference A_0, TextRun A_1)
	{
		float scaleX = 1f;
		float shearY = 0f;
		float shearX;
		if (A_0.ibp())
		{
			shearX = ItalicSkew;
		}
		else
		{
			shearX = 0f;
		}
		float scaleY = -1f;
		float positionX = A_1.euy().X;
		float positionY = A_1.euy().Y;
		// Writes the matrix [1 0 shear -1 x y], which places the run at its start and flips the Y
		// axis.
		contentStream.hzm(scaleX, shearY, shearX, scaleY, positionX, positionY, "Tm");
		currentPosition = A_1.euy();
		lastEndPosition = A_1.euy();
	}

	private void WriteGlyphs(TextRun A_0, FontReference A_1, bool A_2)
	{
		// Opens marked content only if none is open. EndBlock or a later state change closes it.
		BeginMarkedContent();
		if (A_2)
		{
			WriteBinaryText(A_0, (BinaryOperand)A_1);
		}
		else
		{
			WriteStringText(A_0, (StringOperand)A_1);
		}
	}

	private void BeginMarkedContent()
	{
		if (markedContentOpen)
		{
			return;
		}
		contentStream.hzn("BMC");
		markedContentOpen = true;
	}

	private void EndMarkedContent()
	{
		if (markedContentOpen)
		{
			contentStream.hzp("EMC", (object)pendingOperator);
			pendingOperator = "";
			markedContentOpen = false;
		}
	}

	private void WriteStringText(TextRun A_0, StringOperand A_1)
	{
		A_1.adob(A_0.__n6c658ee83fb7e812482494f3());
		contentStream.hzp(A_0.__n6c658ee83fb7e812482494f3());
	}

	private void WriteBinaryText(TextRun A_0, BinaryOperand A_1)
	{
		byte[] encoded = A_1.adnq(A_0.__n6c658ee83fb7e812482494f3());
		contentStream.hzm(encoded);
	}

	static TextRenderer()
	{
		// Starts the name table empty.
		knownNames = new string[0];
	}
}
