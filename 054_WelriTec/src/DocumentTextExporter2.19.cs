using System;
using System.Globalization;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentTextExporter2 : ExporterBase, IDisposable
{
	/// <summary>
	/// Gets the font reference of the format.
	/// </summary>
	/// <param name="format">The format.</param>
	/// <returns>System.String.</returns>
	private string WriteFontName(CharacterFormat format)
	{
		bool hasFont = false;
		if (format.FontName != "")
			hasFont = true;
		if (format.HasValue(2))
			hasFont = true;
		if (format.Document != null && format.Document.GrammarSpellingData == null && format.HasKey(0))
			hasFont = true;

		if (hasFont)
			return GetStyleName(false, format.FontName);

		return string.Empty;
	}

	/// <summary>
	/// Gets the bidirectional font reference of the format.
	/// </summary>
	/// <param name="format">The format.</param>
	/// <returns>System.String.</returns>
	private string WriteBidiFontName(CharacterFormat format)
	{
		bool hasFont = false;
		if (format.FontNameBidi != "")
			hasFont = true;
		if (format.HasValue(61))
			hasFont = true;
		if (format.Document != null && format.Document.GrammarSpellingData == null && format.HasKey(61))
			hasFont = true;

		if (hasFont)
			return GetStyleName(true, format.FontName);

		return GetStyleName(true, "Times New Roman");
	}

	/// <summary>
	/// Determines whether the paragraph gets its own paragraph mark.
	/// </summary>
	/// <param name="paragraph">The paragraph.</param>
	/// <returns><c>true</c> if the paragraph mark is written; otherwise, <c>false</c>.</returns>
	private bool ShouldSkipParagraph(Paragraph paragraph)
	{
		if (paragraph.IsInCell && paragraph.NextSibling == null)
			return false;

		if (paragraph.OwnerTextBody.OwnerBase is Footnote)
		{
			return false;
		}
		else if (paragraph.OwnerTextBody.OwnerBase is Comment)
		{
			if (paragraph.NextSibling == null)
				return false;
		}

		if (paragraph.OwnerTextBody.OwnerBase is Section)
		{
			bool notLastPara = paragraph.NextSibling != null ||
							   ((paragraph.OwnerTextBody.OwnerBase as Section).PreviousSibling != null);

			return notLastPara || paragraph.Items.Count != 0;
		}
		return true;
	}

	/// <summary>
	/// Escapes the text, or returns null for empty text.
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	private string EscapeText(string value)
	{
		if (!string.IsNullOrEmpty(value))
			return EncodeText(value);
		return null;
	}

	/// <summary>
	/// Formats the RTF string.
	/// </summary>
	/// <param name="text">The text.</param>
	/// <returns>System.String.</returns>
	private string EncodeText(string text)
	{
		if (string.IsNullOrEmpty(text))
			return string.Empty;

		TextBuffer _OutputString = new TextBuffer((int)(text.Length * 1.75));
		_OutputString.Append(' ');

		char letter;
		int codepage;

		for (int i = 0; i < text.Length; ++i)
		{
			letter = text[i];

			if (letter == '\\')
			{
				if ((i + 1) < text.Length && text[i + 1] == 't')
				{
					_OutputString.Append(newLine).Append("\\");
					//	next letter will be 't', so skip this character
					i++;
				}
				else
				{
					_OutputString.Append(newLine).Append("\\");
				}
			}
			else if (letter == '{' || letter == '}')
			{
				codepage = (int)letter;
				_OutputString.Append(newLine).Append('\'').Append(codepage.ToString(NumberFormatInfo.InvariantInfo));
			}
			else if (letter >= 32 && letter < 128)
			{
				_OutputString.Append(letter);
			}
			else if (letter <= 255)	//	control codes and the Latin-1 character set
			{
				codepage = (int)letter;
				if (letter == '\t' && text.Length == 1)
				{
					_OutputString.Append(newLine).Append("");
				}
				else
				{
					_OutputString.Append(newLine).Append('\'').Append(codepage.ToString(NumberFormatInfo.InvariantInfo));
				}
			}
			else if (letter >= 848 && letter <= 1103)	//	Cyrillic
			{
				codepage = (int)letter - 848;
				_OutputString.Append(newLine).Append('\'').Append(codepage.ToString(NumberFormatInfo.InvariantInfo));
				this.headerPending = true;
			}
			else	// it's a unicode character.
			{
				switch (letter)
				{
					case '\u2013':
						_OutputString.Append(newLine).Append("");
						break;
					case '\u2014':
						_OutputString.Append(newLine).Append("");
						break;
					case '\u2018':
						_OutputString.Append(newLine).Append("");
						break;
					case '\u2019':
						_OutputString.Append(newLine).Append("");
						break;
					case '\u201c':
						_OutputString.Append(newLine).Append("“");
						break;
					case '\u201d':
						_OutputString.Append(newLine).Append("”");
						break;
					case '\u2020':
						_OutputString.Append(newLine).Append("");
						break;
					case '\u2021':
						_OutputString.Append(newLine).Append("");
						break;
					case '\u2026':
						_OutputString.Append(newLine).Append("");
						break;
					default:
					{
						short signedCode = (short)letter;
						_OutputString.Append(newLine).Append("").Append((int)signedCode).Append(newLine).Append("");
						break;
					}
				}
			}
		}

		return _OutputString.ToString();
	}

	/// <summary>
	/// Formats the char string.
	/// </summary>
	/// <param name="format">The format.</param>
	/// <param name="inputString">The input string.</param>
	/// <returns>System.String.</returns>
	private string FormatRun(CharacterFormat format, string inputString)
	{
		TextBuffer txtBuilder = new TextBuffer();
		string _OutputString;
		try
		{
			txtBuilder.Append("{");
			txtBuilder.Append(inputString);
			txtBuilder.Insert(1, CharacterFormatToRtf(format));
			txtBuilder.Append("}");
			txtBuilder.Append(Environment.NewLine);
			this.headerPending = false;
			_OutputString = txtBuilder.ToString();
		}
		finally
		{
			if (txtBuilder != null)
				((IDisposable)txtBuilder).Dispose();
		}
		return _OutputString;
	}

	/// <summary>
	/// Determines whether the field mark closes a check box, a drop-down or a GoToButton field.
	/// </summary>
	/// <param name="fieldMark">The field mark.</param>
	/// <returns>System.Boolean.</returns>
	private bool IsFormFieldMark(FieldMark fieldMark)
	{
		if (fieldMark.PreviousSibling == null)
			return false;
		if (fieldMark.PreviousSibling is CheckBoxFormField)
			return true;
		if (fieldMark.PreviousSibling is DropDownFormField)
			return true;

		Field field = fieldMark.PreviousSibling as Field;
		return field != null && field.Type == FieldType.FieldGoToButton;
	}

	/// <summary>
	/// Gets the section that holds the document object.
	/// </summary>
	/// <param name="documentObject">The document object.</param>
	/// <returns>The section, or null.</returns>
	private Section GetOwnerSection(DocumentObject documentObject)
	{
		while (documentObject != null && documentObject.DocumentObjectType != DocumentObjectType.Section)
		{
			documentObject = documentObject.Owner;
		}
		return documentObject as Section;
	}

	private void ResetState()
	{
	}

	private class TextBuffer : IDisposable
	{
		internal const int BufferChunkSize = 4096;
		private StringBuilder builder;

		#region Constructors
		/// <summary>
		/// Initializes a new, empty TextBuffer
		/// </summary>
		public TextBuffer()
		{
			builder = new StringBuilder();
		}
		/// <summary>
		/// Initializes a new, empty TextBuffer with the given initial capacity.
		/// </summary>
		/// <param name="capacity">The capacity to use to initially create the buffer.</param>
		public TextBuffer(int capacity)
		{
			builder = new StringBuilder(capacity);
		}
		#endregion

		#region Dispose methods
		/// <summary>
		/// Releases the buffer. The <see cref="TextBuffer"/> is unusable afterwards.
		/// </summary>
		public void Dispose()
		{
			if (null != builder)
			{
				builder = new StringBuilder(0);
				builder = null;
			}
		}
		#endregion

		#region Append methods
		/// <summary>
		/// Appends the content of another <see cref="TextBuffer"/>.
		/// </summary>
		/// <param name="value">The buffer to append.</param>
		/// <returns>The <see cref="TextBuffer"/> object that this method was called on.</returns>
		public TextBuffer Append(TextBuffer value)
		{
			if (value == null)
				throw new ArgumentNullException("");

			int length = value.Length;
			int remainder = length % BufferChunkSize;
			int chunks = length / BufferChunkSize;
			if (remainder != 0)
				chunks++;

			for (int i = 0; i < chunks; i++)
			{
				int size = (remainder > 0 && i + 1 >= chunks) ? remainder : BufferChunkSize;
				char[] chunk = new char[size];
				value.builder.CopyTo(BufferChunkSize * i, chunk, 0, size);
				Append(chunk);
			}
			return this;
		}

		/// <summary>
		/// Appends a string to the <see cref="TextBuffer"/>.
		/// </summary>
		/// <param name="value">The string to append.</param>
		/// <returns>The <see cref="TextBuffer"/> object that this method was called on.</returns>
		public TextBuffer Append(string value)
		{
			builder.Append(value);
			return this;
		}

		/// <summary>
		/// Appends a char to the end of this TextBuffer.
		/// </summary>
		/// <param name="value">The value to append.</param>
		/// <returns>The <see cref="TextBuffer"/> object that this method was called on.</returns>
		public TextBuffer Append(char value)
		{
			builder.Append(value);
			return this;
		}

		/// <summary>
		/// Appends a char array to the end of this TextBuffer.
		/// </summary>
		/// <param name="value">The value to append.</param>
		/// <returns>The <see cref="TextBuffer"/> object that this method was called on.</returns>
		public TextBuffer Append(char[] value)
		{
			builder.Append(value);
			return this;
		}

		/// <summary>
		/// Appends an Int32 to the end of this TextBuffer.
		/// </summary>
		/// <param name="value">The value to append.</param>
		/// <returns>The <see cref="TextBuffer"/> object that this method was called on.</returns>
		public TextBuffer Append(int value)
		{
			builder.Append(value);
			return this;
		}

		/// <summary>
		/// Appends a float to the end of this TextBuffer.
		/// </summary>
		/// <param name="value">The value to append.</param>
		/// <returns>The <see cref="TextBuffer"/> object that this method was called on.</returns>
		public TextBuffer Append(float value)
		{
			builder.Append(value.ToString(""));
			return this;
		}

		/// <summary>
		/// Appends a double to the end of this TextBuffer.
		/// </summary>
		/// <param name="value">The value to append.</param>
		/// <returns>The <see cref="TextBuffer"/> object that this method was called on.</returns>
		public TextBuffer Append(double value)
		{
			builder.Append(value.ToString(""));
			return this;
		}

		/// <summary>
		/// Inserts a string at the specified index.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public TextBuffer Insert(int index, string value)
		{
			builder.Insert(index, value);
			return this;
		}

		/// <summary>
		/// Removes a certain number of characters from a certain index.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		public TextBuffer Remove(int index, int count)
		{
			builder.Remove(index, count);
			return this;
		}

		/// <summary>
		/// Writes out a copy of the built-up string.
		/// </summary>
		/// <param name="writer"></param>
		public void WriteTo(StreamWriter writer)
		{
			if (writer == null)
				throw new ArgumentNullException("");

			int remainder = Length % BufferChunkSize;
			int chunks = Length / BufferChunkSize;
			if (remainder != 0)
				chunks++;

			for (int i = 0; i < chunks; i++)
			{
				int size = (remainder > 0 && i + 1 >= chunks) ? remainder : BufferChunkSize;
				char[] chunk = new char[size];
				builder.CopyTo(BufferChunkSize * i, chunk, 0, size);
				writer.Write(chunk);
			}
		}
		#endregion

		#region Length property

		public int Length
		{
			get { return builder.Length; }
		}

		public override string ToString()
		{
			return builder.ToString();
		}

		#endregion
	}

	private enum BorderType
	{
		Right,
		Left,
		Top,
		Bottom
	}
}
