using System;
using System.Text;

using LanvoDex.IO;

internal class PdfName : IEnabledState
{
    private string encoded = string.Empty;
    private string raw = string.Empty;
    internal const string Solidus = "/";
    public static string Delimiters = "()<>[]{}/% \r\n\t\f";
    private static readonly char[] WhitespaceChars = new char[] { ' ', '\t', '\n', '\r' };
    private PrimitiveStatus status;
    private bool flag;
    private int objectStreamNumber;

    // Summary:
    //     Gets the contents.
    //
    // Returns:
    //     Name value.
    public string Encoded
    {
        get
        {
            return this.encoded;
        }
    }

    public void SetValue(string value)
    {
        if (value != this.encoded)
        {
            string text = value;
            if (value != null && value.Length > 0)
            {
                if (value.Substring(0, 1) == "/")
                {
                    text = value.Substring(1);
                }
                this.encoded = EscapeWhitespace(text);
            }
            else
            {
                this.encoded = text;
            }
            this.raw = value;
        }
    }

    internal string Raw
    {
        get
        {
            return this.raw;
        }
    }

    public PrimitiveStatus Status
    {
        get
        {
            return status;
        }
        set
        {
            status = value;
        }
    }

    public bool Flag
    {
        get
        {
            return flag;
        }
    }

    public void Modified(bool value)
    {
        flag = value;
    }

    public int ObjectStreamNumber
    {
        get
        {
            return objectStreamNumber;
        }
    }

    public void Index(int value)
    {
        objectStreamNumber = value;
    }

    // Summary:
    //     Initializes a new instance of the PdfName class.
    public PdfName()
    {
    }

    // Summary:
    //     Initializes a new instance of the PdfName class.
    //
    // Parameters:
    //   value:
    //     Rusult name.
    public PdfName(string value)
    {
        if (value == null)
            throw new ArgumentNullException("value");
        raw = value;
        encoded = EscapeWhitespace(value);
    }

    // Summary:
    //     Initializes a new instance of the PdfName class.
    //
    // Parameters:
    //   value:
    //     Rusult name.
    public PdfName(Enum value)
        : this(value.ToString())
    {
    }

    // Summary:
    //     Converts any 'naughty' characters to bytes.
    //
    // Parameters:
    //   value:
    //     The value.
    //
    // Returns:
    //     Converted value.
    private static string EscapeWhitespace(string value)
    {
        string result = value;
        char[] chars = WhitespaceChars;

        for (int i = 0; i < chars.Length; i++)
        {
            char ch = chars[i];
            result = result.Replace(ch.ToString(), string.Format("#{0:x2}", (int)ch));

        }
        return result;
    }

    private static string EscapeChar(string value, char ch)
    {
        return value.Replace(ch.ToString(), string.Format("#{0:x2}", (int)ch));
    }

    // Summary:
    //     Escapes special chars.
    //
    // Parameters:
    //   value:
    //     The value.
    //
    // Returns:
    //     Converted value.
    public static string EncodeName(string value)
    {
        if (value == null)
            throw new ArgumentNullException("value");

        if (value == String.Empty)
            return value;

        StringBuilder builder = new StringBuilder();
        for (int i = 0, length = value.Length; i < length; i++)
        {
            char ch = value[i];
            int code = ch;
            if (code == 10)
            {
                builder.Append("\\\\");
                continue;
            }
            else if (code == 13)
            {
                builder.Append("\\\r");
                continue;
            }
            builder.Append(ch);
        }
        return builder.ToString();
    }

    public static PdfName FromString(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }
        return new PdfName(value);
    }

    // Summary:
    //     Returns a String that represents the current Object.
    //
    // Returns:
    //     A System.String that represents the current Object.
    public override string ToString()
    {
        return "/" + EncodeName(this.Encoded);
    }

    // Summary:
    //     Indicates whether this instance and a specified object are equal.
    //
    // Parameters:
    //   obj:
    //     Another object to compare to.
    //
    // Returns:
    //     true if obj and this instance are the same type and represent the same value;
    //     otherwise, false.
    public override bool Equals(object obj)
    {
        PdfName other = obj as PdfName;

        if (Equal(other, (object)null))
        {
            return false;
        }
        return other.Encoded == this.Encoded;
    }

    // Summary:
    //     Returns the hash code for this instance.
    //
    // Returns:
    //     A 32-bit signed integer hash code.
    public override int GetHashCode()
    {
        return this.Encoded.GetHashCode();
    }

    // Summary:
    //     Compares two PdfName objects. The result specifies whether the values of the
    //     Encoded  properties of the two PdfName objects are equal.
    //
    // Parameters:
    //   A:
    //     A PdfName to be compared.
    //
    //   B:
    //     A PdfName to be compared.
    //
    // Returns:
    //     true if the value of a is the same as the contents of b ; otherwise, false.
    public static bool Equal(PdfName a, object b)
    {
        bool result;
        if (object.ReferenceEquals(a, b))
        {
            result = true;
        }
        else
        {
            if ((object)a == null || b == null)
            {
                result = false;
            }
            else
            {
                PdfName other = b as PdfName;
                if (Equal(other, (PdfName)null))
                {
                    result = false;
                }
                else
                {
                    result = a.Encoded == other.Encoded;
                }
            }
        }
        return result;
    }

    // Summary:
    //     Compares two PdfName objects. The result specifies whether the values of the
    //     Encoded  properties of the two PdfName objects are not equal.
    //
    // Parameters:
    //   A:
    //     A PdfName to be compared.
    //
    //   B:
    //     A PdfName to be compared.
    //
    // Returns:
    //     true if the value of a is not the same as the contents of b ; otherwise, false.
    public static bool NotEqual(PdfName a, object b)
    {
        return !Equal(a, b);
    }

    // Summary:
    //     Compares two PdfName objects. The result specifies whether the values of the
    //     Encoded  properties of the two PdfName objects are equal.
    //
    // Parameters:
    //   A:
    //     A PdfName to be compared.
    //
    //   B:
    //     A PdfName to be compared.
    //
    // Returns:
    //     true if the value of a is the same as the contents of b ; otherwise, false.
    public static bool Equal(PdfName a, PdfName b)
    {
        bool result;
        if (ReferenceEquals(a, b))
        {
            result = true;
        }
        else
        {

            if ((object)a == null || (object)b == null)
            {
                result = false;
            }
            else
            {
                result = a.Encoded == b.Encoded;

            }
        }

        return result;
    }

    // Summary:
    //     Compares two PdfName objects. The result specifies whether the values of the
    //     Encoded  properties of the two PdfName objects are not equal.
    //
    // Parameters:
    //   A:
    //     A PdfName to be compared.
    //
    //   B:
    //     A PdfName to be compared.
    //
    // Returns:
    //     true if the value of a is not the same as the contents of b ; otherwise, false.
    public static bool NotEqual(PdfName a, PdfName b)
    {
        return !Equal(a, b);
    }

    // Summary:
    //     Saves PdfName object to export.
    //
    // Parameters:
    //   writer:
    //     Objects writer.
    public void WriteTo(IStreamSource writer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        writer.Write(this.ToString());
    }
}
