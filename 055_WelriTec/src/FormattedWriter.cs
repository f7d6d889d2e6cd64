/*
 * Writes typed values onto the underlying StreamTextWriter, either as a child element of their own
 * or as an attribute of the element already open, choosing the formatting by the value's runtime
 * type. The element-form methods such as WriteString and WriteValue open the element, write a
 * single attribute whose name reuses the element's namespace prefix, and close it again. The
 * attribute-form methods such as WriteAnyValue write onto whatever element the caller has open.
 * Many methods write nothing when the value is null, fails ArgumentChecker.HasValue, is not
 * positive, or equals a given comparison value. Name/value pair arrays open an element only when
 * at least one value would be written, and a depth counter tracks nesting through EnterNesting and
 * ExitNesting.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using WelriTec;

class FormattedWriter : StreamTextWriter
{
    /// <summary>
    /// Set once in the constructor; it makes WriteBoolAttribute emit "1"/"0" instead of
    /// "true"/"false".
    /// </summary>
    private readonly bool useNumericBooleans;
    /// <summary>
    /// Raised by EnterNesting and lowered by ExitNesting; IsNested reports true only while the
    /// Enter calls outnumber the Exit calls.
    /// </summary>
    private int nestingDepth;
    /// <summary>
    /// The first three arguments go to the base writer; the fourth only chooses the boolean style.
    /// </summary>
    public FormattedWriter(Stream A_0, Encoding A_1, bool A_2, bool A_3)
        : base(A_0, A_1, A_2)
    {
        useNumericBooleans = A_3;
    }

    internal void WriteValue(string A_0, object A_1)
    {
        // A null value writes nothing. Any type not listed here throws, including double and
        // DateTime, which WriteAnyValue does accept.
        switch (A_1)
        {
            case null:
                return;
            case string _:
                WriteString(A_0, (string)A_1);
                break;
            case int _:
                WriteInt(A_0, (int)A_1);
                break;
            case bool _:
                WriteBool(A_0, (bool)A_1);
                break;
            case Color _:
                WriteColor(A_0, (Color)A_1);
                break;
            default:
                throw new InvalidOperationException("");
        }
    }

    internal void WriteString(string A_0, string A_1)
    {
        if (ArgumentChecker.HasValue(A_1))
        {
            WriteStartElement(A_0);
            // The attribute inherits the element's prefix, so for an element named "w:sz" the
            // attribute name starts with "w:", and an unprefixed element gets an unprefixed
            // attribute.
            string value = GetNamespacePrefix(A_0) + "unhandled";
            WriteAttribute(value, A_1);
            WriteEndElement();
        }
    }

    internal void WriteQualifiedString(string A_0, string A_1)
    {
        // Only null is rejected here, so an empty string still produces an element, which
        // WriteString would skip.
        if (A_1 != null)
        {
            WriteStartElement(A_0);
            string value = GetNamespacePrefix(A_0) + "encodingstream";
            WriteAttribute(value, A_1);
            WriteEndElement();
        }
    }

    internal void WriteRequiredString(string A_0, string A_1)
    {
        // Unlike WriteString, a value that fails HasValue throws instead of being silently
        // skipped.
        if (ArgumentChecker.HasValue(A_1))
        {
            WriteString(A_0, A_1);
        }
        else
        {
            throw new InvalidOperationException("");
        }
    }

    internal void WriteColor(string A_0, Color A_1)
    {
        WriteString(A_0, ColorFormatter.Format(A_1));
    }

    internal void WriteInt(string A_0, int A_1)
    {
        WriteString(A_0, NumberFormatter.FormatInt(A_1));
    }

    /// <summary>
    /// Null and zero-length arrays are skipped; WriteBytesAttribute has no such guard.
    /// </summary>
    internal void WriteBytes(string A_0, byte[] A_1)
    {
        if (A_1 != null && A_1.Length > 0)
        {
            WriteString(A_0, ColorFormatter.Format(A_1));
        }
    }

    internal void WriteIntIfPositive(string A_0, int A_1)
    {
        // Zero and negative numbers write nothing.
        if (A_1 > 0)
        {
            WriteString(A_0, NumberFormatter.FormatInt(A_1));
        }
    }

    internal virtual void WriteBool(string A_0, bool A_1)
    {
        // A true value is written as a bare empty element, so its presence alone means true; false
        // is written explicitly as an element carrying "0".
        if (A_1)
        {
            WriteEmptyElement(A_0);
        }
        else
        {
            WriteString(A_0, "0");
        }
    }

    internal void WriteFlag(string A_0, bool A_1)
    {
        // False writes nothing at all, unlike WriteBool.
        if (A_1)
        {
            WriteEmptyElement(A_0);
        }
    }

    internal void WriteIntIfNotEqual(string A_0, int A_1, int A_2)
    {
        // The int is written only when it differs from the given default, so calling it with 0 and
        // a default of 0 writes nothing.
        if (A_1 != A_2)
        {
            WriteInt(A_0, A_1);
        }
    }

    internal void WriteAttributes(string A_0, params object[] A_1)
    {
        // The element is closed only if ValidateAttributePairs actually opened one.
        if (ValidateAttributePairs(A_0, A_1))
        {
            WriteEndElement();
        }
    }

    /// <summary>
    /// A_1 alternates name, value, name, value; because num is Length / 2, a trailing odd item is
    /// ignored. At the first value that is neither null nor empty, the method opens A_0 and writes
    /// every pair through WriteAnyValue, which skips the null or empty ones. It then returns true
    /// and leaves the element open for the caller. For example, {"a", null, "b", 5} skips pair 0,
    /// opens at pair 1, and writes only b="5".
    /// </summary>
    internal bool ValidateAttributePairs(string A_0, params object[] A_1)
    {
        int num = A_1.Length / 2;
        for (int i = 0; i < num; i++)
        {
            object obj = A_1[i * 2 + 1];
            if (obj == null || obj is string && (string)obj == "")
            {
                continue;
            }
            WriteStartElement(A_0);
            for (int j = 0; j < num; j++)
            {
                string name = (string)A_1[j * 2];
                object value = A_1[j * 2 + 1];
                WriteAnyValue(name, value);
            }
            return true;
        }
        return false;
    }

    internal void WriteIfDifferent(string A_0, object A_1, object A_2)
    {
        // A null A_1 writes nothing even when A_2 is non-null, and the comparison uses A_1's own
        // Equals.
        if (A_1 != null)
        {
            if (!A_1.Equals(A_2))
            {
                WriteTypedValue(A_0, A_1);
            }
        }
    }

    internal void WriteTypedValue(string A_0, object A_1)
    {
        // Bool and Color get fixed textual and legacy forms here, bypassing the useNumericBooleans
        // choice and the ColorFormatter used by WriteAnyValue.
        switch (A_1)
        {
            case bool _:
                WriteStringIfNotEmpty(A_0, ((bool)A_1) ? "true" : "false");
                return;
            case Color _:
                WriteStringIfNotEmpty(A_0, LegacyColorFormatter.Format((Color)A_1));
                return;
        }
        WriteAnyValue(A_0, A_1);
    }

    internal void WriteChoice(string A_0, bool A_1, bool A_2)
    {
        if (A_1 != A_2)
        {
            WriteAttribute(A_0, A_1 ? "true" : "false");
        }
    }

    /// <summary>
    /// Strings, dates and colors pass through WriteStringIfNotEmpty, so they can be dropped,
    /// whereas ints, doubles and bools are always written. Null writes nothing, and other types
    /// such as byte[] throw.
    /// </summary>
    internal void WriteAnyValue(string A_0, object A_1)
    {
        switch (A_1)
        {
            case string _:
                WriteStringIfNotEmpty(A_0, (string)A_1);
                break;
            case int _:
                WriteIntAttribute(A_0, (int)A_1);
                break;
            case double _:
                WriteDoubleAttribute(A_0, (double)A_1);
                break;
            case bool _:
                WriteBoolAttribute(A_0, (bool)A_1);
                break;
            case DateTime _:
                WriteStringIfNotEmpty(A_0, NumberFormatter.FormatDateTime((DateTime)A_1));
                break;
            case Color _:
                WriteStringIfNotEmpty(A_0, ColorFormatter.Format((Color)A_1));
                break;
            case null:
                return;
            default:
                throw new InvalidOperationException("");
        }
    }

    internal void WriteOrDefault(string A_0, object A_1, object A_2)
    {
        // The fallback is used only when A_1 is null; if both are null, nothing is written.
        if (A_1 == null)
        {
            A_1 = A_2;
        }
        if (A_1 != null)
        {
            WriteAnyValue(A_0, A_1);
        }
    }

    internal void WriteStringIfNotEmpty(string A_0, string A_1)
    {
        if (ArgumentChecker.HasValue(A_1))
        {
            WriteAttribute(A_0, A_1);
        }
    }

    internal void WriteStringIfDifferent(string A_0, string A_1, string A_2)
    {
        // Equal strings are skipped, and a differing value is still skipped if it fails HasValue.
        if (A_1 != A_2)
        {
            WriteStringIfNotEmpty(A_0, A_1);
        }
    }

    internal void WriteColorAttribute(string A_0, Color A_1)
    {
        WriteAttribute(A_0, ColorFormatter.Format(A_1));
    }

    internal void WriteIntAttribute(string A_0, int A_1)
    {
        WriteAttribute(A_0, NumberFormatter.FormatInt(A_1));
    }

    internal void WriteBytesAttribute(string A_0, byte[] A_1)
    {
        WriteAttribute(A_0, ColorFormatter.Format(A_1));
    }

    internal void WriteDoubleAttribute(string A_0, double A_1)
    {
        WriteAttribute(A_0, NumberFormatter.FormatDouble(A_1));
    }

    internal virtual void WriteBoolAttribute(string A_0, bool A_1)
    {
        if (useNumericBooleans)
        {
            WriteAttribute(A_0, A_1 ? "1" : "0");
            return;
        }
        WriteAttribute(A_0, A_1 ? "true" : "false");
    }

    internal virtual void WriteBoolAttributeIfSet(string A_0, bool A_1)
    {
        // Nothing is written when A_1 is false.
        if (A_1)
        {
            WriteAttribute(A_0, useNumericBooleans ? "1" : "0");
        }
    }

    /// <summary>
    /// Turns false into null, so the null checks in WriteAnyValue and the pair scans drop the entry
    /// instead of writing it.
    /// </summary>
    protected static object BoxIfTrue(bool A_0)
    {
        if (A_0)
        {
            return A_0;
        }
        return null;
    }

    private static string GetNamespacePrefix(string A_0)
    {
        // The returned prefix includes the colon; a missing colon, or one at index 0, yields no
        // prefix.
        int num = A_0.IndexOf(':');
        if (num > 0)
        {
            return A_0.Substring(0, num + 1);
        }
        return "";
    }

    /// <summary>
    /// This works the same way as ValidateAttributePairs, but the values are cast to BorderEdge, so
    /// a non-null value of any other type throws. The element opens at the first non-null edge,
    /// gets every pair, and is closed here; if every edge is null, nothing is written.
    /// </summary>
    internal void WriteAttributeList(string A_0, params object[] A_1)
    {
        int num = A_1.Length / 2;
        for (int i = 0; i < num; i++)
        {
            BorderEdge edge = (BorderEdge)A_1[i * 2 + 1];
            if (edge != null)
            {
                WriteStartElement(A_0);
                for (int j = 0; j < num; j++)
                {
                    WriteAttributeItem((string)A_1[j * 2], (BorderEdge)A_1[j * 2 + 1]);
                }
                WriteEndElement();
                break;
            }
        }
    }

    internal void WriteAttributeItem(string A_0, BorderEdge A_1)
    {
        if (A_1 == null)
        {
            return;
        }
        // A border type of 0 takes the WriteAttributes path. Any other type goes to
        // WriteAttributeItemCore, which is empty in this class, so a subclass has to override it
        // for those edges to produce output.
        if ((int)A_1.GetBorderType() == 0)
        {
            WriteAttributes(A_0, "", "");
        }
        else
        {
            WriteAttributeItemCore(A_0, A_1);
        }
    }

    protected virtual void WriteAttributeItemCore(string A_0, BorderEdge A_1)
    {
    }

    internal void WriteFormattedString(string A_0, string A_1)
    {
        if (ArgumentChecker.HasValue(A_1))
        {
            WriteFormattedPair(A_0, A_1, "");
        }
    }

    protected void WriteFormattedPair(string A_0, string A_1, string A_2)
    {
        // Both values go through the pair scan, so the element is written only if at least one of
        // them is non-empty.
        WriteAttributes(A_0, "", A_1, "", A_2);
    }

    internal void WriteFourStrings(string A_0, string A_1, string A_2, string A_3, string A_4)
    {
        // The outer element is opened only if at least one of the four values passes HasValue;
        // each value is then written by WriteFormattedString, which skips those that fail.
        if (ArgumentChecker.HasValue(A_1) || ArgumentChecker.HasValue(A_2) || ArgumentChecker.HasValue(A_3) || ArgumentChecker.HasValue(A_4))
        {
            WriteStartElement(A_0);
            WriteFormattedString("", A_1);
            WriteFormattedString("", A_2);
            WriteFormattedString("", A_3);
            WriteFormattedString("", A_4);
            WriteEndElement();
        }
    }

    internal void WriteCommaList(string A_0, string A_1, string A_2)
    {
        // Trailing commas are trimmed from the formatted text before WriteStringIfNotEmpty decides
        // whether to write it.
        WriteStringIfNotEmpty(A_0, string.Format("", A_1, A_2).TrimEnd(','));
    }

    internal void WriteTripleCommaList(string A_0, string A_1, string A_2, string A_3)
    {
        WriteStringIfNotEmpty(A_0, string.Format("", A_1, A_2, A_3).TrimEnd(','));
    }

    internal void WritePreferredWidth(string A_0, PreferredWidth A_1)
    {
        // A null width writes nothing; otherwise the value and its type are written as one
        // formatted pair.
        if (A_1 != null)
        {
            WriteFormattedPair(A_0, NumberFormatter.FormatInt((int)A_1.Value), WidthTypeFormatter.Format(A_1.Type));
        }
    }

    /// <summary>
    /// Returns false in this class; subclasses may override it.
    /// </summary>
    internal virtual bool IsInline()
    {
        return false;
    }

    /// <summary>
    /// Must be matched by one ExitNesting call for each call, or IsNested stays wrong afterwards.
    /// </summary>
    internal void EnterNesting()
    {
        nestingDepth++;
    }

    internal void ExitNesting()
    {
        nestingDepth--;
    }

    internal bool IsNested()
    {
        return nestingDepth > 0;
    }
}
