/*
 * Helpers that build marked-up text for an exporter: they escape strings, record colors once in a
 * footer table, write keyed values into the body, pick font entries from character formats and
 * decide where paragraph breaks go. Output is gathered in the class's body and footer buffers and
 * in the nested TextBuffer, a chainable wrapper over StringBuilder. The methods share the
 * controlPrefix marker, the color index map and the IsInTable flag, which EscapeRtfText sets,
 * BuildCharacterRun clears and WriteKeyedValue reads to choose its separator.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using Enumerator = System.Collections.IEnumerator;
using Object = System.Object;

internal partial class DocumentDescriber : ExporterBase, IDisposable
{
    #region Methods

    /// <summary>
    /// Writes a dot, the name, a separator chosen by IsInTable, then the content in braces and a
    /// newline, so name "x" and content "1" give ".x", the separator, "{1}" and a line break.
    /// </summary>
    private void WriteKeyedValue(string name, string content)
    {
        // The extra leading marker is written only when BodyBuffer is still null on entry.
        if (BodyBuffer == null)
        {
            GetBodyBuffer().AppendText("<span class=" + controlPrefix + ".");
        }

        GetBodyBuffer().AppendText(".");
        GetBodyBuffer().AppendText(name);

        if (IsInTable)
        {
            GetBodyBuffer().AppendText(controlPrefix + ".");
        }
        else
        {
            GetBodyBuffer().AppendText(controlPrefix + "<span class=");
        }

        GetBodyBuffer().AppendText("{");
        GetBodyBuffer().AppendText(content);
        GetBodyBuffer().AppendText("}");
        GetBodyBuffer().AppendText(Environment.NewLine);
    }

    /// <summary>
    /// Returns prefix followed by a number for the color. A color already in the map returns its
    /// stored value. A new color is stored with CounterC and gets one footer entry.
    /// </summary>
    private string ResolveColorIndex(Color color, string prefix)
    {
        if (FooterBuffer == null)
        {
            GetFooterBuffer().AppendText("." + controlPrefix + ".");
        }

        // The dictionary compares whole Color values, so the same channels with a different alpha
        // count as a different key.
        if (GetColorIndex().ContainsKey(color))
        {
            return prefix + GetColorIndex()[color].ToString();
        }

        GetColorIndex().Add(color, CounterC);

        // An opaque color with 192 in every channel is written as an empty color entry, not as
        // channel numbers.
        if (color.A == 255 && color.R == 192 && color.G == 192 && color.B == 192)
        {
            GetFooterBuffer().AppendText(controlPrefix + "{" + controlPrefix + "color:" + controlPrefix + "}" + Environment.NewLine);
            return prefix + NextTempId();
        }

        // For channels (10, 20, 30) the entry is "color:" 10, "#" 20, "#" 30 and a closing brace,
        // with controlPrefix before each label.
        GetFooterBuffer().AppendText(controlPrefix + "color:");
        GetFooterBuffer().AppendInt((int)color.R);
        GetFooterBuffer().AppendText(controlPrefix + "#");
        GetFooterBuffer().AppendInt((int)color.G);
        GetFooterBuffer().AppendText(controlPrefix + "#");
        GetFooterBuffer().AppendInt((int)color.B);
        GetFooterBuffer().AppendText("}");
        GetFooterBuffer().AppendText(Environment.NewLine);

        return prefix + NextTempId();
    }

    /// <summary>
    /// Turns every line ending into a single carriage return. Environment.NewLine is replaced
    /// first, so on Windows "a\r\nb\nc" becomes "a\rb\rc" and not "a\r\rb\rc".
    /// </summary>
    private string NormalizeLineBreaks(string str)
    {
        string newLine = Environment.NewLine;
        char tag = '\r';
        char newLine2 = '\n';
        str = str.Replace(newLine, tag.ToString());
        str = str.Replace(newLine2, tag);
        return str;
    }

    /// <summary>
    /// Returns a non-ASCII font entry from DefineEntry when the format has a font name or either
    /// flag checked below is set. Otherwise it returns an empty string, and the caller writes no
    /// font rule.
    /// </summary>
    private string BuildAsciiFontRule(CharacterFormat format)
    {
        bool needStyle = false;

        if (format.FontName != "")
        {
            needStyle = true;
        }

        if (format.HasValue(2))
        {
            needStyle = true;
        }

        // This check applies only when the format belongs to a document that has no grammar and
        // spelling data.
        if (format.Document != null && format.Document.GrammarSpellingData == null && format.HasKey(0))
        {
            needStyle = true;
        }

        if (needStyle)
        {
            return DefineEntry(false, format.FontName);
        }

        return string.Empty;
    }

    /// <summary>
    /// Unlike the ASCII variant, this never returns an empty string by itself: it calls DefineEntry
    /// with the name when a condition holds and with an empty name otherwise.
    /// </summary>
    private string BuildBidiFontRule(CharacterFormat format)
    {
        bool needStyle = false;

        if (format.FontNameBidi != "")
        {
            needStyle = true;
        }

        if (format.HasValue(61))
        {
            needStyle = true;
        }

        if (format.Document != null && format.Document.GrammarSpellingData == null && format.HasKey(61))
        {
            needStyle = true;
        }

        if (needStyle)
        {
            return DefineEntry(true, format.FontName);
        }

        return DefineEntry(true, "");
    }

    /// <summary>
    /// Decides whether a paragraph is followed by a break. The last paragraph in a cell or a
    /// comment gets none, and a paragraph in a footnote never gets one.
    /// </summary>
    private bool ShouldEmitParagraphBreak(Paragraph para)
    {
        if (para.IsInCell)
        {
            if (para.NextSibling == null)
            {
                return false;
            }
        }
        // A paragraph in a cell that is not its last one falls through to the owner checks below.
        DocumentObject ownerBase = para.OwnerTextBody.OwnerBase;
        if (ownerBase is Footnote)
        {
            return false;
        }
        else if (ownerBase is Comment)
        {
            if (para.NextSibling == null)
            {
                return false;
            }
        }

        // In a section, only a paragraph with no items and no next sibling, in a section with no
        // previous sibling, gets no break.
        if (ownerBase is Section)
        {
            if (((Section)ownerBase).PreviousSibling != null)
            {
                return true;
            }

            if (para.Items.Count != 0)
            {
                return true;
            }

            if (para.NextSibling != null)
            {
                return true;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns null for null or empty input, where EscapeRtfText would return an empty string.
    /// </summary>
    private string EncodeText(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        return EscapeRtfText(name);
    }

    /// <summary>
    /// Escapes each character by its code. Printable ASCII is copied unchanged. Braces, control
    /// characters and codes 128 to 255 become controlPrefix, an apostrophe and the code. Higher
    /// codes become numeric entities.
    /// </summary>
    private string EscapeRtfText(string sourceText)
    {
        if (string.IsNullOrEmpty(sourceText))
        {
            return string.Empty;
        }

        // The capacity is 1.75 times the input length, so a 4 character string reserves 7
        // characters. The result always begins with a space.
        TextBuffer ex = new TextBuffer((int)(sourceText.Length * 1.75));
        ex.AppendChar(' ');
        for (int i = 0; i < sourceText.Length; i++)
        {
            int c = sourceText[i];
            if (c == '\\')
            {
                // A backslash followed by 't' consumes both characters, so the loop skips the 't'
                // that follows.
                if (i + 1 < sourceText.Length && sourceText[i + 1] == 't')
                {
                    ex.AppendText(controlPrefix).AppendText("");
                    i++;
                }
                else
                {
                    ex.AppendText(controlPrefix).AppendText("");
                }
            }
            else if (c == '{' || c == '}')
            {
                ex.AppendText(controlPrefix).AppendChar('\'').AppendText(c.ToString(""));
            }
            else if (c >= 32 && c < 128)
            {
                ex.AppendChar(sourceText[i]);
            }
            else if (c <= 255)
            {
                // This branch receives codes below 32 and from 128 to 255, since 32 to 127 were
                // handled above. A tab gets the short form only when it is the whole string.
                if (c == '\t' && sourceText.Length == 1)
                {
                    ex.AppendText(controlPrefix).AppendText(" ");
                }
                else
                {
                    ex.AppendText(controlPrefix).AppendChar('\'').AppendText(c.ToString(""));
                }
            }
            else if (c >= 848 && c <= 1103)
            {
                // Codes 848 to 1103 are shifted down by 848 before writing, so 1040 is written as
                // 192. The branch also sets the shared IsInTable flag.
                c -= 848;
                ex.AppendText(controlPrefix).AppendChar('\'').AppendText(c.ToString(""));
                IsInTable = true;
            }
            else
            {
                switch (c)
                {
                    case 8211:
                        ex.AppendText(controlPrefix).AppendText("&#8211;");
                        break;
                    case 8212:
                        ex.AppendText(controlPrefix).AppendText("&#8212;");
                        break;
                    case 8216:
                        ex.AppendText(controlPrefix).AppendText("&#8216;");
                        break;
                    case 8217:
                        ex.AppendText(controlPrefix).AppendText("&#8217;");
                        break;
                    case 8220:
                        ex.AppendText(controlPrefix).AppendText("&#8220;");
                        break;
                    case 8221:
                        ex.AppendText(controlPrefix).AppendText("&#8221;");
                        break;
                    case 8224:
                        ex.AppendText(controlPrefix).AppendText("&#8224;");
                        break;
                    case 8225:
                        ex.AppendText(controlPrefix).AppendText("&#8225;");
                        break;
                    case 8230:
                        ex.AppendText(controlPrefix).AppendText("&#8230;");
                        break;
                    default:
                        // The cast to short wraps codes above 32767, so 40000 is written as
                        // -25536.
                        short num = (short)c;
                        ex.AppendText(controlPrefix).AppendText("&#").AppendInt((int)num).AppendText(controlPrefix).AppendText(";");
                        break;
                }
            }
        }
        return ex.ToString();
    }

    /// <summary>
    /// The style from BuildCharacterStyle is inserted at index 1, after the first character of
    /// text. When text comes from EscapeRtfText, that is its leading space. Text must be non-empty,
    /// because inserting at index 1 of an empty builder throws.
    /// </summary>
    private string BuildCharacterRun(CharacterFormat format, string text)
    {
        using (TextBuffer stringBuilderWrapper = new TextBuffer())
        {
            stringBuilderWrapper.AppendText("");
            stringBuilderWrapper.AppendText(text);
            stringBuilderWrapper.InsertText(1, BuildCharacterStyle(format));
            stringBuilderWrapper.AppendText("");
            stringBuilderWrapper.AppendText(Environment.NewLine);
            // Clears the IsInTable flag that EscapeRtfText may have set.
            IsInTable = false;
            return stringBuilderWrapper.ToString();
        }
    }

    /// <summary>
    /// True when the previous sibling of the mark is a check box or drop-down form field, or a
    /// Field of type FieldGoToButton. It is false when there is no previous sibling or it is any
    /// other object.
    /// </summary>
    private bool IsFormFieldMark(FieldMark fieldMark)
    {
        if (fieldMark.PreviousSibling == null)
        {
            return false;
        }

        if (fieldMark.PreviousSibling is CheckBoxFormField)
        {
            return true;
        }

        if (fieldMark.PreviousSibling is DropDownFormField)
        {
            return true;
        }

        if (!(fieldMark.PreviousSibling is Field))
        {
            return false;
        }

        if (((Field)fieldMark.PreviousSibling).Type == FieldType.FieldGoToButton)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Walks up the Owner chain from doc and returns the nearest Section, counting doc itself. It
    /// returns null if the chain ends first or if doc is null.
    /// </summary>
    private Section FindOwningSection(DocumentObject doc)
    {
        while (true)
        {
            if (doc != null)
            {
                if (doc.DocumentObjectType == DocumentObjectType.Section)
                {
                    break;
                }

                doc = doc.Owner;
                continue;
            }

            return null;
        }

        return doc as Section;
    }

    private void ResetState()
    {
        return;
    }
    #endregion

    #region TextBuffer
    private partial class TextBuffer : IDisposable
    {
        /// <summary>
        /// The chunk length AppendBuffer uses when copying another buffer's contents.
        /// </summary>
        internal const int ChunkSize = 4096;
        private StringBuilder builder;

        public TextBuffer()
        {
            this.builder = new StringBuilder();
        }

        public TextBuffer(int capcity)
        {
            this.builder = new StringBuilder(capcity);
        }

        /// <summary>
        /// Releases all resources used by an instance of the <see cref="TextBuffer"/> class.
        /// </summary>        
        public void Dispose()
        {
            // A second Dispose call does nothing. After disposal the builder is null, so any
            // further append on this instance throws.
            if (this.builder != null)
            {
                this.builder = new StringBuilder(0);
                this.builder = null;   
            }
        }

        /// <summary>
        /// Appends the contents from another <see cref="TextBuffer"/>.
        /// </summary>
        /// <param name="sb">
        /// The <see cref="TextBuffer"/> to append contents with.
        /// </param>
        /// <returns>
        /// This instance of <see cref="TextBuffer"/> containing the appended contents.
        /// </returns>
        public TextBuffer AppendBuffer(TextBuffer sb)
        {
            if (sb == null)
            {
                throw new ArgumentNullException("sb");
            }

            // The copy is split into ChunkSize pieces. For 9000 characters the remainder is 808
            // and the quotient is 2, so three pieces of 4096, 4096 and 808 are copied. For exactly
            // 8192 there are two full pieces, and for 0 nothing is copied.
            int length = sb.CharCount();

            int capacityRequired = length % ChunkSize;

            int numberOfStringBuilders = length / ChunkSize;
            if (capacityRequired != 0)
            {
                numberOfStringBuilders++;
            }

            char[] charArray = null;

            for (int i = 0; i < numberOfStringBuilders; i++)
            {
                int arraySize = (capacityRequired > 0 && i + 1 >= numberOfStringBuilders) ? capacityRequired : ChunkSize;
                charArray = new char[arraySize];

                // Reads the other buffer's StringBuilder directly, starting at ChunkSize times i.
                sb.builder.CopyTo(ChunkSize * i, charArray, 0, arraySize);
                this.AppendChars(charArray);

                charArray = null;
            }

            return this;
        }

        /// <summary>
        /// Appends a string to the underlying <see cref="System.Text.StringBuilder"/>.
        /// </summary>
        /// <param name="str">
        /// The string to append.
        /// </param>
        /// <returns>
        /// This instance of <see cref="TextBuffer"/> containing the appended contents.
        /// </returns>
        public TextBuffer AppendText(string str)
        {
            this.builder.Append(str);

            return this;
        }

        /// <summary>
        /// Appends a character to the underlying <see cref="System.Text.StringBuilder"/>.
        /// </summary>
        /// <param name="ch">
        /// The character to append.
        /// </param>
        /// <returns>
        /// This instance of <see cref="TextBuffer"/> containing the appended contents.
        /// </returns>
        public TextBuffer AppendChar(char ch)
        {
            this.builder.Append(ch);

            return this;
        }

        /// <summary>
        /// Appends a char array to the underlying <see cref="System.Text.StringBuilder"/>.
        /// </summary>
        /// <param name="charArray">
        /// The char to append.
        /// </param>
        /// <returns>
        /// This instance of <see cref="TextBuffer"/> containing the appended contents.
        /// </returns>
        public TextBuffer AppendChars(char[] charArray)
        {
            this.builder.Append(charArray);

            return this;
        }

        /// <summary>
        /// Appends a integer to the underlying <see cref="System.Text.StringBuilder"/>.
        /// </summary>
        /// <param name="num">
        /// The integer to append.
        /// </param>
        /// <returns>
        /// This instance of <see cref="TextBuffer"/> containing the appended contents.
        /// </returns>
        public TextBuffer AppendInt(int num)
        {
            this.builder.Append(num);

            return this;
        }

        public TextBuffer AppendFloat(float num)
        {
            // Keeps at most three decimals and drops trailing zeros, so 1.23456f gives "1.235" and
            // 3f gives "3". The current culture sets the decimal separator.
            this.builder.Append(num.ToString("0.###"));

            return this;
        }

        public TextBuffer AppendDouble(double num)
        {
            // Keeps at most one decimal, so 12.36 gives "12.4" and 12.0 gives "12".
            this.builder.Append(num.ToString("0.#"));

            return this;
        }

        public TextBuffer InsertText(int ind, string str)
        {
            this.builder.Insert(ind, str);

            return this;
        }

        public TextBuffer RemoveRange(int start, int end)
        {
            // The second argument goes to StringBuilder.Remove as a length, so RemoveRange(2, 3)
            // removes three characters starting at index 2.
            this.builder.Remove(start, end);

            return this;
        }
    }
    #endregion
}
