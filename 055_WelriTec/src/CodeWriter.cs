using System;
using System.IO;
using System.Text;

/// <summary>
/// Writes elements, attributes and text into a wrapped output. Characters which are not
/// valid in XML are left out of text and attribute values.
/// </summary>
internal class CodeWriter
{
    /// <summary>
    /// Wrapped output.
    /// </summary>
    private XmlTextOutput output;


    /// <summary>
    /// Buffer for the <see cref="Escape(string)"/> method.
    /// </summary>
    private readonly StringBuilder buffer;


    /// <summary>
    /// Initializes new <see cref="CodeWriter"/> instance.
    /// </summary>
    /// <param name="stream">Output stream.</param>
    /// <param name="encoding">Required encoding of the output data.</param>
    /// <param name="indent">Not used.</param>
    public CodeWriter(Stream stream, Encoding encoding, bool indent)
    {
        if (encoding.CodePage == 65000)
        {
            byte[] preamble = encoding.GetPreamble();
            if (preamble.Length == 0)
            {
                preamble = Preambles.Utf7;
                stream.Write(preamble, 0, preamble.Length);
            }
        }
        output = XmlTextOutputFactory.Create(stream, encoding);
        buffer = new StringBuilder(2048);
    }


    /// <summary>
    /// Initializes new <see cref="CodeWriter"/> instance.
    /// </summary>
    /// <param name="writer">Output to wrap.</param>
    /// <param name="indent">Not used.</param>
    public CodeWriter(XmlTextOutput writer, bool indent)
    {
        output = writer;
        buffer = new StringBuilder(2048);
    }


    /// <summary>
    /// Initializes new <see cref="CodeWriter"/> instance.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The output data stream is encoded in UTF-8 encoding.
    /// </para>
    /// </remarks>
    /// <param name="stream">Output stream.</param>
    /// <param name="indent">Not used.</param>
    public CodeWriter(Stream stream, bool indent) : this(stream, Encoding.UTF8, indent)
    {
    }


    /// <summary>
    /// Wrapped output.
    /// </summary>
    /// <value>Output this instance is writing into.</value>
    public XmlTextOutput Output
    {
        get
        {
            return output;
        }
        set
        {
            output = value;
        }
    }


    /// <summary>
    /// Switches on the line break flag of the output and writes the specified text.
    /// </summary>
    /// <param name="text">Text to be written.</param>
    public void WriteLine(string text)
    {
        output.SetLineBreak(true);
        Write(text);
    }


    /// <summary>
    /// Ends the last opened element, flushes and closes the output.
    /// </summary>
    public void Finish()
    {
        output.EndLine();
        output.Flush();
        output.Close();
    }


    /// <summary>
    /// Writes specified text into output stream.
    /// </summary>
    /// <param name="text">Text to be written.</param>
    public void Write(string text)
    {
        output.Write(text);
    }


    /// <summary>
    /// Writes end mark of an element.
    /// </summary>
    public void EndLine()
    {
        output.EndLine();
    }


    /// <summary>
    /// Writes end mark of an element.
    /// </summary>
    /// <param name="name">Name of the element. Not used.</param>
    public void EndLine(string name)
    {
        output.EndLine();
    }


    /// <summary>
    /// Starts writing an element.
    /// </summary>
    public void Indent()
    {
        output.Indent();
    }


    /// <summary>
    /// Starts writing an element.
    /// </summary>
    /// <param name="name">Name of the element. Not used.</param>
    public void Indent(string name)
    {
        output.Indent();
    }


    /// <summary>
    /// Starts writing an element with the specified text.
    /// </summary>
    /// <param name="name">Text passed to the output.</param>
    public void WriteIndented(string name)
    {
        output.Indent(name);
    }


    /// <summary>
    /// Writes element with specified name containing no content.
    /// </summary>
    /// <param name="name">Name of the element.</param>
    public void WriteEmptyElement(string name)
    {
        WriteElement(name, null);
    }


    /// <summary>
    /// Writes element containing text content.
    /// </summary>
    /// <param name="name">Name of the element.</param>
    /// <param name="value">Text content of the element.</param>
    public void WriteElement(string name, string value)
    {
        Write(name);
        WriteText(value);
        EndLine();
    }


    /// <summary>
    /// Writes element with specified name and text content, if the value is not empty.
    /// </summary>
    /// <param name="name">Name of the element.</param>
    /// <param name="value">Value of the element. If empty nothing is written.</param>
    public void WriteElementIfNotEmpty(string name, string value)
    {
        if (RunTextHelper.IsNotEmpty(value))
        {
            WriteElement(name, value);
        }
    }


