/*
 * Stores a name in two forms: the string as given, and a copy where space, tab, line feed and
 * carriage return are each replaced by a formatted code for that character. Equality and hashing
 * compare only the escaped copy. Both the string constructor and the RawValue(string) setter build
 * that copy through EscapeWhitespace. ToString puts a decoded prefix before Encode's output, and
 * Attach writes that text to a stream. Status, the modified flag and priority are independent
 * fields with paired getters and setters.
 */
using System;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.IO;

internal class PdfName : IStatusHolder
{
    /// <summary>
    /// Escaped form, used by Equals, GetHashCode and ToString.
    /// </summary>
    private string encodedValue = string.Empty;
    /// <summary>
    /// Unescaped form as last passed in, including any leading character that the setter strips
    /// from the escaped form.
    /// </summary>
    private string rawValue = string.Empty;
    internal const string Solidus = "/";
    public static string DelimiterChars;
    private static readonly char[] WhitespaceChars;
    private PrimitiveStatus status;
    private bool modified;
    private int priority;

    public string EncodedValue() => this.encodedValue;

    public void RawValue(string value)
    {
        // Returns early when the new value equals the current escaped form; this checks against
        // encodedValue, not rawValue.
        if (!(value != this.encodedValue))
            return;
        // Null or empty input is stored unescaped, since there is nothing to strip or replace.
        if (value == null || value.Length <= 0)
        {
            this.encodedValue = value;
        }
        else
        {
            string a;
            // The length check above guarantees at least one character, so Substring(0, 1) cannot
            // throw here.
            if (value.Substring(0, 1) == PdfNamedAction.DecodeString("", 15))
                a = value.Substring(1);
            else
                a = value;
            this.encodedValue = EscapeWhitespace(a);
        }
        this.rawValue = value;
    }

    internal string RawValue() => this.rawValue;

    public PrimitiveStatus IntValue() => this.status;

    public void Status(PrimitiveStatus value)
    {
        this.status = value;
    }

    public bool IsModified() => this.modified;

    bool IStatusHolder.IsFlagged() => this.IsModified();

    public void IsFlagged(bool value)
    {
        this.modified = value;
    }

    public int Priority() => this.priority;

    public void Priority(int value)
    {
        this.priority = value;
    }

    public PdfName()
    {
    }

    public PdfName(string value)
    {
        if (value == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 3));
        this.rawValue = value;
        this.encodedValue = EscapeWhitespace(value);
    }

    public PdfName(Enum value)
        : this(value.ToString())
    {
    }

    /// <summary>
    /// Each of the four characters is replaced in turn across the whole string, so the output grows
    /// by the formatted text for every occurrence.
    /// </summary>
    private static string EscapeWhitespace(string value)
    {
        string str = value;
        int num1 = 0;
        while (num1 < PdfName.WhitespaceChars.Length)
        {
            char ch = PdfName.WhitespaceChars[num1];
            int num2 = (int) ch;
            // The character's code is the format argument, for example 32 for a space or 9 for a
            // tab.
            str = str.Replace(ch.ToString(), string.Format(PdfNamedAction.DecodeString("", 14), (object) num2));
            ++num1;
        }

        return str;
    }

    public static string Encode(string value)
    {
        if (value == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 8));
        if (value == string.Empty)
            return value;
        StringBuilder stringBuilder = new StringBuilder();
        int num = 0;
        for (int length = value.Length; num < length; ++num)
        {
            char ch = value[num];
            int num1 = (int) ch;
            // Codes 40, 41 and 92 are the characters '(', ')' and '\\', which are copied
            // unchanged.
            switch (num1)
            {
                case 40:
                case 41:
                case 92:
                    stringBuilder.Append(ch);
                    break;
                default:
                    // Among codes up to 13, only line feed (10) and carriage return (13) are
                    // replaced; for example, "a\nb" becomes 'a', the decoded text, 'b'.
                    if (num1 <= 13)
                    {
                        switch (num1)
                        {
                            case 10:
                                stringBuilder.Append(PdfNamedAction.DecodeString("", 8));
                                continue;
                            case 13:
                                stringBuilder.Append(PdfNamedAction.DecodeString("", 8));
                                continue;
                        }
                    }

                    stringBuilder.Append(ch);
                    continue;
            }
        }

        return stringBuilder.ToString();
    }

    public static PdfName Create(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 7));
        }
        PdfName pdfName = new PdfName(value);
        return pdfName;
    }

    public override string ToString()
    {
        // Encode runs on the already escaped form, so whitespace is escaped before line feeds
        // would be reached.
        return PdfNamedAction.DecodeString("", 1) + PdfName.Encode(this.EncodedValue());
    }

    public override bool Equals(object obj)
    {
        PdfName pdfName = obj as PdfName;
        // AreEqual with a null right side is true only when pdfName is null, so a null or
        // non-PdfName argument returns false.
        if (AreEqual(pdfName, (object) null))
            return false;
        return pdfName.EncodedValue() == this.EncodedValue();
    }

    public override int GetHashCode()
    {
        return this.EncodedValue().GetHashCode();
    }

    public static bool AreEqual(PdfName left, object right)
    {
        bool flag;
        // Reference equality comes first, so two nulls compare equal.
        if ((object) left == right)
        {
            flag = true;
        }
        else
        {
            // If right is not a PdfName, the cast yields null and the result is false.
            PdfName pdfName = right as PdfName;
            if ((object) left == null || (object) pdfName == null)
            {
                flag = false;
            }
            else
            {
                flag = left.EncodedValue() == pdfName.EncodedValue();
            }
        }
        return flag;
    }

    public static bool AreNotEqual(PdfName left, object right)
    {
        return !PdfName.AreEqual(left, right);
    }

    public static bool AreSameName(PdfName left, PdfName right)
    {
        bool flag;
        // Same rules as AreEqual, but both sides are already typed as PdfName.
        if ((object) left == (object) right)
        {
            flag = true;
        }
        else if ((object) left == null || (object) right == null)
        {
            flag = false;
        }
        else
            flag = left.EncodedValue() == right.EncodedValue();

        return flag;
    }

    public static bool AreDifferentNames(PdfName left, PdfName right)
    {
        return !PdfName.AreSameName(left, right);
    }

    public void Attach(IPdfStream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 12));
        }
        // Writes the text from ToString, including the prefix and Encode's replacements.
        stream.WriteString(this.ToString());
    }

    static PdfName()
    {
        PdfName.DelimiterChars = PdfNamedAction.DecodeString("", 12);
        // Fixes the set of characters that EscapeWhitespace replaces, in this order.
        PdfName.WhitespaceChars = new char[4]{' ', '\t', '\n', '\r'};
    }
}
