/*
 * Splits text into left-to-right and right-to-left runs, builds a styled text element that takes
 * its font settings from a format set and sends its text to one of several writer draw calls, and
 * reads and writes several binary records whose fields follow a fixed order. RecordContainer holds
 * the shared framing logic. On read it takes a header and then parses children until the header's
 * Offset bytes are used up. On write it emits the header and children, then seeks back and
 * rewrites the header with the measured length. BlipStoreContainer adds a header check on read and
 * builds the header from its children.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;

#region Class BidiRunSplitter

internal class BidiRunSplitter
{
	/// <summary>
	/// Returns true at the first character in the Hebrew, Arabic, Arabic Supplement or Arabic
	/// Presentation Forms blocks. An empty string returns false, and a null string throws on the
	/// Length access.
	/// </summary>
	public static bool HasRightToLeft(string text)
	{
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];
			if ((ch >= '\u0590' && ch <= '\u05FF')
				|| (ch >= '\u0600' && ch <= '\u06FF')
				|| (ch >= '\u0750' && ch <= '\u077F')
				|| (ch >= '\uFB50' && ch <= '\uFDFF')
				|| (ch >= '\uFE70' && ch <= '\uFEFF'))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Pops in last-in, first-out order and leaves the stack empty, so pushing "A" then "B" yields
	/// "BA".
	/// </summary>
	private static string PopAll(System.Collections.Stack stack)
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		while (stack.Count > 0)
		{
			builder.Append(stack.Pop());
		}
		return builder.ToString();
	}

	/// <summary>
	/// Text with no right-to-left character becomes a single left-to-right run. Otherwise the text
	/// is split on single spaces, and each left-to-right word becomes its own run. A sequence of
	/// right-to-left words becomes one combined run placed just before the next left-to-right run.
	/// Double spaces give empty words, and each of these becomes a left-to-right run holding only
	/// the separator.
	/// </summary>
	internal static System.Collections.ArrayList SplitRuns(string text)
	{
		System.Collections.ArrayList runs = new System.Collections.ArrayList();
		if (!HasRightToLeft(text))
		{
			runs.Add(new BidiRunSplitter.TextRun(text, false));
			return runs;
		}

		System.Collections.Stack rtlWords = new System.Collections.Stack();
		string[] words = text.Split(new char[]
		{
			' '
		});
		for (int i = 0; i < words.Length; i++)
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			if (HasRightToLeft(words[i]))
			{
				// The separator goes before the reversed characters, so it ends up between words
				// once PopAll reverses their order. The last word of the text gets no separator.
				if (i != words.Length - 1)
				{
					builder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("\r", 17));
				}
				// Reverses the word character by character, so R1 R2 x becomes the run
				// sep+rev(R2)+sep+rev(R1) followed by the run "x".
				for (int j = words[i].Length - 1; j >= 0; j--)
				{
					builder.Append(words[i][j]);
				}
				rtlWords.Push(builder.ToString());
			}
			else
			{
				builder.Append(words[i]);
				if (i != words.Length - 1)
				{
					builder.Append(LanvoDex.Actions.PdfNamedAction.DecryptString("\r", 17));
				}
				// Flushing the stacked right-to-left words before adding this word's run keeps the
				// runs in reading order.
				if (rtlWords.Count > 0)
				{
					runs.Add(new BidiRunSplitter.TextRun(PopAll(rtlWords), true));
				}
				runs.Add(new BidiRunSplitter.TextRun(builder.ToString(), false));
			}
		}
		// Right-to-left words at the end of the text have no following word to flush them, so they
		// are flushed here.
		if (rtlWords.Count > 0)
		{
			runs.Add(new BidiRunSplitter.TextRun(PopAll(rtlWords), true));
		}
		return runs;
	}

	internal class TextRun
	{
		private string text;

		private bool isRtl;

		public string Text()
		{
			return text;
		}

		public void Text(string value)
		{
			text = value;
		}

		public bool IsRtl()
		{
			return isRtl;
		}

		public void IsRtl(bool value)
		{
			isRtl = value;
		}

		internal TextRun(string text, bool isRtl)
		{
			this.text = text;
			this.isRtl = isRtl;
		}
	}
}

#endregion

#region Class StyledTextElement

internal class StyledTextElement : ElementList3
{
	private string text;
	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum superscript;
	private int index;
	/// <summary>
	/// Stays at this default unless the format has no Font attribute and does have a FontFace
	/// attribute.
	/// </summary>
	private string fontFace = LanvoDex.Actions.PdfNamedAction.DecryptString("", 9);
	private float fontSize = 12f;
	private System.Drawing.Color color = System.Drawing.Color.Black;
	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
	private ScaledFont font;

	internal StyledTextElement(string text, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum superscript, FormatAttributes format, int index) : base(format)
	{
		this.text = text;
		this.index = index;
		// With a Font attribute, the style comes from the ScaledFont's bold and italic flags, with
		// neither flag leaving Regular. FontFace, FontSize and FontStyle are then ignored.
		if (format.Contains(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Font))
		{
			font = format.ᜂ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Font) as ScaledFont;
			if (font.IsItalic() && !font.IsBold())
			{
				fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
			}
			if (font.IsBold() && !font.IsItalic())
			{
				fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
			}
			if (font.IsBold() && font.IsItalic())
			{
				fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
			}
		}
		else
		{
			// Without a Font attribute, each separate attribute overrides its own default and
			// leaves the others alone.
			if (format.Contains(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontFace))
			{
				fontFace = (string)format.ᜂ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontFace);
			}
			if (format.Contains(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontSize))
			{
				fontSize = (float)format.ᜂ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontSize);
			}
			if (format.Contains(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle))
			{
				fontStyle = (LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle)format.ᜂ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle);
			}
		}
		// Color is read whichever font branch ran, and otherwise stays black.
		if (format.Contains(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Color))
		{
			color = spr᳡.ᜀ((ArgbColor)format.ᜂ(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Color));
		}
		this.superscript = superscript;
	}

	/// <summary>
	/// The superscript state picks the caption, heading or label family of calls. Whether a
	/// ScaledFont was found picks between the font overload and the face-and-size overload. Any
	/// other state throws.
	/// </summary>
	internal override void WriteTo(sprḦ writer)
	{
		// The test x == (x | 2) is true only when bit 2 is set. A style value of 6 sets both
		// flags, and a value of 1 sets neither.
		bool small = (int)fontStyle == ((int)fontStyle | 2);
		bool overline = (int)fontStyle == ((int)fontStyle | 4);
		switch (superscript)
		{
			case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript:
				if (this.font != null)
				{
					writer.DrawCaption(this.text, this.font, this.color, this.index);
					return;
				}
				writer.DrawTextLine(this.text, this.fontFace, this.fontSize, small, overline, this.color, this.index);
				return;
			case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript:
				if (this.font != null)
				{
					writer.DrawHeading(this.text, this.font, this.color, this.index);
					return;
				}
				writer.DrawTextBlock(this.text, this.fontFace, this.fontSize, small, overline, this.color, this.index);
				return;
			case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular:
				if (this.font != null)
				{
					writer.DrawLabel(this.text, this.font, this.color, this.index);
					return;
				}
				writer.DrawTextRun(this.text, this.fontFace, this.fontSize, small, overline, this.color, this.index);
				return;
		}
		throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 9));
	}

	internal string Text()
	{
		return text;
	}
}

#endregion

#region Class NamedRecord

/// <summary>
/// Reads its descriptor, then a short-length-prefixed ASCII name only when the descriptor's nested
/// value is 102, then its content. Writing follows the same order, so a record round-trips. Under
/// ASCII encoding, non-ASCII name characters are written as '?'.
/// </summary>
internal class NamedRecord : spr័
{
	private sprᶱ descriptor = new sprᶱ();

	private string name = "";

	private sprᬕ content = new sprᬕ();

	internal sprᶱ Descriptor()
	{
		return descriptor;
	}

	internal void Descriptor(sprᶱ value)
	{
		descriptor = value;
	}

	internal string Name()
	{
		return name;
	}

	internal void Name(string value)
	{
		name = value;
	}

	internal sprᬕ Content()
	{
		return content;
	}

	internal void Content(sprᬕ value)
	{
		content = value;
	}

	protected override void ReadChildren(System.IO.BinaryReader reader)
	{
		this.Descriptor().ᜉ(reader);
		// Read and write must test the same condition, or the name bytes would be misread as
		// content.
		if (this.Descriptor().ᜀ().ᜀ() == 102)
		{
			short length = sprḔ.ᜀ(reader);
			this.Name(System.Text.Encoding.ASCII.GetString(reader.ReadBytes((int)length)));
		}
		this.Content().ᜉ(reader);
	}

	protected override void WriteChildren(System.IO.BinaryWriter writer)
	{
		this.Descriptor().ᜉ(writer);
		if (this.Descriptor().ᜀ().ᜀ() == 102)
		{
			byte[] bytes = System.Text.Encoding.ASCII.GetBytes(this.Name());
			sprḔ.ᜀ(writer, (short)bytes.Length);
			writer.Write(bytes);
		}
		this.Content().ᜉ(writer);
	}
}

#endregion

#region Class LongPairRecord

/// <summary>
/// On the stream First comes before Second, even though the fields are declared the other way
/// round.
/// </summary>
internal class LongPairRecord : spr័
{
	private long second;

	private long first;

	internal long Second()
	{
		return second;
	}

	internal void Second(long value)
	{
		second = value;
	}

	internal long First()
	{
		return first;
	}

	internal void First(long value)
	{
		first = value;
	}

	protected override void ReadChildren(System.IO.BinaryReader reader)
	{
		this.First(sprḔ.ᜂ(reader));
		this.Second(sprḔ.ᜂ(reader));
	}

	protected override void WriteChildren(System.IO.BinaryWriter writer)
	{
		sprḔ.ᜀ(writer, this.First());
		sprḔ.ᜀ(writer, this.Second());
	}
}

#endregion

#region Class RecordContainer

internal abstract class RecordContainer : spr័
{
	private System.Collections.ArrayList children;
	private sprỪ header;

	protected abstract void ReadHeader(System.IO.BinaryReader reader);

	protected abstract sprỪ BuildRecord();

	protected abstract spr័ CreateChild();

	internal System.Collections.ArrayList Children()
	{
		return children;
	}

	internal sprỪ Header()
	{
		return header;
	}

	internal void Header(sprỪ value)
	{
		header = value;
	}

	internal RecordContainer()
	{
		header = new sprỪ();
		children = new System.Collections.ArrayList();
	}

	/// <summary>
	/// The subclass hook runs before the header is parsed. Each child must advance the stream, or
	/// the loop never reaches its end position. An Offset of zero reads no children.
	/// </summary>
	protected override void ReadChildren(System.IO.BinaryReader reader)
	{
		this.ReadHeader(reader);
		this.Header().ᜉ(reader);
		// The end position is taken after the header has been read, so Offset counts only the
		// bytes that follow the header.
		long end = reader.BaseStream.Position + this.Header().Offset();
		while (reader.BaseStream.Position < end)
		{
			spr័ child = this.CreateChild();
			child.ᜉ(reader);
			this.Children().Add(child);
		}
	}

	protected override void WriteChildren(System.IO.BinaryWriter writer)
	{
		// The header is rebuilt from the current children on every write rather than reused from a
		// read.
		this.Header(this.BuildRecord());
		long position = writer.BaseStream.Position;
		this.Header().ᜉ(writer);
		foreach (spr័ child in this.Children())
		{
			child.ᜉ(writer);
		}
		long position2 = writer.BaseStream.Position;
		writer.BaseStream.Position = position;
		// The header is taken to occupy 8 bytes. With the header at 100 and children ending at
		// 158, Offset becomes 158 - 100 - 8 = 50.
		this.Header().Offset(position2 - position - 8L);
		// Overwrites the first header in place, so the rebuilt header must serialize to the same
		// size as before.
		this.Header().ᜉ(writer);
		// Moves the stream back to the end of the children so later writes follow them.
		writer.BaseStream.Position = position2;
	}
}

#endregion

#region Class BlipStoreContainer

internal class BlipStoreContainer : RecordContainer
{
	/// <summary>
	/// Returns a new instance on each call. ReadHeader compares the stream against it, and
	/// BuildRecord derives its header from it.
	/// </summary>
	public static il ExpectedHeader()
	{
		il result = new il();
		result.ᜃ(15);
		result.ᜁ(61441);
		return result;
	}

	protected override void ReadHeader(System.IO.BinaryReader reader)
	{
		// Rejects a stream whose leading header does not match the expected one, before any
		// children are parsed.
		if (!il.ᜀ(ExpectedHeader(), reader))
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
		}
	}

	/// <summary>
	/// Adds one per link, following each sprᶇ's ᜋ() entry until a link is not a sprᶇ or the next
	/// entry is null. A single entry whose ᜀ() is not a sprᶇ adds exactly one.
	/// </summary>
	private void CountEntries(ref short count, sprᴙ entry)
	{
		do
		{
			sprᶇ nested = entry.ᜀ() as sprᶇ;
			count = (short)(count + 1);
			if (nested == null)
			{
				return;
			}
			entry = nested.ᜋ();
		}
		while (entry != null);
	}

	/// <summary>
	/// Each child is serialized into a scratch memory stream only to measure the total byte length,
	/// which becomes Offset. The counted links become Level. WriteChildren then writes the children
	/// again to the real stream.
	/// </summary>
	protected override sprỪ BuildRecord()
	{
		sprỪ record = ExpectedHeader().ᜁ();
		System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(new System.IO.MemoryStream());
		short num = 0;
		foreach (sprᴙ entry in this.Children())
		{
			this.CountEntries(ref num, entry);
			entry.ᜉ(binaryWriter);
		}
		record.Offset(binaryWriter.BaseStream.Length);
		record.Level(num);
		binaryWriter.Close();
		return record;
	}

	/// <summary>
	/// Children are parsed as sprᴙ, which matches the cast in BuildRecord's loop.
	/// </summary>
	protected override spr័ CreateChild()
	{
		return new sprᴙ();
	}
}

#endregion
