/*
 * Helpers for the exporter: they decide which paragraphs fall into the "last paragraph of a
 * container" cases, escape text characters for the output, and assemble formatted runs. Text is
 * built in RtfBuilder objects, which wrap a StringBuilder, and these are grouped in a
 * ContentBuffer. WriteTo streams both of them to a StreamWriter in fixed-size character chunks.
 * EscapeString and WriteFormatStart share the hasSections field: escaping a character in the
 * 848–1103 range sets it, and building a run start clears it. A ContentBuffer disposes the
 * builders it holds, including any it gained through AddRange.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class RtfExporter2 : RtfWriterBase, IDisposable
{
    #region methods

    /// <summary>
    /// Returns false only for a paragraph that ends its container: the last paragraph in a table
    /// cell, the last child of a footnote body, the last paragraph of a comment, or the final item
    /// of a section that has another section after it. Every other paragraph gives true.
    /// </summary>
    private bool ShouldSkipParagraph(Paragraph paragraph)
    {
        if (paragraph.IsInCell && paragraph.NextSibling == null)
        {
            return false;
        }
        // Footnotes are checked by index within the owner's child list rather than by NextSibling.
        // For example, with 3 children, only the paragraph at index 2 matches.
        if (paragraph.OwnerTextBody.OwnerBase is Footnote
            && paragraph.GetIndexInOwner() == paragraph.OwnerTextBody.ChildObjects.Count - 1)
        {
            return false;
        }
        if (paragraph.OwnerTextBody.OwnerBase is Comment && paragraph.NextSibling == null)
        {
            return false;
        }
        // GetNextItem must also be null, so a section's last paragraph that is still followed by
        // some item keeps the default result of true.
        if (paragraph.OwnerTextBody.OwnerBase is Section
            && (paragraph.OwnerTextBody.OwnerBase as Section).NextSibling != null
            && paragraph.NextSibling == null
            && paragraph.GetNextItem() == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Null and empty input both give null here, whereas EscapeString gives string.Empty for them.
    /// </summary>
    private string EscapeTextOrNull(string value)
    {
        if (string.IsNullOrEmpty(value))
            return null;

        return EscapeString(value);
    }

    // Escapes the characters of a text for the output.
    private string EscapeString(String text)
    {
        int nCurrentChar = 0;

        if (!string.IsNullOrEmpty(text))
        {
            // The builder is given a starting capacity of 1.75 times the input length to allow for
            // escapes that lengthen the text. For example, 100 characters reserve 175.
            RtfBuilder sbText = new RtfBuilder((int)(text.Length * 1.75));

            for (int arrayIndex = 0; arrayIndex < text.Length; arrayIndex++)
            {
                nCurrentChar = text[arrayIndex];

                //convert backslash
                if (nCurrentChar == '\\')
                {
                    // When a backslash is followed by 't', both characters are consumed together,
                    // and the extra increment skips the 't'.
                    if (arrayIndex + 1 < text.Length && text[arrayIndex + 1] == 't')
                    {
                        sbText.AppendText(separator).AppendText("");
                        arrayIndex++;
                    }
                    else
                    {
                        sbText.AppendText(separator).AppendText(Constants.CrossRefFieldChars[2]);
                    }
                    continue;
                }

                //convert curly brackets
                if (nCurrentChar == '{' || nCurrentChar == '}')
                {
                    // Braces are written as a quote followed by their lowercase hex code. For
                    // example, '{' (123) gives "7b" and '}' (125) gives "7d".
                    sbText.AppendText(separator).AppendChar('\'').AppendText(nCurrentChar.ToString("x"));
                    continue;
                }

                if (nCurrentChar >= 32 && nCurrentChar < 128)
                {
                    sbText.AppendChar(text[arrayIndex]);
                    continue;
                }

                // This branch reaches control characters below 32 and the 128–255 range. Every
                // character here except tab is written as a quote plus hex, so 'é' (233) gives
                // "e9".
                if (nCurrentChar <= 255)
                {
                    if (nCurrentChar == '\t')
                    {
                        sbText.AppendText(separator).AppendText("");
                    }
                    else
                    {
                        sbText.AppendText(separator).AppendChar('\'').AppendText(nCurrentChar.ToString("x"));
                    }
                    continue;
                }

                #region Russian symbols codes
                //codepage 1251 start with 848. It is a range that contains
                //Russian symbols.
                if (nCurrentChar >= 848 && nCurrentChar <= 1103)
                {
                    // Shifting by 848 maps the range onto byte values. For example, 1040 becomes
                    // 192, written as "c0", and 1103 becomes 255, written as "ff".
                    nCurrentChar -= 848;
                    sbText.AppendText(separator).AppendChar('\'').AppendText(nCurrentChar.ToString("x"));
                    hasSections = true;
                    continue;
                }
                #endregion

                // Characters from 256 to 847 and above 1103 reach this switch. Only the listed
                // code points get a fixed replacement from Constants.SpecialCharactors.
                switch (nCurrentChar)
                {
                    case 8211:
                        sbText.AppendText(separator).AppendText(Constants.SpecialCharactors[0]);
                        break;
                    case 8212:
                        sbText.AppendText(separator).AppendText(Constants.SpecialCharactors[6]);
                        break;
                    case 8216:
                        sbText.AppendText(separator).AppendText(Constants.SpecialCharactors[3]);
                        break;
                    case 8217:
                        sbText.AppendText(separator).AppendText(Constants.SpecialCharactors[5]);
                        break;
                    case 8220:
                        sbText.AppendText(separator).AppendText(Constants.SpecialCharactors[1]);
                        break;
                    case 8221:
                        sbText.AppendText(separator).AppendText(Constants.SpecialCharactors[2]);
                        break;
                    case 8224:
                        sbText.AppendText(separator).AppendText(Constants.SpecialCharactors[9]);
                        break;
                    case 8225:
                        sbText.AppendText(separator).AppendText(Constants.SpecialCharactors[4]);
                        break;
                    case 8230:
                        sbText.AppendText(separator).AppendText(Constants.SpecialCharactors[7]);
                        break;
                    default:
                        // The cast to short makes code points above 32767 negative. For example,
                        // 40000 becomes 40000 − 65536 = −25536 before it is appended as a number.
                        short symbol = (short)nCurrentChar;
                        sbText.AppendText(separator).AppendText(Constants.SpecialCharactors[0]).AppendInt((int)symbol)
                            .AppendText(separator).AppendText(Constants.SpecialCharactors[0]);
                        break;
                }
            }

            return sbText.ToString();
        }

        //Return empty string if input string was empty.
        return string.Empty;
    }

    private RtfBuilder WriteFormatStart(CharacterFormat format, string text)
    {
        RtfBuilder builder = new RtfBuilder();
        builder.AppendText("");
        builder.AppendChar(' ');
        builder.AppendText(text);
        // The properties from BuildRunProperties are inserted at character offset 1 of what has
        // been built so far, placing them ahead of the space and the text.
        builder.InsertText(1, BuildRunProperties(format).ToString());
        builder.AppendText("");
        builder.AppendText(Environment.NewLine);
        hasSections = false;
        return builder;
    }

    private bool IsFormFieldMark(FieldMark value)
    {
        // A field mark counts as a form-field mark only when its immediate previous sibling is a
        // check box, a drop-down form field, or a Field of type FieldGoToButton. A missing sibling
        // gives false.
        var previous = value.PreviousSibling;

        if (previous == null)
            return false;

        if (previous is CheckBoxFormField)
            return true;

        if (previous is DropDownFormField)
            return true;

        var field = previous as Field;

        return field != null && field.Type == FieldType.FieldGoToButton;
    }

    /// <summary>
    /// Walks up the Owner chain, starting with the passed object itself, and returns the first
    /// object whose type is Section. Reaching a null owner returns null.
    /// </summary>
    private Section FindSection(DocumentObject ownerBase)
    {
        while (ownerBase != null)
        {
            if (ownerBase.DocumentObjectType == DocumentObjectType.Section)
            {
                return ownerBase as Section;
            }

            ownerBase = ownerBase.Owner;
        }

        return null;
    }

    private void ResetState()
    {
    }
    #endregion

    //Create a class that holds a list of string builders.
    //Optimized for large text blocks.
    private class ContentBuffer : IDisposable
    {
        #region Fields
        /// <summary>
        /// The list is set to null by Dispose. Items recreates it on the next access, but the other
        /// members use the field directly.
        /// </summary>
        private List<RtfBuilder> _strBuilders;
        #endregion

        #region ctor
        public ContentBuffer()
        {
            _strBuilders = new List<RtfBuilder>();
        }
        #endregion

        #region properties

        public int Count
        {
            get
            {
                return _strBuilders.Count;
            }
        }

        public List<RtfBuilder> Items
        {
            get
            {
                if (_strBuilders == null)
                {
                    _strBuilders = new List<RtfBuilder>();
                }
                return _strBuilders;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Null builders are ignored, so Count only reflects builders that were actually added.
        /// </summary>
        public void Add2(RtfBuilder value)
        {
            if (value != null)
            {
                _strBuilders.Add(value);
            }
        }

        public void AddText(string value)
        {
            RtfBuilder builder = new RtfBuilder();
            builder.AppendText(value);
            _strBuilders.Add(builder);
        }

        public void AddInt(int value)
        {
            RtfBuilder builder = new RtfBuilder();
            builder.AppendInt(value);
            _strBuilders.Add(builder);
        }

        public void AddFloat(float value)
        {
            RtfBuilder builder = new RtfBuilder();
            builder.AppendFloat(value);
            _strBuilders.Add(builder);
        }

        /// <summary>
        /// Adds references to the other buffer's builder objects, not copies. Disposing either
        /// buffer therefore disposes those builders for both.
        /// </summary>
        public void AddRange(ContentBuffer value)
        {
            _strBuilders.AddRange(value.Items);
        }

        /// <summary>
        /// The count is read once before the loop, and builders are written in the order they were
        /// added.
        /// </summary>
        public void WriteTo(StreamWriter _mWriter)
        {
            int nCurrentSBuilder = 0;
            int nSBuilderCount = Count;

            while (nCurrentSBuilder < nSBuilderCount)
            {
                Items[nCurrentSBuilder].WriteTo(_mWriter);
                nCurrentSBuilder++;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Each builder is disposed and its slot cleared before the list itself is dropped.
        /// </summary>
        public void Dispose()
        {
            //Clear string builders array
            if (_strBuilders != null)
            {
                //Dispose all string builders
                for (int stringBuilderIndex = 0; stringBuilderIndex < _strBuilders.Count; stringBuilderIndex++)
                {
                    _strBuilders[stringBuilderIndex].Dispose();
                    _strBuilders[stringBuilderIndex] = null;
                }
                _strBuilders.Clear();
                _strBuilders = null;
            }
        }

        #endregion

    }

    //Create a class that simulates the StringBuilder class.
    //Optimized for large text blocks.
    private class RtfBuilder : IDisposable
    {
        #region Fields
        /// <summary>
        /// Chunk size used by AppendBuilder and WriteTo when copying characters out of the
        /// underlying StringBuilder.
        /// </summary>
        internal const int BufferCapacity = 4096;
        private StringBuilder strBuilder;
        #endregion

        #region ctor
        public RtfBuilder()
        {
            strBuilder = new StringBuilder();
        }

        public RtfBuilder(int capacity)
        {
            strBuilder = new StringBuilder(capacity);
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// After disposal the inner StringBuilder is null, so any further append or write on this
        /// instance fails with a NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            if (strBuilder != null)
            {
                strBuilder.Length = 0;
                strBuilder = null;
            }
        }

        #endregion

        #region methods

        #region Append

        /// <summary>
        /// Copies the other builder in chunks of BufferCapacity characters. For example, a length
        /// of 10000 gives a remainder of 1808 and 2 full chunks, so three copies are made: 4096,
        /// 4096 and 1808. A length of 8192 gives exactly two full chunks, and a length of 0 copies
        /// nothing.
        /// </summary>
        public RtfBuilder AppendBuilder(RtfBuilder value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("");
            }

            int length = value.Length;
            int lines = length % BufferCapacity;
            int mainLines = length / BufferCapacity;

            if (lines > 0)
            {
                mainLines++;
            }

            char[] charsToAppend = new char[BufferCapacity];
            int appendingBufferLength = 0;

            for (int stringBuilderIndex = 0; stringBuilderIndex < mainLines; stringBuilderIndex++)
            {
                bool isLastPart = lines > 0 && stringBuilderIndex + 1 >= mainLines;
                appendingBufferLength = isLastPart ? lines : BufferCapacity;
                if (isLastPart)
                {
                    // The last partial chunk gets an array of exactly that size, because
                    // AppendChars appends the whole array. The reused 4096-character array would
                    // otherwise add stale characters from the previous chunk.
                    charsToAppend = new char[lines];
                }
                value.strBuilder.CopyTo(BufferCapacity * stringBuilderIndex, charsToAppend, 0, appendingBufferLength);
                AppendChars(charsToAppend);
            }

            charsToAppend = null;

            return this;
        }

        public RtfBuilder AppendText(string value)
        {
            strBuilder.Append(value);
            return this;
        }

        public RtfBuilder AppendChar(char value)
        {
            strBuilder.Append(value);
            return this;
        }

        public RtfBuilder AppendChars(char[] value)
        {
            strBuilder.Append(value);
            return this;
        }

        public RtfBuilder AppendInt(int value)
        {
            strBuilder.Append(value);
            return this;
        }

        public RtfBuilder AppendFloat(float value)
        {
            // The "F" format uses the current culture and two decimals by default. For example,
            // 1.5f gives "1.50" with the culture's decimal separator.
            strBuilder.Append(value.ToString("F"));
            return this;
        }

        public RtfBuilder AppendDouble(double value)
        {
            // The "E" format gives six decimals and an exponent of at least three digits. For
            // example, 1234.5 gives "1.234500E+003".
            strBuilder.Append(value.ToString("E"));
            return this;
        }
        #endregion

        #region Insert
        /// <summary>
        /// StringBuilder.Insert throws ArgumentOutOfRangeException when the index is negative or
        /// greater than Length.
        /// </summary>
        public RtfBuilder InsertText(int index, string value)
        {
            strBuilder.Insert(index, value);
            return this;
        }
        #endregion

        #region Remove
        public RtfBuilder RemoveRange(int startIndex, int length)
        {
            strBuilder.Remove(startIndex, length);
            return this;
        }
        #endregion

        #region WriteTo
        /// <summary>
        /// Uses the same chunking as AppendBuilder, writing each chunk straight to the StreamWriter
        /// so the text is never turned into one large string. The last chunk gets an exact-size
        /// array for the same reason, because Write(char[]) writes the whole array.
        /// </summary>
        public void WriteTo(StreamWriter mWriter)
        {
            if (mWriter == null)
            {
                throw new ArgumentNullException("");
            }

            int lines = Length % BufferCapacity;
            int mainLines = Length / BufferCapacity;

            if (lines > 0)
            {
                mainLines++;
            }

            char[] _cCurrent = new char[BufferCapacity];
            int iBufferLength = 0;

            for (int nLine = 0; nLine < mainLines; nLine++)
            {
                bool isLastPart = lines > 0 && nLine + 1 >= mainLines;
                iBufferLength = isLastPart ? lines : BufferCapacity;
                if (isLastPart)
                {
                    _cCurrent = new char[lines];
                }
                strBuilder.CopyTo(BufferCapacity * nLine, _cCurrent, 0, iBufferLength);
                mWriter.Write(_cCurrent);
            }

            _cCurrent = null;

        }
        #endregion

        #region properties

        public int Length
        {
            get
            {
                return strBuilder.Length;
            }
        }

        public override string ToString()
        {
            return strBuilder.ToString();
        }
        #endregion

        #endregion

    }

    /// <summary>
    /// The members carry explicit numeric values from 0 to 3, so their integer codes stay fixed
    /// regardless of the order in which they are declared.
    /// </summary>
    private enum CellSide
    {
        Left = 0,
        Top = 1,
        Right = 2,
        Numeric = 3
    }
}
