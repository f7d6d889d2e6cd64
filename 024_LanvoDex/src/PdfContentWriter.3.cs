/// <summary>
/// Builds content-stream text on a PdfStream. Each public method pushes operand text through
/// stream.thn or raw bytes through stream.thk, and most end with WriteCommand, which appends
/// command text and a trailing piece. Coordinates all pass through WritePoint, which runs y through
/// PdfCanvas.awyg before formatting, so every point-based call shares that y handling. String and
/// byte operands are validated by CheckBytes, CheckString or CheckPdfString before any output, so a
/// failed check writes nothing for that call. The class also serves as the IDocumentHandle through
/// which PdfArray, PdfNumber and PdfObject2 values write themselves back into the same stream; the
/// position-setting and document-setting members throw, and the document getter returns null.
/// </summary>
internal class PdfContentWriter : IDocumentHandle
{
	/// <summary>
	/// The only state; every write goes here. It is assigned only in the constructor, so all calls
	/// on one instance append to the same stream in call order.
	/// </summary>
	private PdfStream stream;

	public PdfContentWriter(PdfStream stream)
	{
		int key = 12;
		// Rejecting null here means no other method needs to check the stream.
		if (stream == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("劄棬欍汏橑洓樑橛梑橝欛棙洋欝欃㥓", key));
		}
		this.stream = stream;
	}

	public void WriteOperators(DisposableItem item)
	{
		int key = 6;
		// Each operand goes out as ASCII bytes followed by a separator piece, then item.ybj() is
		// written as the command. For operands {"1", "0"} the output is 1, separator, 0,
		// separator, command; an empty array writes only the command.
		string[] operands = item.ybi();
		for (int i = 0; i < operands.Length; i++)
		{
			string text = operands[i];
			stream.thk(ToAsciiBytes(text));
			stream.thk(ToAsciiBytes(LanvoDex.Actions.PdfNamedAction.b("绨", key)));
		}
		WriteCommand(item.ybj());
	}

	/// <summary>
	/// Each char is cast straight to a byte. In C#'s default unchecked context this keeps only the
	/// low 8 bits: 'A' (0x41) stays 0x41, while U+0141 also becomes 0x41.
	/// </summary>
	private byte[] ToAsciiBytes(string text)
	{
		char[] chars = text.ToCharArray();
		byte[] bytes = new byte[chars.Length];
		for (int i = 0; i < chars.Length; i++)
		{
			bytes[i] = (byte)chars[i];
		}
		return bytes;
	}

	public void WriteOperand(TransformMatrix matrix)
	{
		int key = 3;
		// The matrix supplies its own text through ToString; a null matrix fails there with
		// NullReferenceException, since this overload has no explicit check.
		stream.thn(matrix.ToString());
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("罦", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("栮", key));
	}

	public void SetFont(LanvoDex.Graphics.PdfFontBase font, string name, float size)
	{
		// Wraps the plain name in a PdfName and delegates, so both overloads write identical
		// output.
		SetFont(font, new PdfName(name), size);
	}

	public void SetFont(LanvoDex.Graphics.PdfFontBase font, PdfName name, float size)
	{
		int key = 4;
		// font must be non-null; the check runs before any write, so a null font leaves the stream
		// unchanged. The output is name, separator, size, separator, command.
		if (font == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("維", key));
		}
		stream.thn(name.ToString());
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("藭", key));
		stream.thn(PdfNumber.aefa(size));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("藭", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("柯", key));
	}

	public void SetColorSpace(LanvoDex.ColorSpace.PdfColorSpaces colorSpaces, PdfName name)
	{
		int key = 4;
		if (colorSpaces == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("缦", key));
		}
		// The name is written twice, each time followed by a piece and a command, so one call
		// emits two operand-command pairs.
		stream.thn(name.ToString());
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("襩", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("襮", key));
		stream.thn(name.ToString());
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("襮", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("褯", key));
	}

	public void SetWordSpacing(float value)
	{
		int key = 3;
		// Unlike the neighbouring setters, this ends with three direct thn calls rather than
		// WriteCommand.
		stream.thn(PdfNumber.aefa(value));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("牟", key));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("牳", key));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("牲", key));
	}

	public void SetTextScale(float value)
	{
		int key = 16;
		stream.thn(PdfNumber.aefa(value));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("紹", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("紱", key));
	}

	public void SetLeading(float value)
	{
		int key = 15;
		stream.thn(PdfNumber.aefa(value));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("綹", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("緥", key));
	}

	public void SetTextRise(float value)
	{
		int key = 16;
		stream.thn(PdfNumber.aefa(value));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("紙", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("紶", key));
	}

	public void SetTextRenderingMode(LanvoDex.Graphics.TextRenderingMode mode)
	{
		int key = 0;
		// The enum is written as its integer value through int.ToString, not PdfNumber.aefa, so a
		// member with value 2 produces the text 2.
		int value = (int)mode;
		stream.thn(value.ToString());
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("窹", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("窶", key));
	}

	public void SetFontSize(float value)
	{
		int key = 1;
		stream.thn(PdfNumber.aefa(value));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("糯", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("糬", key));
	}

	internal void SetHorizontalScaling(float value)
	{
		int key = 18;
		stream.thn(PdfNumber.aefa(value));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("齯", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("齬", key));
	}

	public void EndText()
	{
		int key = 11;
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("箅", key));
	}

	public void MoveTo(System.Drawing.PointF point)
	{
		int key = 3;
		// WritePoint emits x and the awyg-adjusted y, each followed by a separator, then the
		// command follows.
		WritePoint(point);
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("糧", key));
	}

	public void MoveTo(float x, float y)
	{
		int key = 7;
		WritePoint(x, y);
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("籴", key));
	}

	public void LineTo(System.Drawing.PointF point)
	{
		int key = 6;
		WritePoint(point);
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("粐", key));
	}

	public void LineTo(float x, float y)
	{
		int key = 2;
		WritePoint(x, y);
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("特", key));
	}

	public void WriteBytesWithFlag(byte[] data, bool hex)
	{
		int key = 3;
		// The null check comes first so nothing reaches the stream for null data; WriteBytes then
		// adds the delimiters.
		CheckBytes(data);
		WriteBytes(data, hex);
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("絠", key));
	}

	public void WriteString(string text, bool flag)
	{
		int key = 10;
		CheckString(text);
		WriteText(text, flag);
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("缞", key));
	}

	public void WriteRawData(PdfString text)
	{
		int key = 17;
		CheckPdfString(text);
		WritePdfString(text);
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("窦", key));
	}

	public void WriteElement(PdfArray array)
	{
		int key = 15;
		if (array == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("粝", key));
		}
		// The array is given this writer as its IDocumentHandle, so its elements land in the same
		// stream just before the command.
		array.__n5feceb66ffc86f38d952786c((IDocumentHandle)this);
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("簤", key));
	}

	public void WriteByteString(byte[] data, bool hex)
	{
		int key = 0;
		CheckBytes(data);
		WriteBytes(data, hex);
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("糶", key));
	}

	public void WriteStringLine(string text, bool flag)
	{
		int key = 16;
		CheckString(text);
		WriteText(text, flag);
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("糳", key));
	}

	public void WriteRawDataLine(PdfString text)
	{
		int key = 13;
		CheckPdfString(text);
		WritePdfString(text);
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("系", key));
	}

	public void WriteTextAt(float x, float y, byte[] data, bool hex)
	{
		int key = 10;
		// Order matters: check first, then the point, then the delimited bytes, then the command.
		CheckBytes(data);
		WritePoint(x, y);
		WriteBytes(data, hex);
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("綨", key));
	}

	public void WriteTextAt(float x, float y, string text, bool flag)
	{
		int key = 18;
		CheckString(text);
		WritePoint(x, y);
		WriteText(text, flag);
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("繬", key));
	}

	public void WriteTextAt(float x, float y, PdfString text)
	{
		int key = 17;
		CheckPdfString(text);
		WritePoint(x, y);
		WritePdfString(text);
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("緼", key));
	}

	public void WriteList(System.Collections.IList list)
	{
		int key = 7;
		if (list == null)
		{
			// A null list throws before any output.
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("※", key));
		}
		// An opening piece is written before the items.
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("※", key));
		foreach (object item in list)
		{
			if (item == null)
			{
				// A null item throws after the opening piece and every earlier item have already
				// been written, so the stream holds a partial list.
				throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("※", key), LanvoDex.Actions.PdfNamedAction.b("※", key));
			}
			PdfNumber number = item as PdfNumber;
			if (number != null)
			{
				// A PdfNumber is written as the integer from aeex(), and a boxed int uses its own
				// ToString. Anything else goes to WriteObject, which throws ArgumentException for
				// types other than PdfString, string and byte[]. For {PdfNumber, 5, PdfString},
				// the first two write numbers and separators and the third goes through
				// WriteObject.
				int value = number.aeex();
				stream.thn(value.ToString());
				stream.thn(LanvoDex.Actions.PdfNamedAction.b("※", key));
			}
			else if (item is int)
			{
				stream.thn(item.ToString());
				stream.thn(LanvoDex.Actions.PdfNamedAction.b("羱", key));
			}
			else
			{
				WriteObject(item);
			}
		}
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("※", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("粪", key));
	}

	public void BeginText()
	{
		int key = 11;
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("籹", key));
	}

	public void Stroke()
	{
		int key = 14;
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("繮", key));
	}

	public void WriteStructureTag(LanvoDex.PdfStructureType type, int id)
	{
		// Enum ToString gives the member name, or the number for an undefined value, and that text
		// becomes the tag.
		WriteFormatted(type.ToString(), id);
	}

	public void WriteFormatted(string tag, int id)
	{
		int key = 5;
		// Null and empty tags both raise ArgumentException here, not ArgumentNullException.
		if (string.IsNullOrEmpty(tag))
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("粬", key));
		}
		// tag and id are format arguments 0 and 1. No WriteCommand follows; a plain piece ends the
		// output.
		stream.thn(string.Format(LanvoDex.Actions.PdfNamedAction.b("粶", key), tag, id));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("粶", key));
	}

	public void WriteName(string name)
	{
		int key = 9;
		// Both null and empty raise ArgumentNullException; otherwise the name sits between two
		// identical pieces before the command.
		if (name == null || name == string.Empty)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("緺", key));
		}
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("緢", key));
		stream.thn(name);
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("緢", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("翶", key));
	}

	public void WriteTextString(PdfName name)
	{
		int key = 7;
		// Throws when PdfName.aefj(name, null) returns true; otherwise the name, a separator and
		// the command follow.
		if (PdfName.aefj(name, (PdfName)null))
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("編", key));
		}
		stream.thn(name.ToString());
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("羱", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("緷", key));
	}

	public void ClosePath()
	{
		int key = 9;
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("糽", key));
	}

	public void WriteEscapedString(string text)
	{
		int key = 19;
		// Null or empty text returns silently with no output, unlike most writers here, which
		// throw.
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		// The prefix is appended twice and the text appended after it; the whole string goes out
		// as one command, so WriteCommand's trailing piece follows it.
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("煽", key));
		stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("煽", key));
		stringBuilder.Append(text);
		WriteCommand(stringBuilder.ToString());
	}

	public void WritePoint2(System.Drawing.PointF point)
	{
		WritePoint2(point.X, point.Y);
	}

	public void WritePoint2(float x, float y)
	{
		int key = 1;
		// One point followed by the command.
		WritePoint(x, y);
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("橫", key));
	}

	public void WriteCurve(System.Drawing.PointF point1, System.Drawing.PointF point2, System.Drawing.PointF point3)
	{
		WriteCurve(point1.X, point1.Y, point2.X, point2.Y, point3.X, point3.Y);
	}

	public void WriteCurve(float x1, float y1, float x2, float y2, float x3, float y3)
	{
		int key = 3;
		// The three points go out in argument order, each y adjusted by awyg, followed by a single
		// command.
		WritePoint(x1, y1);
		WritePoint(x2, y2);
		WritePoint(x3, y3);
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("欉", key));
	}

	public void WriteCurve(System.Drawing.PointF point1, System.Drawing.PointF point2, bool useInitialPoint)
	{
		WriteCurve(point1.X, point1.Y, point2.X, point2.Y, useInitialPoint);
	}

	public void WriteCurve(float x1, float y1, float x2, float y2, bool useInitialPoint)
	{
		int key = 7;
		// Writes two points, then one command.
		WritePoint(x1, y1);
		WritePoint(x2, y2);
		if (useInitialPoint)
		{
			WriteCommand(LanvoDex.Actions.PdfNamedAction.b("欏", key));
			return;
		}
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("欏", key));
	}

	public void AppendPoint(System.Drawing.PointF point)
	{
		AppendPoint(point.X, point.Y);
	}

	public void AppendPoint(float x, float y)
	{
		int key = 0;
		// One point followed by the command.
		WritePoint(x, y);
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("欚", key));
	}

	public void WriteRectangle(System.Drawing.RectangleF rectangle)
	{
		WriteRectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
	}

	public void WriteRectangle(float x, float y, float width, float height)
	{
		int key = 2;
		// Width and height reuse WritePoint, so height passes through PdfCanvas.awyg exactly as a
		// y coordinate does.
		WritePoint(x, y);
		WritePoint(width, height);
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("欍", key));
	}

	public void Fill()
	{
		int key = 17;
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("緃", key));
	}

	public void CloseStroke()
	{
		int key = 7;
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("緥", key));
	}

	public void WriteFlag(bool flag)
	{
		int key = 5;
		// No WriteCommand here: the output is a leading piece, one more piece when flag is true,
		// and a closing piece.
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("欒", key));
		if (flag)
		{
			stream.thn(LanvoDex.Actions.PdfNamedAction.b("欒", key));
		}
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("欆", key));
	}

	public void WriteTextLine(string text)
	{
		int key = 11;
		// The text is written as given, with no checks, followed by three pieces.
		stream.thn(text);
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("紆", key));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("紆", key));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("紆", key));
	}

	public void WriteTextBlock(string text)
	{
		int key = 7;
		// Same pattern as WriteTextLine: text first, then three pieces.
		stream.thn(text);
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("牁", key));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("牁", key));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("牁", key));
	}

	public void RestoreState()
	{
		int key = 4;
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("糵", key));
	}

	public void WriteBoolean(bool flag)
	{
		int key = 11;
		// A leading piece, an extra piece only when flag is true, then a closing piece.
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("繮", key));
		if (flag)
		{
			stream.thn(LanvoDex.Actions.PdfNamedAction.b("繮", key));
		}
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("繩", key));
	}

	public void BeginClip()
	{
		int key = 14;
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("紸", key));
	}

	public void WriteState(bool flag)
	{
		int key = 10;
		// A leading piece, an extra piece when flag is true, then a closing piece.
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("紻", key));
		if (flag)
		{
			stream.thn(LanvoDex.Actions.PdfNamedAction.b("紻", key));
		}
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("紐", key));
	}

	public void WriteStateFlag(bool flag)
	{
		int key = 15;
		// Here the command comes first, before the flag-dependent pieces.
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("緍", key));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("緄", key));
		if (flag)
		{
			stream.thn(LanvoDex.Actions.PdfNamedAction.b("緍", key));
		}
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("緇", key));
	}

	public void WriteStateToggle(bool flag)
	{
		int key = 6;
		// The extra piece appears only when flag is true; three pieces follow it.
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("綰", key));
		if (flag)
		{
			stream.thn(LanvoDex.Actions.PdfNamedAction.b("緟", key));
		}
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("綰", key));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("綰", key));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("綰", key));
	}

	public void SaveState()
	{
		int key = 1;
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("糼", key));
	}

	public void ClipPath()
	{
		int key = 13;
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("糺", key));
	}

	public void SetTransform()
	{
		int key = 6;
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("緖", key));
	}

	public void WriteOperandLine(TransformMatrix matrix)
	{
		int key = 5;
		// Unlike WriteOperand, a null matrix fails here with ArgumentNullException before any
		// output.
		if (matrix == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("繧", key));
		}
		stream.thn(matrix.ToString());
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("澕", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("澖", key));
	}

	public void WriteNumberLine(float value)
	{
		int key = 9;
		// One number, a separator and the command.
		stream.thn(PdfNumber.aefa(value));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("繣", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("繤", key));
	}

	public void SetLineCap(LanvoDex.Graphics.PdfLineCap lineCap)
	{
		int key = 3;
		// Integer value of the enum, as in SetTextRenderingMode.
		int value = (int)lineCap;
		stream.thn(value.ToString());
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("緗", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("緊", key));
	}

	public void SetLineJoin(LanvoDex.Graphics.PdfLineJoin lineJoin)
	{
		int key = 1;
		int value = (int)lineJoin;
		stream.thn(value.ToString());
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("欍", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("欚", key));
	}

	public void SetLineWidth(float width)
	{
		int key = 0;
		// Width goes through PdfNumber.aefa, like the other float setters.
		stream.thn(PdfNumber.aefa(width));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("繓", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("繒", key));
	}

	public void SetDashPattern(float[] pattern, float phase)
	{
		// The raw values are wrapped as PDF objects so they can write themselves through this
		// handle in WriteDashPattern.
		PdfArray array = new PdfArray(pattern);
		PdfNumber number = new PdfNumber(phase);
		WriteDashPattern(array, number);
	}

	private void WriteDashPattern(PdfArray pattern, PdfNumber phase)
	{
		int key = 9;
		// Output order is the pattern array, a separator, the phase, a separator, then the
		// command. Both objects write back through this writer.
		pattern.__n5feceb66ffc86f38d952786c((IDocumentHandle)this);
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("籦", key));
		phase.aefa((IDocumentHandle)this);
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("籦", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("糟", key));
	}

	public void SetRenderingIntent(LanvoDex.Graphics.ColorIntent intent)
	{
		int key = 4;
		// The enum member name from ToString sits between two pieces before the command.
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("籊", key));
		stream.thn(intent.ToString());
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("籊", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("蜜", key));
	}

	public void SetFlatness(int flatness)
	{
		int key = 14;
		// The int is converted to float before formatting. float holds integers exactly only up to
		// 16,777,216, so 16,777,217 would be written as 16,777,216.
		stream.thn(PdfNumber.aefa((float)flatness));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("籗", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("籘", key));
	}

	public void WriteFontName(PdfName name)
	{
		int key = 7;
		// Throws when aefj reports a match with either null or string.Empty.
		if (PdfName.aefj(name, (PdfName)null) || PdfName.aefj(name, (object)string.Empty))
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("籊", key));
		}
		stream.thn(name.ToString());
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("籌", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("籌", key));
	}

	public void WriteFormattedString(string text)
	{
		int key = 2;
		// Null and empty both raise ArgumentNullException; otherwise the text sits between two
		// pieces before the command.
		if (text == null || text == string.Empty)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("機", key));
		}
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("籌", key));
		stream.thn(text);
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("籌", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("籌", key));
	}

	public void WriteStringValue(string name, bool flag)
	{
		// Wraps the string in a PdfName and delegates.
		WriteStringValue(new PdfName(name), flag);
	}

	public void WriteStringValue(PdfName name, bool flag)
	{
		int key = 13;
		if (PdfName.aefj(name, (PdfName)null))
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("稴", key));
		}
		// flag selects the value text. The output is name, separator, value, separator, with no
		// WriteCommand call.
		string text = flag ? LanvoDex.Actions.PdfNamedAction.b("稴", key) : LanvoDex.Actions.PdfNamedAction.b("坨", key);
		stream.thn(name.ToString());
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("稽", key));
		stream.thn(text);
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("稽", key));
	}

	public void WriteColor(LanvoDex.Graphics.PdfRGBColor color, LanvoDex.Graphics.PdfColorSpace colorSpace, bool stroke)
	{
		int key = 7;
		// An empty colour writes nothing. Otherwise the colour formats itself through awvx, and a
		// closing piece follows.
		if (!color.IsEmpty)
		{
			stream.thn(color.awvx(colorSpace, stroke));
			stream.thn(LanvoDex.Actions.PdfNamedAction.b("翫", key));
		}
	}

	public void WriteColor(LanvoDex.Graphics.PdfRGBColor color, LanvoDex.Graphics.PdfColorSpace colorSpace, bool stroke, bool check)
	{
		int key = 14;
		// Same guard as the first overload, but formatting goes through awwf.
		if (!color.IsEmpty)
		{
			stream.thn(color.awwf(colorSpace, stroke));
			stream.thn(LanvoDex.Actions.PdfNamedAction.b("稐", key));
		}
	}

	public void WriteColor(LanvoDex.Graphics.PdfRGBColor color, LanvoDex.Graphics.PdfColorSpace colorSpace, bool stroke, bool check, bool iccBased)
	{
		int key = 7;
		// Same guard, with formatting through awvw.
		if (!color.IsEmpty)
		{
			stream.thn(color.awvw(colorSpace, stroke));
			stream.thn(LanvoDex.Actions.PdfNamedAction.b("蜯", key));
		}
	}

	public void WriteColor(LanvoDex.Graphics.PdfRGBColor color, LanvoDex.Graphics.PdfColorSpace colorSpace, bool stroke, bool check, bool iccBased, bool indexed)
	{
		int key = 1;
		// Same guard; awwg receives only the stroke flag.
		if (!color.IsEmpty)
		{
			stream.thn(color.awwg(stroke));
			stream.thn(LanvoDex.Actions.PdfNamedAction.b("蜶", key));
		}
	}

	public void WriteColorComponents(LanvoDex.Graphics.PdfRGBColor color, LanvoDex.Graphics.PdfColorSpace colorSpace, bool stroke)
	{
		int key = 16;
		string text = stroke ? LanvoDex.Actions.PdfNamedAction.b("藓", key) : LanvoDex.Actions.PdfNamedAction.b("藓", key);
		// RGB writes three numbers and CMYK writes four, each followed by a separator. GrayScale
		// writes the single Gray value. Any other colour space throws ArgumentException before
		// anything is written, because the switch runs before the command.
		switch (colorSpace)
		{
		case LanvoDex.Graphics.PdfColorSpace.RGB:
			stream.thn(PdfNumber.aefa(color.Red));
			stream.thn(LanvoDex.Actions.PdfNamedAction.b("薗", key));
			stream.thn(PdfNumber.aefa(color.Green));
			stream.thn(LanvoDex.Actions.PdfNamedAction.b("薗", key));
			stream.thn(PdfNumber.aefa(color.Blue));
			stream.thn(LanvoDex.Actions.PdfNamedAction.b("薗", key));
			break;
		case LanvoDex.Graphics.PdfColorSpace.CMYK:
			stream.thn(PdfNumber.aefa(color.C));
			stream.thn(LanvoDex.Actions.PdfNamedAction.b("藰", key));
			stream.thn(PdfNumber.aefa(color.M));
			stream.thn(LanvoDex.Actions.PdfNamedAction.b("藰", key));
			stream.thn(PdfNumber.aefa(color.Y));
			stream.thn(LanvoDex.Actions.PdfNamedAction.b("藰", key));
			stream.thn(PdfNumber.aefa(color.K));
			stream.thn(LanvoDex.Actions.PdfNamedAction.b("藰", key));
			break;
		case LanvoDex.Graphics.PdfColorSpace.GrayScale:
			stream.thn(PdfNumber.aefa(color.Gray));
			break;
		default:
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("藉", key));
		}
		WriteCommand(text);
	}

	public void WriteListWithSeparator(System.Collections.IList list, PdfName name, bool flag)
	{
		int key = 16;
		// A null list is skipped, not rejected. A null element would fail at ToString with
		// NullReferenceException after earlier elements were written.
		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				stream.thn(list[i].ToString());
				stream.thn(LanvoDex.Actions.PdfNamedAction.b("觩", key));
			}
		}
		// The name is written only when this comparison against null returns true.
		if (PdfName.__n6b86b273ff34fce19d6b804e(name, (PdfName)null))
		{
			stream.thn(name.ToString());
			stream.thn(LanvoDex.Actions.PdfNamedAction.b("觩", key));
		}
		// flag selects which of the two commands ends the output.
		if (flag)
		{
			WriteCommand(LanvoDex.Actions.PdfNamedAction.b("襹", key));
			return;
		}
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("觢", key));
	}

	public void WriteLiteral(string name)
	{
		// Wraps the string in a PdfName and delegates to WriteLiteralLine.
		WriteLiteralLine(new PdfName(name));
	}

	public void WriteLiteralLine(PdfName name)
	{
		int key = 1;
		stream.thn(name.ToString());
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("覢", key));
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("觩", key));
	}

	internal PdfStream GetWriter()
	{
		// Exposes the underlying stream, so callers can write to it directly, interleaved with
		// this writer's output.
		return stream;
	}

	internal void Flush()
	{
		// Forwards to stream.thq; this class adds nothing of its own.
		stream.thq();
	}

	private void WritePoint(System.Drawing.PointF point)
	{
		WritePoint(point.X, point.Y);
	}

	private void WritePoint(float x, float y)
	{
		int key = 7;
		// x is formatted as given; y first passes through PdfCanvas.awyg. WritePoint(10, 20)
		// writes aefa(10), a separator, aefa(awyg(20)) and a separator. Every path, rectangle,
		// curve and text-position method relies on this.
		stream.thn(PdfNumber.aefa(x));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("羣", key));
		y = LanvoDex.Graphics.PdfCanvas.awyg(y);
		stream.thn(PdfNumber.aefa(y));
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("羣", key));
	}

	private void WriteObject(object value)
	{
		int key = 16;
		// PdfString is tested first, then string, then byte[]; any other type throws
		// ArgumentException.
		if (value is PdfString)
		{
			WritePdfString(value as PdfString);
			return;
		}
		if (value is string)
		{
			CheckString(value as string);
			return;
		}
		if (value is byte[])
		{
			CheckBytes(value as byte[]);
			return;
		}
		throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("觽", key), LanvoDex.Actions.PdfNamedAction.b("觽", key));
	}

	private void WriteBytes(byte[] data, bool hex)
	{
		int key = 13;
		char open;
		char close;
		// The open and close delimiters are characters 0 and 1 of the returned string, which must
		// have at least two characters or the index 1 throws IndexOutOfRangeException.
		if (hex)
		{
			open = LanvoDex.Actions.PdfNamedAction.b("觊", key)[0];
			close = LanvoDex.Actions.PdfNamedAction.b("觊", key)[1];
		}
		else
		{
			open = LanvoDex.Actions.PdfNamedAction.b("觊", key)[0];
			close = LanvoDex.Actions.PdfNamedAction.b("觊", key)[1];
		}
		stream.thk(open);
		// Hex mode sends PdfString.ToHexString(data) as text; otherwise the raw bytes go out
		// through thk unchanged.
		if (hex)
		{
			stream.thn(PdfString.ToHexString(data));
		}
		else
		{
			stream.thk(data);
		}
		stream.thk(close);
	}

	private void WriteText(string text, bool flag)
	{
		int key = 14;
		char open;
		char close;
		if (flag)
		{
			open = LanvoDex.Actions.PdfNamedAction.b("觽", key)[0];
			close = LanvoDex.Actions.PdfNamedAction.b("觽", key)[1];
		}
		else
		{
			open = LanvoDex.Actions.PdfNamedAction.b("觽", key)[0];
			close = LanvoDex.Actions.PdfNamedAction.b("觽", key)[1];
		}
		// The text passes to thn between the two delimiter characters exactly as given.
		stream.thk(open);
		stream.thn(text);
		stream.thk(close);
	}

	private void WritePdfString(PdfString text)
	{
		int key = 16;
		if (text == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("袪", key));
		}
		// The bytes come from GetSecuredBytes with a null document and are written raw, with no
		// delimiters added here.
		byte[] data = text.GetSecuredBytes((LanvoDex.PdfDocumentBase)null);
		stream.thk(data);
	}

	private void WriteCommand(string command)
	{
		int key = 14;
		// Almost every operator method ends here, so the piece that follows each command comes
		// from this one place.
		stream.thn(command);
		stream.thn(LanvoDex.Actions.PdfNamedAction.b("纗", key));
	}

	private void CheckBytes(byte[] data)
	{
		int key = 13;
		if (data == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("犐", key));
		}
	}

	private void CheckString(string text)
	{
		int key = 2;
		if (text == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("犋", key));
		}
		// Null gives ArgumentNullException and empty gives ArgumentException, so callers can tell
		// the two apart.
		if (text == string.Empty)
		{
			throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("犳", key), LanvoDex.Actions.PdfNamedAction.b("犳", key));
		}
	}

	private void CheckPdfString(PdfString text)
	{
		int key = 8;
		if (text == null)
		{
			throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("袕", key));
		}
	}

	long IDocumentHandle.__n4e07408562bedb8b60ce05c1()
	{
		// Reports the Position of the object returned by stream.thj().
		return stream.thj().Position;
	}

	void IDocumentHandle.__n4e07408562bedb8b60ce05c1(long position)
	{
		int key = 17;
		// The position cannot be set through this handle; every call throws.
		throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("耕", key));
	}

	public long Length()
	{
		// Length of the object returned by stream.thj(), not a count of the calls made so far.
		return stream.thj().Length;
	}

	LanvoDex.PdfDocumentBase IDocumentHandle.__nef2d127de37b942baad06145()
	{
		// No document is attached, which matches WritePdfString passing null to GetSecuredBytes.
		return null;
	}

	void IDocumentHandle.__n4e07408562bedb8b60ce05c1(LanvoDex.PdfDocumentBase document)
	{
		int key = 17;
		// A document cannot be attached; every call throws.
		throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("憓", key));
	}

	void IDocumentHandle.__n4e07408562bedb8b60ce05c1(PdfObject2 value)
	{
		// Hands this writer to the value, so the value writes itself into the same stream.
		value.__n4e07408562bedb8b60ce05c1((IDocumentHandle)this);
	}

	void IDocumentHandle.Seek(long value)
	{
		// Despite the name, this writes the value's decimal text and does not move any position.
		stream.thn(value.ToString());
	}

	void IDocumentHandle.__n4e07408562bedb8b60ce05c1(float value)
	{
		// Uses the same number formatting as the operator methods.
		stream.thn(PdfNumber.aefa(value));
	}

	void IDocumentHandle.__n4e07408562bedb8b60ce05c1(string value)
	{
		stream.thn(value);
	}

	void IDocumentHandle.__n4e07408562bedb8b60ce05c1(char[] value)
	{
		// The chars are joined into one string and written as text.
		stream.thn(new string(value));
	}

	void IDocumentHandle.__n4e07408562bedb8b60ce05c1(byte[] value)
	{
		// Bytes are passed to thk without conversion.
		stream.thk(value);
	}

	internal void WriteSelf()
	{
		// Passes this writer to the stream's IDocumentHandle overload of thn.
		stream.thn((IDocumentHandle)this);
	}
}