    /// <summary>
    /// Writes element with specified name and date content, if the year of the value is
    /// greater than 1.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The value is converted to a string using <see cref="DateFormatter.FormatDate"/> method.
    /// </para>
    /// </remarks>
    /// <param name="name">Name of the element.</param>
    /// <param name="value">Value of the element.</param>
    public void WriteDateElement(string name, DateTime value)
    {
        if (value.Year <= 1)
        {
            return;
        }
        WriteElement(name, DateFormatter.FormatDate(value));
    }


    /// <summary>
    /// Writes element with specified name and numeric content.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The value is converted to a string using <see cref="DateFormatter.FormatNumber"/>
    /// method.
    /// </para>
    /// </remarks>
    /// <param name="name">Name of the element.</param>
    /// <param name="value">Value of the element.</param>
    public void WriteIntElement(string name, int value)
    {
        WriteElement(name, DateFormatter.FormatNumber(value));
    }


    /// <summary>
    /// Writes text into output stream. Leaves out invalid XML characters.
    /// </summary>
    /// <param name="text">Text to be written.</param>
    public void WriteText(string text)
    {
        output.WriteText(Escape(text));
    }

    /// <summary>
    /// Writes the attribute unless its value equals the default value.
    /// </summary>
    public void WriteAttributeIfChanged(string name, string value, string defaultValue)
    {
        if (value == defaultValue) return;
        WriteAttribute(name, value);
    }

    /// <summary>
    /// Writes an attribute into output stream. Leaves out invalid XML characters of the
    /// value.
    /// </summary>
    /// <param name="name">Name of the attribute.</param>
    /// <param name="value">Value of the attribute.</param>
    public void WriteAttribute(string name, string value)
    {
        output.WriteAttribute(name, Escape(value));
    }


    /// <summary>
    /// Writes a copy of the stream in Base64 format.
    /// </summary>
    /// <param name="stream">Binary stream to be converted to Base64 format.</param>
    public void WriteBinary(Stream stream)
    {
        if (stream is MemoryStream)
        {
            this.WriteBase64(((MemoryStream)stream).GetBuffer(), 0, (int)stream.Length);
        }
        else
        {
            this.WriteBase64(RunTextHelper.ReadAllBytes(stream), 0, (int)stream.Length);
        }
    }


    public void WriteBase64(byte[] data, int offset, int count)
    {
        ByteSegmentReader reader = new ByteSegmentReader(data, offset, count);
        while (!reader.IsAtEnd())
        {
            WriteText(reader.ReadSegment());
            output.WriteSeparator(WelriTec.Collections.ColumnCollection.b("", 2));
        }
    }


    /// <summary>
    /// Leaves out invalid XML characters.
    /// </summary>
    /// <remarks>
    /// <para>
    /// If the specified text contains no invalid character, the same instance is returned.
    /// </para>
    /// </remarks>
    /// <param name="text">Text to process.</param>
    /// <returns>The specified text if it consists only of valid XML characters, otherwise a
    /// newly created <see cref="string"/> containing only its valid characters.</returns>
    public string Escape(string text)
    {
        if (!ContainsInvalidCharacter(text))
        {
            return text;
        }
        buffer.Length = 0;
        foreach (int codePoint in new CharSequence(text))
        {
            if (IsXmlCharacter(codePoint))
            {
                buffer.Append(CharFormatter.FromCodePoint(codePoint));
            }
        }
        return buffer.ToString();
    }

    /// <summary>
    /// Checks whether the string contains a character which is not allowed by XML.
    /// </summary>
    /// <param name="text">Text to check.</param>
    /// <returns>True if the text is not empty and contains an invalid character, false
    /// otherwise.</returns>
    private static bool ContainsInvalidCharacter(string text)
    {
        if (!RunTextHelper.IsNotEmpty(text))
        {
            return false;
        }
        foreach (int codePoint in new CharSequence(text))
        {
            if (!IsXmlCharacter(codePoint))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks whether the specified numeric value of character is a valid XML character.
    /// </summary>
    /// <param name="ch">Character to check.</param>
    /// <returns>True if the character is valid, false otherwise.</returns>
    private static bool IsXmlCharacter(int ch)
    {
        if (ch == 9 || ch == 10 || ch == 13)
        {
            return true;
        }
        if (ch < 32)
        {
            return false;
        }
        if (ch <= 55295)
        {
            return true;
        }
        if (ch >= 57344 && ch <= 65533)
        {
            return true;
        }
        if (ch < 65536)
        {
            return false;
        }
        return ch <= 1114111;
    }
}
