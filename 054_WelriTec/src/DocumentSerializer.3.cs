/*
 * Writes a document's main text stream one character run at a time. Plain text, control characters
 * for breaks, table marks, fields, pictures and shapes go into `fmy.ᜃ()` using the encoding from
 * `fmz.ᜀ().ឋ()`. After each write, the current character or paragraph formatting is recorded at
 * the new stream end. Shared counters hand out shape and text-box ids as pictures, text boxes and
 * watermarks are written. Field begin, separator and end marks get descriptors registered at their
 * character position. Open fields are tracked on a stack so that each end mark can be matched to
 * its begin mark.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

[CLSCompliant(false)]
internal abstract class sprᯨ : sprᮃ
{
	public sprᶪ fmy;

	public gb fmz;

	protected sprᰦ fna;

	protected int fnb;

	protected sprἛ fnc;

	protected sprᴢ fnd;

	protected sprἛ fne;

	protected sprά fnf;

	/// <summary>
	/// Cells written so far in the current top-level row. It is set from the caller's count when a
	/// row ends at depth 1, raised by each `TableCell` chunk, and reset to 0 after the row mark.
	/// </summary>
	private int cellIndex;

	private int colorIndex;

	protected int fng;

	protected int fnh;

	/// <summary>
	/// Running text-box identifier. `ᜡ` raises it by 65536 per call, and it is also handed by `ref`
	/// to drawings that renumber their text boxes.
	/// </summary>
	private int textBoxIdentifier;

	protected int fni;

	/// <summary>
	/// Offset subtracted from the text stream position before converting bytes to a character
	/// position in `__n7e6de8310002e8a3b1672ab1`.
	/// </summary>
	protected int fnj;

	protected BinaryWriter fnk;

	protected WelriTec.Core.WordSubdocument fnl;

	/// <summary>
	/// Called after each write into the text stream with the number of characters just written:
	/// `text.Length` for runs, 1 for a single control character.
	/// </summary>
	protected abstract void ᜀ(int count);

	public sprᰦ ᜦ()
	{
		return fna;
	}

	sprᰦ sprᮃ.ᜆ()
	{
		return ᜦ();
	}

	public int ᜨ()
	{
		return colorIndex;
	}

	int sprᮃ.ᜇ()
	{
		return ᜨ();
	}

	/// <summary>
	/// Setting the same index again returns early. Otherwise the index must lie in 0 to `fna.ᜇ()` -
	/// 1, or `ArgumentOutOfRangeException` is thrown.
	/// </summary>
	public void ᜅ(int index)
	{
		if (colorIndex == index)
		{
			return;
		}
		if (index > fna.ᜇ() - 1 || index < 0)
		{
			throw new ArgumentOutOfRangeException("colorIndex", string.Format("Color. The specified colorIndex '{0}' is not supported. The only valid values are zero to 16.", fna.ᜇ() - 1));
		}
		colorIndex = index;
	}

	void sprᮃ.ᜀ(int index)
	{
		ᜅ(index);
	}

	public sprἛ ᜤ()
	{
		return fnc;
	}

	sprἛ sprᮃ.ᜈ()
	{
		return ᜤ();
	}

	public void ᜁ(sprἛ format)
	{
		fnc = format;
	}

	void sprᮃ.ᜀ(sprἛ format)
	{
		ᜁ(format);
	}

	public sprᴢ ᜩ()
	{
		return fnd;
	}

	sprᴢ sprᮃ.ᜉ()
	{
		return ᜩ();
	}

	public void ᜀ(sprᴢ format)
	{
		fnd = format;
	}

	public sprἛ ᜢ()
	{
		return fne;
	}

	sprἛ sprᮃ.ᜋ()
	{
		return ᜢ();
	}

	public void ᜀ(sprἛ format)
	{
		fne = format;
	}

	void sprᮃ.ᜁ(sprἛ format)
	{
		ᜀ(format);
	}

	/// <summary>
	/// Created lazily from `fnd` as it is on the first call, so a later `ᜀ(sprᴢ)` does not change
	/// the cached object.
	/// </summary>
	sprά sprᮃ.ᜍ()
	{
		if (fnf == null)
		{
			fnf = new sprά(fmz.ᜃ().pi(), fnd);
		}
		return fnf;
	}

	sprℭ sprᮃ.ᜌ()
	{
		return fmz.ᜃ().ᜋ();
	}

	public void ᜀ(sprℭ value)
	{
		fmz.ᜃ().ᜀ(value);
	}

	public sprᶪ fnm()
	{
		return fmy;
	}

	/// <summary>
	/// The writer is created once over the text stream with the same encoding used for text, and is
	/// reused afterwards.
	/// </summary>
	public BinaryWriter ᜠ()
	{
		if (fnk == null)
		{
			fnk = new BinaryWriter(fmy.ᜃ(), fmz.ᜀ().ឋ());
		}
		return fnk;
	}

	/// <summary>
	/// The id is raised before it is returned, so the first call yields 65536 and the second
	/// 131072.
	/// </summary>
	internal int ᜡ()
	{
		textBoxIdentifier += 65536;
		return textBoxIdentifier;
	}

	/// <summary>
	/// Carriage returns become spaces and newlines become carriage returns, then the text is split
	/// on form feeds. For "a\nb\fc" the pieces are "a\rb" and "c". Only the breaks between pieces
	/// go through `ᜂ('\r')` and get paragraph properties; a carriage return inside a piece is
	/// written as plain text. The flags are raised only when there are two or more pieces, and
	/// every saved state is restored at the end.
	/// </summary>
	public virtual void ᜀ(string text)
	{
		bool textFormatState = ᜤ().ᜥ();
		bool paragraphState = ᜩ().czy();
		bool breakFormatState = ᜢ().ᜥ();
		bool paragraphMarkState = ᜩ().ᜎ();
		bool firstLineState = ᜩ().dar();
		bool lastLineState = ᜩ().ᜧ();
		text = text.Replace("\r", " ");
		text = text.Replace('\n', '\r');
		string[] lines = text.Split("\f".ToCharArray());
		int count = lines.Length;
		if (count > 1)
		{
			ᜤ().ᜉ(true);
			ᜩ().ᜁ(true);
			ᜢ().ᜉ(true);
			if (firstLineState)
			{
				ᜩ().ᜰ().ᜆ(9291);
			}
			if (lastLineState)
			{
				ᜩ().ᜰ().ᜆ(9292);
			}
		}
		for (int i = 0; i < count; i++)
		{
			ᜆ(lines[i]);
			if (i < count - 1)
			{
				ᜂ('\r');
			}
		}
		if (count > 1)
		{
			if (!textFormatState)
			{
				ᜤ().ᜢ().ᜄ();
			}
			if (firstLineState)
			{
				ᜩ().das(true);
			}
			if (lastLineState)
			{
				ᜩ().ᜈ(true);
			}
		}
		ᜤ().ᜉ(textFormatState);
		ᜩ().ᜁ(paragraphState);
		ᜢ().ᜉ(breakFormatState);
		if (paragraphMarkState)
		{
			ᜩ().ᜏ(paragraphMarkState);
		}
	}

	/// <summary>
	/// Writes a run as is. When the character format flag `ᜥ` is off afterwards, `ᜤ().ᜢ().ᜄ()` is
	/// called, and a paragraph-mark state that was on before the write is applied again.
	/// </summary>
	public virtual void ᜁ(string text)
	{
		bool paragraphMarkState = ᜩ().ᜎ();
		ᜆ(text);
		if (!ᜤ().ᜥ())
		{
			ᜤ().ᜢ().ᜄ();
		}
		if (paragraphMarkState)
		{
			ᜩ().ᜏ(paragraphMarkState);
		}
	}

	void sprᮃ.ᜂ(string text)
	{
		ᜁ(text);
	}

	/// <summary>
	/// At depth 1 this is an ordinary cell mark. Deeper levels instead mark the paragraph with its
	/// nesting depth and write the cell mark through `ᜟ`.
	/// </summary>
	public void ᜃ(int depth)
	{
		if (depth == 1)
		{
			ᜀ(WelriTec.Core.WordChunkType.TableCell);
			return;
		}
		ᜩ().ᜏ(true);
		ᜩ().ᜄ(depth);
		ᜩ().das(true);
		ᜟ();
	}

	void sprᮃ.ᜁ(int depth)
	{
		ᜃ(depth);
	}

	/// <summary>
	/// For depth 1 the cell count is kept in `cellIndex`, so the `TableRow` chunk can build its row
	/// data from it. Nested rows build it directly from `cellCount` and set the paragraph-mark flag
	/// back to false afterwards.
	/// </summary>
	public void ᜀ(int depth, int cellCount)
	{
		if (depth == 1)
		{
			cellIndex = cellCount;
			ᜀ(WelriTec.Core.WordChunkType.TableRow);
			return;
		}
		if (!ᜩ().ᜠ())
		{
			ᜩ().ᜀ(ᜄ(cellCount));
		}
		if (!ᜩ().ᜣ())
		{
			ᜩ().ᜁ(ᜣ());
		}
		ᜩ().ᜏ(true);
		ᜩ().ᜄ(depth);
		ᜩ().das(true);
		ᜩ().ᜈ(true);
		ᜟ();
		ᜩ().ᜏ(false);
	}

	/// <summary>
	/// Maps each chunk kind to the control character written for it; `Text`, `SectionEnd`,
	/// `ColumnBreak` and `DocumentEnd` write nothing. For special characters, `ᜤ().ᜀ(true)` is set
	/// just before the character and cleared right after. The formatting recorded by `ᜂ` therefore
	/// carries the flag only for that one character.
	/// </summary>
	public virtual void ᜀ(WelriTec.Core.WordChunkType chunkType)
	{
		switch (chunkType)
		{
		case WelriTec.Core.WordChunkType.Text:
		case WelriTec.Core.WordChunkType.SectionEnd:
		case WelriTec.Core.WordChunkType.ColumnBreak:
		case WelriTec.Core.WordChunkType.DocumentEnd:
			break;
		case WelriTec.Core.WordChunkType.ParagraphEnd:
			ᜂ('\r');
			break;
		case WelriTec.Core.WordChunkType.PageBreak:
			ᜂ('\f');
			break;
		case WelriTec.Core.WordChunkType.Image:
			ᜂ('\u0001');
			break;
		case WelriTec.Core.WordChunkType.Shape:
			ᜤ().ᜄ(0);
			ᜤ().ᜀ(true);
			ᜂ('\b');
			ᜤ().ᜀ(false);
			break;
		case WelriTec.Core.WordChunkType.Table:
			ᜂ('\a');
			break;
		case WelriTec.Core.WordChunkType.TableRow:
			// Row data and a second paragraph object are created only when the paragraph does not
			// already have them.
			if (!ᜩ().ᜠ())
			{
				ᜩ().ᜀ(ᜥ());
			}
			if (!ᜩ().ᜣ())
			{
				ᜩ().ᜁ(ᜣ());
			}
			ᜩ().ᜏ(true);
			ᜩ().ᜂ(true);
			ᜂ('\a');
			ᜩ().ᜏ(false);
			cellIndex = 0;
			break;
		case WelriTec.Core.WordChunkType.TableCell:
			ᜩ().ᜏ(true);
			ᜂ('\a');
			cellIndex++;
			break;
		case WelriTec.Core.WordChunkType.Footnote:
			ᜤ().ᜀ(true);
			ᜂ('\u0002');
			ᜤ().ᜀ(false);
			break;
		case WelriTec.Core.WordChunkType.FieldBeginMark:
			ᜤ().ᜀ(true);
			ᜂ('\u0013');
			ᜤ().ᜀ(false);
			break;
		case WelriTec.Core.WordChunkType.FieldSeparator:
			ᜤ().ᜀ(true);
			ᜂ('\u0014');
			ᜤ().ᜀ(false);
			break;
		case WelriTec.Core.WordChunkType.FieldEndMark:
			ᜤ().ᜀ(true);
			ᜂ('\u0015');
			ᜤ().ᜀ(false);
			break;
		case WelriTec.Core.WordChunkType.Tab:
			ᜂ('\t');
			break;
		case WelriTec.Core.WordChunkType.Annotation:
			ᜤ().ᜀ(true);
			ᜂ('\u0005');
			ᜤ().ᜀ(false);
			break;
		case WelriTec.Core.WordChunkType.LineBreak:
			ᜂ('\v');
			break;
		case WelriTec.Core.WordChunkType.Symbol:
			ᜤ().ᜀ(true);
			ᜂ('(');
			ᜤ().ᜀ(false);
			break;
		}
	}

	public du ᜥ()
	{
		return new du(cellIndex);
	}

	public du ᜄ(int count)
	{
		return new du(count);
	}

	public spr᫉ ᜣ()
	{
		return new spr᫉();
	}

	/// <summary>
	/// The begin descriptor is registered at the character position taken before its mark is
	/// written. The field code is written with the character format flag `ᜥ` forced on, and the
	/// flag is restored afterwards. The pushed stack entry records whether a separator was written,
	/// and `sprᮃ.ᜎ` pops it at the field end. Null or empty code throws `ArgumentException`.
	/// </summary>
	public void ᜁ(string code, bool writeSeparator)
	{
		if (code == null || code.Length == 0)
		{
			throw new ArgumentException("The field must be initialized before its writing.");
		}
		bool isFieldMerge = ᜤ().ᜥ();
		ᜤ().ᜉ(true);
		int position = __n7e6de8310002e8a3b1672ab1();
		sprᢟ fieldBegin = ᜀ(sprᜈ.ᜀ(code));
		ᜀ(fieldBegin, position);
		ᜁ(code);
		ᜤ().ᜉ(isFieldMerge);
		if (writeSeparator)
		{
			position = __n7e6de8310002e8a3b1672ab1();
			sprᢟ fieldSeparator = ᜧ();
			ᜀ(fieldSeparator, position);
		}
		sprᢟ nestedField = new sprᢟ();
		nestedField.ᜃ(writeSeparator);
		fieldStack.Push(nestedField);
	}

	/// <summary>
	/// The field type comes from the field object. An unknown type falls back to the field's source
	/// type value. The pushed entry is always marked as having a separator, whatever
	/// `writeSeparator` is, and also carries the field's lock state.
	/// </summary>
	public void ᜀ(string code, WelriTec.Fields.Field field, bool writeSeparator)
	{
		if (code == null || code.Length == 0)
		{
			throw new ArgumentException("The field must be initialized before its writing.");
		}
		bool isFieldMerge = ᜤ().ᜥ();
		ᜤ().ᜉ(true);
		int position = __n7e6de8310002e8a3b1672ab1();
		sprᢟ fieldBegin = ᜀ(field.Type);
		if (field.Type == WelriTec.FieldType.FieldUnknown)
		{
			fieldBegin.ᜀ((WelriTec.FieldType)field.SourceFieldType);
		}
		ᜀ(fieldBegin, position);
		// A form feed is appended to the code unless it already ends with one, the next sibling is
		// a merge field, or the field already has its own code.
		if (!code.EndsWith("\f") && !(field.NextSibling is WelriTec.Fields.MergeField) && string.IsNullOrEmpty(field.Code))
		{
			code += "\f";
		}
		ᜁ(code);
		// Reference-type fields get an extra data record written right after their code.
		if (field.Type == WelriTec.FieldType.FieldRef || field.Type == WelriTec.FieldType.FieldPageRef || field.Type == WelriTec.FieldType.FieldNoteRef)
		{
			ᜀ(field);
		}
		ᜤ().ᜉ(isFieldMerge);
		if (writeSeparator)
		{
			position = __n7e6de8310002e8a3b1672ab1();
			sprᢟ fieldSeparator = ᜧ();
			ᜀ(fieldSeparator, position);
		}
		sprᢟ nestedField = new sprᢟ();
		nestedField.ᜃ(true);
		nestedField.ᜁ(field.IsLocked);
		fieldStack.Push(nestedField);
	}

	/// <summary>
	/// Writes and registers a separator mark on its own, without touching the field stack.
	/// </summary>
	public void ᜪ()
	{
		int position = __n7e6de8310002e8a3b1672ab1();
		sprᢟ fieldEnd = ᜧ();
		ᜀ(fieldEnd, position);
	}

	void sprᮃ.ᜏ()
	{
		ᜪ();
	}

	/// <summary>
	/// Returns false when no field is open. Otherwise the innermost field is popped and given end
	/// byte 21. It is flagged as nested when other fields remain open, then registered at the
	/// current position before the end mark is written.
	/// </summary>
	bool sprᮃ.ᜎ()
	{
		if (fieldStack.Count > 0)
		{
			sprᢟ field = fieldStack.Pop();
			field.ᜀ((byte)21);
			field.ᜄ(fieldStack.Count != 0);
			int position = __n7e6de8310002e8a3b1672ab1();
			ᜀ(field, position);
			ᜫ();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Writes a begin mark, the code and an end mark with no descriptors and no stack entry, so
	/// `sprᮃ.ᜎ` never sees this field.
	/// </summary>
	public void ᜇ(string code)
	{
		bool isFieldMerge = ᜤ().ᜥ();
		ᜤ().ᜉ(true);
		ᜀ(WelriTec.Core.WordChunkType.FieldBeginMark);
		ᜁ(code);
		ᜀ(WelriTec.Core.WordChunkType.FieldEndMark);
		ᜤ().ᜢ().ᜄ();
		ᜤ().ᜉ(isFieldMerge);
	}

	void sprᮃ.ᜃ(string code)
	{
		ᜇ(code);
	}

	/// <summary>
	/// A separator is written only when a result is given; the result is then written as multi-line
	/// text.
	/// </summary>
	public void ᜀ(string code, string result)
	{
		if (result != null)
		{
			ᜁ(code, true);
		}
		else
		{
			ᜁ(code, false);
		}
		ᜀ(result);
		__n31947bfb9e0da96472aaac41();
	}

	/// <summary>
	/// A separator is expected for text-input form fields, or whenever `formField.inw()` is 1. No
	/// separator is written here; only the flag on the stack entry records it. The form field data
	/// is stored in the data stream at `dataPosition`, and a 0x01 character whose character format
	/// points at that offset is written after the code.
	/// </summary>
	public void ᜀ(string code, sprᠥ formField)
	{
		if (code == null || code.Length == 0)
		{
			throw new ArgumentException("The field must be initialized before its writing.");
		}
		bool isFieldMerge = ᜤ().ᜥ();
		ᜤ().ᜉ(true);
		bool hasSeparator = false;
		if (formField != null)
		{
			hasSeparator = formField.ᜇ() == WelriTec.Documents.FormFieldType.TextInput;
			if (formField.inw() == 1)
			{
				hasSeparator = true;
			}
		}
		int position = __n7e6de8310002e8a3b1672ab1();
		sprᢟ fieldBegin = ᜀ(sprᜈ.ᜀ(code));
		ᜀ(fieldBegin, position);
		ᜁ(code);
		ᜤ().ᜉ(false);
		int dataPosition = (int)fmy.dhu().Position;
		if (formField != null)
		{
			formField.ᜀ(fmy.dhu());
			ᜤ().ᜏ(true);
			ᜤ().ᜄ(dataPosition);
			ᜤ().ᜆ(true);
			ᜤ().ᜀ(true);
			ᜀ(WelriTec.Core.WordChunkType.Image);
			ᜤ().ᜉ(true);
		}
		ᜤ().ᜉ(isFieldMerge);
		sprᢟ nestedField = new sprᢟ();
		nestedField.ᜃ(hasSeparator);
		fieldStack.Push(nestedField);
	}

	/// <summary>
	/// With `flag` false and default text "x", the code becomes `FORMTEXT \* MERGEFORMAT  "x"`.
	/// With `flag` true it becomes `FORMTEXT  "x"`.
	/// </summary>
	public void ᜀ(string text, string defaultText, bool flag)
	{
		string format = "FORMTEXT {0} \"{1}\"";
		string str;
		if (flag)
		{
			str = "";
		}
		else
		{
			str = "\\* MERGEFORMAT ";
		}
		ᜁ(string.Format(format, str, defaultText), true);
		ᜀ(text);
		__n31947bfb9e0da96472aaac41();
	}

	public void ᜀ(WelriTec.Fields.DocPicture picture)
	{
		ᜀ(picture, picture.Image.Height, picture.Image.Width);
	}

	/// <summary>
	/// Nothing is written when the picture has no image. Otherwise the data-stream offset is saved
	/// in `fnb` and set on the character format before the picture data is appended. The 0x01
	/// character that follows carries that offset.
	/// </summary>
	public void ᜀ(WelriTec.Fields.DocPicture picture, int height, int width)
	{
		if (picture.HasImage)
		{
			fnb = (int)fmy.dhu().Position;
			ᜤ().ᜄ(fnb);
			ᜤ().ᜀ(true);
			fmz.ᜂ().ᜀ(picture, height, width);
			ᜀ(WelriTec.Core.WordChunkType.Image);
			ᜤ().ᜀ(false);
		}
	}

	/// <summary>
	/// The position is taken before the shape character is written.
	/// </summary>
	public void ᜀ(WelriTec.Fields.DocPicture picture, sprᠾ shape)
	{
		bool written = false;
		int position = __n7e6de8310002e8a3b1672ab1();
		ᜀ(WelriTec.Core.WordChunkType.Shape);
		ay existing = null;
		if (__nf49f21b85715087a7275ff65().ᜈ().ContainsKey(shape.ᜥ()))
		{
			existing = __nf49f21b85715087a7275ff65().ᜈ()[shape.ᜥ()] as ay;
		}
		int[] shapeIds = new int[__nf49f21b85715087a7275ff65().ᜈ().Count];
		__nf49f21b85715087a7275ff65().ᜈ().Keys.CopyTo(shapeIds, 0);
		// For pictures with this flag, the loop looks for an existing drawing that holds the very
		// same image record object, and reuses its shape id instead of creating a new drawing. The
		// search stops at the first entry that is not an `ay`. It also stops, writing nothing, for
		// header/footer content in a document without `Escher` data.
		if (((WelriTec.Fields.ParagraphBase)picture).ᜁ)
		{
			for (int i = 0; i < shapeIds.Length; i++)
			{
				ay candidate = __nf49f21b85715087a7275ff65().ᜈ()[shapeIds[i]] as ay;
				if (candidate == null)
				{
					break;
				}
				if (candidate.ᜊ() == null || (object)candidate.ᜊ().ᜄ().ᜂ() != (object)picture.ImageRecord)
				{
					continue;
				}
				if (picture.Document != null && picture.Document.Escher == null && fnl == WelriTec.Core.WordSubdocument.HeaderFooter)
				{
					break;
				}
				((sprឭ)shape).ᜄ(shapeIds[i]);
				fmz.ᜃ().ᜐ().ᜀ((sprឭ)shape, fnl, position);
				written = true;
				break;
			}
		}
		// When no drawing was reused, a fresh id is assigned and a drawing is created or updated
		// before the shape properties are registered.
		if (!written)
		{
			AssignShapeId((sprᢨ)shape);
			ᜀ(picture, existing, shape);
			fmz.ᜃ().ᜐ().ᜀ((sprឭ)shape, fnl, position);
		}
	}

	/// <summary>
	/// Inline text boxes with no existing drawing take the inline path. An existing drawing with
	/// text-box data is renumbered; anything else gets a new drawing. The returned id is the one
	/// stored on the format by those calls.
	/// </summary>
	public int ᜂ(WelriTec.Formatting.TextBoxFormat format)
	{
		ay existing = null;
		if (__nf49f21b85715087a7275ff65().ᜈ().ContainsKey(format.TextBoxShapeID))
		{
			existing = __nf49f21b85715087a7275ff65().ᜈ()[format.TextBoxShapeID] as ay;
		}
		if (existing == null && format.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
		{
			return ᜀ(format);
		}
		if (existing != null && existing.ᜌ().ᜆ() != null)
		{
			ᜀ(existing, format);
		}
		else
		{
			ᜁ(format);
		}
		int position = __n7e6de8310002e8a3b1672ab1();
		sprឭ shapeProperties = new sprឭ();
		sprὧ.ᜀ(shapeProperties, format);
		fmz.ᜃ().ᜐ().ᜀ(shapeProperties, fnl, position);
		ᜀ(WelriTec.Core.WordChunkType.Shape);
		return format.TextBoxShapeID;
	}

	int sprᮃ.ᜀ(WelriTec.Formatting.TextBoxFormat format)
	{
		return ᜂ(format);
	}

	/// <summary>
	/// The format takes the current `fng` as its id before `ᜁ` advances the counter. The shape is
	/// registered as zero-sized and in front of text, followed by the text box's data, written
	/// through the picture path.
	/// </summary>
	public int ᜀ(WelriTec.Formatting.TextBoxFormat format)
	{
		format.TextBoxShapeID = fng;
		sprឭ shapeProperties = new sprឭ();
		sprὧ.ᜀ(shapeProperties, format);
		ᜁ(format);
		ᜁ("", true);
		int position = __n7e6de8310002e8a3b1672ab1();
		shapeProperties.ᜅ(0);
		shapeProperties.ᜂ(true);
		shapeProperties.ᜀ(WelriTec.Documents.TextWrappingStyle.InFrontOfText);
		fmz.ᜃ().ᜐ().ᜀ(shapeProperties, fnl, position);
		ᜀ(WelriTec.Core.WordChunkType.Shape);
		fnb = (int)fmy.dhu().Position;
		ᜤ().ᜄ(fnb);
		ᜤ().ᜀ(true);
		fnb = fmz.ᜂ().ᜀ(format);
		ᜀ(WelriTec.Core.WordChunkType.Image);
		ᜤ().ᜀ(false);
		__n31947bfb9e0da96472aaac41();
		return format.TextBoxShapeID;
	}

	/// <summary>
	/// When a drawing with this shape id exists, its text-box items are renumbered. The counters
	/// are passed by `ref`, so the drawing advances them directly. The text box then takes the
	/// drawing's resulting shape id.
	/// </summary>
	public void ᜀ(bp textBox)
	{
		if (__nf49f21b85715087a7275ff65().ᜈ().ContainsKey(textBox.ᜐ().ᜥ()))
		{
			sprᤦ shape = __nf49f21b85715087a7275ff65().ᜈ()[textBox.ᜐ().ᜥ()];
			WelriTec.Collections.TextBoxItemCollection items = textBox.ᜏ();
			fni = 0;
			if (items.Count > 0)
			{
				shape.ᜀ(items, ref fng, ref fnh, ref textBoxIdentifier, ref fni);
			}
			int shapeId = shape.cck();
			textBox.ᜐ().ᜄ(shapeId);
			__nf49f21b85715087a7275ff65().ᜂ(shape);
		}
		int position = __n7e6de8310002e8a3b1672ab1();
		fmz.ᜃ().ᜐ().ᜀ(textBox.ᜐ(), fnl, position);
		ᜀ(WelriTec.Core.WordChunkType.Shape);
	}

	/// <summary>
	/// An object whose offset was already stored is pointed at that offset again. Otherwise its
	/// data is appended to the data stream. If nothing was written, the stream position is moved
	/// forward one byte past the recorded offset.
	/// </summary>
	public void ᜀ(sprᩍ embeddedObject)
	{
		if (embeddedObject.ᜈ() && embeddedObject.ᜋ() != -1)
		{
			ᜤ().ᜄ(embeddedObject.ᜋ());
			ᜤ().ᜈ(true);
		}
		else
		{
			int position = (int)fmy.dhu().Position;
			fnb = position;
			ᜤ().ᜄ(fnb);
			fnb = fmz.ᜂ().ᜀ(embeddedObject);
			if (position == fnb)
			{
				fmy.dhu().Position += 1L;
			}
		}
		ᜤ().ᜀ(true);
		ᜀ(WelriTec.Core.WordChunkType.Image);
	}

	/// <summary>
	/// The start position is recorded for the bookmark just added. For a column range the last
	/// column is stored plus one, so columns 1 to 3 are stored as 1 and 4.
	/// </summary>
	public void ᜀ(string name, WelriTec.BookmarkStart bookmarkStart)
	{
		fmz.ᜃ().ᜇ().ᜁ(name);
		int position = __n7e6de8310002e8a3b1672ab1();
		fmz.ᜃ().ᜃ().ᜅ(position);
		int index = fmz.ᜃ().ᜇ().ᜀ(name);
		if (bookmarkStart.ColumnLast > -1 && index != -1)
		{
			ka bookmarks = fmz.ᜃ().ᜃ();
			bookmarks.ᜀ(index, true);
			bookmarks.ᜂ(index, bookmarkStart.ColumnFirst);
			bookmarks.ᜁ(index, bookmarkStart.ColumnLast + 1);
		}
	}

	/// <summary>
	/// An unknown bookmark name has index -1 and is ignored.
	/// </summary>
	public void ᜈ(string name)
	{
		int index = fmz.ᜃ().ᜇ().ᜀ(name);
		if (index != -1)
		{
			int position = __n7e6de8310002e8a3b1672ab1();
			fmz.ᜃ().ᜃ().ᜃ(index, position);
		}
	}

	void sprᮃ.ᜁ(string name)
	{
		ᜈ(name);
	}

	/// <summary>
	/// Watermark drawings are always added to the header/footer drawings, whatever `fnl` is.
	/// </summary>
	public void ᜀ(WelriTec.WatermarkBase watermark, sprᾰ converter, float maxSize)
	{
		sprឭ shapeProperties = CreateWatermarkShape();
		ay drawing = new ay(watermark.Document);
		if (watermark.Type == WelriTec.Documents.WatermarkType.TextWatermark)
		{
			drawing = CreateTextWatermark(watermark, shapeProperties, converter);
		}
		else
		{
			drawing = CreatePictureWatermark(watermark, shapeProperties, converter, maxSize);
		}
		__nf49f21b85715087a7275ff65().ᜀ(WelriTec.Core.WordSubdocument.HeaderFooter, (spr᱀)drawing);
		int position = __n7e6de8310002e8a3b1672ab1();
		fmz.ᜃ().ᜐ().ᜀ(shapeProperties, fnl, position);
		ᜀ(WelriTec.Core.WordChunkType.Shape);
	}

	private Stack<sprᢟ> fieldStack = new Stack<sprᢟ>();

	public sprᯨ(sprᶪ streams)
	{
		fmy = streams;
	}

	protected sprᯨ()
	{
	}

	/// <summary>
	/// `fng` and `fnh` start two separate id counters: `fng` for text boxes and text watermarks,
	/// `fnh` for pictures. A default colour table is created only when none was supplied.
	/// `colorIndex` starts at the value `fna.ᜂ()` returns.
	/// </summary>
	protected virtual void ᜂ()
	{
		fng = 3026;
		fnh = 17000;
		if (fna == null)
		{
			fna = new sprᰦ(true);
		}
		fnc = new sprἛ(fna);
		fne = new sprἛ(fna);
		fnd = new sprᴢ();
		colorIndex = fna.ᜂ();
	}

	/// <summary>
	/// Null or empty text writes nothing and reports no characters.
	/// </summary>
	protected void ᜆ(string text)
	{
		if (text != null && text != string.Empty)
		{
			byte[] bytes = fmz.ᜀ().ឋ().GetBytes(text);
			fmy.ᜃ().Write(bytes, 0, bytes.Length);
			ᜃ(false);
			ᜀ(text.Length);
		}
	}

	/// <summary>
	/// The properties are recorded at the stream position after the write, which is the end of the
	/// run just written.
	/// </summary>
	protected void ᜃ(bool useBreakFormat)
	{
		sprᫎ properties = null;
		if (useBreakFormat)
		{
			properties = fne.ᝑ();
		}
		else
		{
			properties = fnc.ᝑ();
		}
		fmz.ᜄ().ᜀ((uint)fmy.ᜃ().Position, properties);
	}

	/// <summary>
	/// When the paragraph properties hold an entry under 17920, the current index is also passed
	/// through `ᜁ`. It is always passed through `ᜀ`.
	/// </summary>
	protected void ᜬ()
	{
		MemoryStream textStream = fmy.ᜃ();
		sprẛ paragraphProperties = fnd.czo();
		bz properties = new bz(fnd.dbb());
		if (paragraphProperties.ᜁ().ᜇ(17920) != null)
		{
			properties.ᜁ((ushort)ᜨ());
		}
		properties.ᜀ((ushort)ᜨ());
		fmz.ᜄ().ᜀ((uint)textStream.Position, properties, fmy.dhu());
	}

	protected void ᜁ(char character)
	{
		MemoryStream memoryStream = fmy.ᜃ();
		byte[] bytes = fmz.ᜀ().ឋ().GetBytes(character.ToString());
		memoryStream.Write(bytes, 0, bytes.Length);
	}

	/// <summary>
	/// Paragraph and cell ends, carriage return and bell, take the break formatting; other
	/// characters take the text formatting. Paragraph properties are recorded only after carriage
	/// return, form feed or bell.
	/// </summary>
	protected void ᜂ(char character)
	{
		ᜁ(character);
		ᜃ(character == '\r' || character == '\a');
		if (character == '\r' || character == '\f' || character == '\a')
		{
			ᜬ();
		}
		ᜀ(1);
	}

	/// <summary>
	/// Writes the character and counts it, but records no formatting at all.
	/// </summary>
	public void ᜀ(char character)
	{
		ᜁ(character);
		ᜀ(1);
	}

	protected void ᜟ()
	{
		ᜁ('\a');
		ᜃ(false);
		ᜬ();
		ᜀ(1);
	}

	/// <summary>
	/// Converts the byte position into a character position. With the stream at 120, `fnj` at 20
	/// and 2 bytes per character, the result is 50.
	/// </summary>
	internal virtual int __n7e6de8310002e8a3b1672ab1()
	{
		int offset = (int)(fmy.ᜃ().Position - fnj);
		return offset / fmz.ᜀ().byo();
	}

	/// <summary>
	/// Pictures (`sprᠾ`) take their id from `fnh`, and every other shape from `fng`. The counter is
	/// not advanced here.
	/// </summary>
	private void AssignShapeId(sprᢨ shape)
	{
		if (shape is sprᠾ)
		{
			shape.ᜄ(fnh);
		}
		else
		{
			shape.ᜄ(fng);
		}
	}

	/// <summary>
	/// Begin descriptors use byte 19. `FieldShape` is stored with type value 2 instead of its own
	/// value.
	/// </summary>
	protected sprᢟ ᜀ(WelriTec.FieldType fieldType)
	{
		sprᢟ fieldBegin = new sprᢟ();
		fieldBegin.ᜀ((byte)19);
		if (fieldType == WelriTec.FieldType.FieldShape)
		{
			fieldBegin.ᜀ((WelriTec.FieldType)2);
		}
		else
		{
			fieldBegin.ᜀ(fieldType);
		}
		ᜀ(WelriTec.Core.WordChunkType.FieldBeginMark);
		return fieldBegin;
	}

	/// <summary>
	/// Separator descriptors use byte 20, and are flagged nested when the stack holds more than one
	/// entry at that moment.
	/// </summary>
	protected sprᢟ ᜧ()
	{
		sprᢟ fieldSeparator = new sprᢟ();
		fieldSeparator.ᜀ((byte)20);
		fieldSeparator.ᜄ(fieldStack.Count > 1);
		ᜀ(WelriTec.Core.WordChunkType.FieldSeparator);
		return fieldSeparator;
	}

	protected void ᜫ()
	{
		ᜀ(WelriTec.Core.WordChunkType.FieldEndMark);
	}

	/// <summary>
	/// Writes a fixed-layout record to the data stream, with a header followed by the field value
	/// in UTF-16. For a value "abc" the payload size `ihc` - `ihd` is 29 + 4 * 2 = 37 bytes. A 0x01
	/// character pointing at the record's offset is then written, and the character format flag `ᜉ`
	/// is set back on.
	/// </summary>
	protected void ᜀ(WelriTec.Fields.Field field)
	{
		ᜤ().ᜉ(false);
		int position = (int)fmy.dhu().Position;
		BinaryWriter binaryWriter = new BinaryWriter(fmy.dhu());
		sprᵆ header = new sprᵆ();
		header.ihc = 29 + (field.Value.Length + 1) * 2 + header.ihd;
		header.ᜁ(fmy.dhu());
		byte[] data = new byte[header.ihc - header.ihd];
		data[0] = Convert.ToByte(8);
		string[] hexValues = "3008000000080000000200000800000001000D080000".Split(' ');
		byte[] prefix = new byte[hexValues.Length];
		for (int i = 0; i < hexValues.Length; i++)
		{
			prefix[i] = Convert.ToByte(int.Parse(hexValues[i], System.Globalization.NumberStyles.HexNumber).ToString());
		}
		prefix.CopyTo(data, 1);
		data[17] = Convert.ToByte(2u);
		data[21] = Convert.ToByte(8);
		data[25] = Convert.ToByte(field.Value.Length + 1);
		byte[] bytes = System.Text.Encoding.Unicode.GetBytes((field.Value + "3010000001080000000C060000").ToCharArray());
		bytes.CopyTo(data, 29);
		binaryWriter.Write(data);
		ᜤ().ᜏ(true);
		ᜤ().ᜄ(position);
		ᜤ().ᜆ(true);
		ᜤ().ᜀ(true);
		ᜀ(WelriTec.Core.WordChunkType.Image);
		ᜤ().ᜉ(true);
	}

	protected void ᜀ(sprᢟ field, int position)
	{
		fmz.ᜃ().ᜂ().ᜀ(fnl, field, position);
	}

	/// <summary>
	/// The format takes the current `fng` as its shape id and a new identifier from `ᜡ`. Its
	/// drawing is added for the current subdocument, and then `fng` is advanced.
	/// </summary>
	public void ᜁ(WelriTec.Formatting.TextBoxFormat format)
	{
		format.TextBoxShapeID = fng;
		format.TextBoxIdentificator = (float)ᜡ();
		ay drawing = new ay(format.Document);
		drawing.ᜁ(format);
		__nf49f21b85715087a7275ff65().ᜀ(fnl, (spr᱀)drawing);
		fng++;
	}

	/// <summary>
	/// Re-registers an existing drawing under the current `fng` and lets it renumber its items
	/// through the shared counters. The format then takes the resulting identifier.
	/// </summary>
	internal void ᜀ(ay drawing, WelriTec.Formatting.TextBoxFormat format)
	{
		fni = 0;
		if (drawing.ᜌ() != null)
		{
			RegisterShape(drawing.ᜅ().ᜀ(), fng, drawing);
			drawing.ᜌ().ᜆ().ᜁ();
			format.TextBoxShapeID = fng;
			drawing.ᜀ((WelriTec.Collections.TextBoxItemCollection)null, ref fng, ref fnh, ref textBoxIdentifier, ref fni);
			format.TextBoxIdentificator = (float)textBoxIdentifier;
			drawing.ᜀ(format);
		}
	}

	/// <summary>
	/// A new drawing is made, and `fnh` advanced, when there is no usable drawing. That includes a
	/// metafile picture whose existing image is a `sprᧉ`, or a document with `aij` set. Otherwise
	/// the existing image is registered again under its stored key, and the drawing is reused with
	/// a new id.
	/// </summary>
	internal void ᜀ(WelriTec.Fields.DocPicture picture, ay drawing, sprᠾ shape)
	{
		if (drawing == null || drawing.ᜊ() == null || (picture.IsMetaFile && drawing.ᜊ().ᜄ() is sprᧉ) || drawing.ᜊ().ᜄ().ᜆ() || picture.Document.aij)
		{
			drawing = new ay(picture.Document);
			drawing.ᜀ(picture, shape);
			fnh++;
			__nf49f21b85715087a7275ff65().ᜀ(fnl, (spr᱀)drawing);
			return;
		}
		if (drawing.ᜌ() != null && drawing.ᜌ().ᜄ() != null)
		{
			__nf49f21b85715087a7275ff65().ᜀ((int)drawing.ᜌ().ᜄ().ᜁ(), drawing.ᜊ());
			ᜀ(drawing, shape);
		}
	}

	internal void ᜀ(ay drawing, sprᠾ shape)
	{
		RegisterShape(drawing.ᜅ().ᜀ(), fnh, drawing);
		drawing.ᜅ().ᜁ(true);
		drawing.ᜅ().ᜀ(fnh);
		fnh++;
		drawing.ᜀ(shape);
	}

	/// <summary>
	/// `Dictionary.Add` throws on a duplicate id; the empty catch keeps the entry already stored.
	/// </summary>
	private void RegisterShape(int previousId, int shapeId, ay drawing)
	{
		try
		{
			__nf49f21b85715087a7275ff65().ᜈ().Add(shapeId, (sprᤦ)drawing);
		}
		catch
		{
		}
	}

	private sprឭ CreateWatermarkShape()
	{
		sprឭ shapeProperties = new sprឭ();
		shapeProperties.ᜃ(2000);
		shapeProperties.ᜆ(2000);
		shapeProperties.ᜀ(WelriTec.Documents.HorizontalOrigin.Column);
		shapeProperties.ᜀ(WelriTec.Documents.VerticalOrigin.Paragraph);
		shapeProperties.ᜀ(WelriTec.Documents.TextWrappingStyle.InFrontOfText);
		shapeProperties.ᜀ(WelriTec.Documents.TextWrappingType.Both);
		return shapeProperties;
	}

	/// <summary>
	/// A size given in pixels is used as is. -1 means the size is computed from `ShapeSize` with
	/// fixed factors. The id comes from `fng`, which is then advanced.
	/// </summary>
	private ay CreateTextWatermark(WelriTec.WatermarkBase watermark, sprឭ shapeProperties, sprᾰ converter)
	{
		WelriTec.TextWatermark textWatermark = watermark as WelriTec.TextWatermark;
		ay drawing = new ay(watermark.Document);
		drawing.ᜀ(GetHeaderIndex(), textWatermark);
		if (textWatermark.ShapeHeightInPixels == -1)
		{
			SizeF shapeSize = textWatermark.ShapeSize;
			shapeProperties.ᜃ((int)(shapeSize.Height * 13.43f));
			shapeSize = textWatermark.ShapeSize;
			shapeProperties.ᜆ((int)(shapeSize.Width * 13.88f));
		}
		else
		{
			shapeProperties.ᜃ(textWatermark.ShapeHeightInPixels);
			shapeProperties.ᜆ(textWatermark.ShapeWidthInPixels);
		}
		shapeProperties.ᜄ(fng);
		drawing.ᜅ().ᜀ(fng);
		fng++;
		drawing.ᜀ(true);
		return drawing;
	}

	/// <summary>
	/// Each converted dimension is multiplied by 15 and then scaled by `Scaling` as a percentage. A
	/// converted width of 100 at `Scaling` 50 gives 100 * 15 / 100 * 50 = 750. The id comes from
	/// `fnh`, which is then advanced.
	/// </summary>
	private ay CreatePictureWatermark(WelriTec.WatermarkBase watermark, sprឭ shapeProperties, sprᾰ converter, float maxSize)
	{
		ay drawing = new ay(watermark.Document);
		WelriTec.PictureWatermark pictureWatermark = watermark as WelriTec.PictureWatermark;
		SizeF size = GetPictureSize(pictureWatermark, maxSize, converter);
		ApplyPictureWatermark(pictureWatermark, drawing);
		_ = pictureWatermark.Picture;
		float factor = 15f;
		float height = converter.ᜀ(size.Height, Spire.Layouting.PrintUnits.Point) * factor;
		float width = converter.ᜀ(size.Width, Spire.Layouting.PrintUnits.Point) * factor;
		shapeProperties.ᜆ((int)(width / 100f * pictureWatermark.Scaling));
		shapeProperties.ᜃ((int)(height / 100f * pictureWatermark.Scaling));
		shapeProperties.ᜄ(fnh);
		drawing.ᜅ().ᜀ(fnh);
		fnh++;
		drawing.ᜀ(true);
		return drawing;
	}

	private SizeF GetPictureSize(WelriTec.PictureWatermark watermark, float maxSize, sprᾰ converter)
	{
		float height = watermark.WordPicture.Height;
		float width = watermark.WordPicture.Width;
		SizeF result = new SizeF(width, height);
		if (width > maxSize)
		{
			_ = watermark.Picture;
		}
		return result;
	}

	/// <summary>
	/// A stored image reference is kept only if it is still found; otherwise it is reset to -1
	/// before it is copied to the drawing.
	/// </summary>
	private void ApplyPictureWatermark(WelriTec.PictureWatermark watermark, ay drawing)
	{
		if (watermark.OriginalPib != -1)
		{
			bool exists = __nf49f21b85715087a7275ff65().ᜂ(watermark.OriginalPib);
			watermark.OriginalPib = (exists ? watermark.OriginalPib : (-1));
		}
		drawing.ᜀ(GetHeaderIndex(), watermark);
		drawing.ᜀ(watermark.OriginalPib);
	}

	/// <summary>
	/// `OddHeader` maps to 2, `FirstPageHeader` to 1, and every other header type to 3.
	/// </summary>
	private int GetHeaderIndex()
	{
		int result = 0;
		WelriTec.Core.HeaderType headerType = (this as fv).ᜅ();
		if (headerType == WelriTec.Core.HeaderType.OddHeader)
		{
			result = 2;
		}
		else if (headerType == WelriTec.Core.HeaderType.FirstPageHeader)
		{
			result = 1;
		}
		else
		{
			result = 3;
		}
		return result;
	}
}
