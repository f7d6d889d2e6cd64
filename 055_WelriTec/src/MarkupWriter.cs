/*
 * Serializes typed values as name/value text on top of XmlWriterBase. It picks a text form for
 * each .NET type and leaves out values that are null, at a default, or that fail a FlagChecker.ᜋ
 * test. WriteObjectValue, WriteAnyValue and WriteBoxedValue sort a boxed value by its runtime type
 * and pass it to a typed writer, which formats it through ValueFormatter, IntConverter or
 * ColorBoxer before calling base.ᜅ. Group writers call base.ᜉ only when at least one value in the
 * group is present, and then finish with base.ᜈ. The instance keeps two pieces of state: fzr,
 * fixed at construction, picks how booleans are spelled, and fzs counts nesting depth.
 */
using System;
using System.IO;
using System.Text;
internal class MarkupWriter : XmlWriterBase
{
    /// <summary>
    /// The first three arguments go to the base constructor, and the fourth is kept in fzr so that
    /// WriteBoolValue and WriteBoolOmittingDefault write true/false when it is set and 1/0 when it
    /// is not.
    /// </summary>
    public MarkupWriter(Stream A_0, Encoding A_1, bool A_2, bool A_3) : base(A_0, A_1, A_2)
    {
        fzr = A_3;
    }

    /// <summary>
    /// A null value writes nothing. Color, int, bool and string are accepted, and any other type,
    /// such as double or DateTime, throws InvalidOperationException, even though WriteAnyValue
    /// accepts those two.
    /// </summary>
    internal void WriteObjectValue(string A_0, object A_1)
    {
        if (A_1 == null)
        {
            return;
        }
        if (A_1 is System.Drawing.Color)
        {
            WriteColor(A_0, (System.Drawing.Color)A_1);
            return;
        }
        if (A_1 is int)
        {
            int num = (int)A_1;
            WriteInt(A_0, num);
            return;
        }
        if (A_1 is bool)
        {
            bool a = (bool)A_1;
            WriteBool(A_0, a);
            return;
        }
        if (A_1 is string)
        {
            string text = (string)A_1;
            WriteString(A_0, text);
            return;
        }
        throw new InvalidOperationException("");
    }

    internal void WriteString(string A_0, string A_1)
    {
        if (FlagChecker.ᜋ(A_1))
        {
            base.ᜉ(A_0);
            // The attribute name takes the prefix of the element name, so an element named "w:shd"
            // gives "w:" plus the literal suffix, while an unprefixed name gives the bare suffix.
            base.ᜅ(GetPrefix(A_0) + "empty", A_1);
            base.ᜈ();
        }
    }

    internal void WriteIfNotNull(string A_0, string A_1)
    {
        if (A_1 != null)
        {
            base.ᜉ(A_0);
            base.ᜅ(GetPrefix(A_0) + "empty", A_1);
            base.ᜈ();
        }
    }

    /// <summary>
    /// This throws when FlagChecker.ᜋ rejects the value, where WriteString would silently skip it.
    /// </summary>
    internal void WriteIfNotEmpty(string A_0, string A_1)
    {
        if (!FlagChecker.ᜋ(A_1))
        {
            throw new InvalidOperationException("");
        }
        WriteString(A_0, A_1);
    }

    internal void WriteColor(string A_0, System.Drawing.Color A_1)
    {
        WriteString(A_0, ValueFormatter.ᜀ(A_1));
    }

    internal void WriteInt(string A_0, int A_1)
    {
        WriteString(A_0, IntConverter.ᜍ(A_1));
    }

    /// <summary>
    /// A null array and a zero-length array both write nothing. WriteBytesAttribute has no such
    /// guard.
    /// </summary>
    internal void WriteBytes(string A_0, byte[] A_1)
    {
        if (A_1 != null)
        {
            if (A_1.Length > 0)
            {
                WriteString(A_0, ValueFormatter.ᜀ(A_1));
            }
        }
    }

    /// <summary>
    /// Zero and negative numbers are skipped, so 0 writes nothing and 3 writes "3".
    /// </summary>
    internal void WritePositiveInt(string A_0, int A_1)
    {
        if (A_1 > 0)
        {
            WriteString(A_0, IntConverter.ᜍ(A_1));
        }
    }

    internal virtual void WriteBool(string A_0, bool A_1)
    {
        if (A_1)
        {
            base.ᜋ(A_0);
        }
        else
        {
            WriteString(A_0, "");
        }
    }

    internal void WriteFlag(string A_0, bool A_1)
    {
        if (A_1)
        {
            base.ᜋ(A_0);
        }
    }

    internal void WriteIfDifferent(string A_0, int A_1, int A_2)
    {
        if (A_1 != A_2)
        {
            WriteInt(A_0, A_1);
        }
    }

    internal void WriteAttributes(string A_0, params object[] A_1)
    {
        // base.ᜈ is called only when TryWriteAttributes reached base.ᜉ, which keeps the two calls
        // paired.
        if (TryWriteAttributes(A_0, A_1))
        {
            base.ᜈ();
        }
    }

    /// <summary>
    /// A_1 holds alternating name/value pairs, and an odd trailing element is ignored because the
    /// count is Length / 2. The scan returns false before base.ᜉ is called when every value is null
    /// or an empty string. Once any value qualifies, each pair goes through WriteAnyValue, which
    /// still skips the individual nulls. For example, ("a", null, "b", 5) writes only b. A name
    /// that is not a string throws InvalidCastException at the cast.
    /// </summary>
    internal bool TryWriteAttributes(string A_0, params object[] A_1)
    {
        int num = A_1.Length / 2;
        bool flag = false;
        for (int i = 0; i < num; i++)
        {
            object obj = A_1[i * 2 + 1];
            if (obj == null || (obj is string && (string)obj == ""))
            {
                continue;
            }
            flag = true;
            break;
        }
        if (!flag)
        {
            return false;
        }
        base.ᜉ(A_0);
        for (int j = 0; j < num; j++)
        {
            string a = (string)A_1[j * 2];
            object obj2 = A_1[j * 2 + 1];
            WriteAnyValue(a, obj2);
        }
        return true;
    }

    /// <summary>
    /// A null A_1 is never written. Because Equals compares boxed values, a boxed int 5 and a boxed
    /// long 5 count as different and so are written.
    /// </summary>
    internal void WriteIfDifferent(string A_0, object A_1, object A_2)
    {
        if (A_1 != null && !A_1.Equals(A_2))
        {
            WriteBoxedValue(A_0, A_1);
        }
    }

    /// <summary>
    /// Unlike WriteAnyValue, booleans here are always "true"/"false" whatever fzr holds, and colors
    /// are formatted by ColorBoxer.ᜁ instead of ValueFormatter.ᜀ.
    /// </summary>
    internal void WriteBoxedValue(string A_0, object A_1)
    {
        if (A_1 is bool)
        {
            WriteNonEmpty(A_0, (bool)A_1 ? "true" : "false");
        }
        else if (A_1 is System.Drawing.Color)
        {
            WriteNonEmpty(A_0, ColorBoxer.ᜁ((System.Drawing.Color)A_1));
        }
        else
        {
            WriteAnyValue(A_0, A_1);
        }
    }

    internal void WriteBoolIfDifferent(string A_0, bool A_1, bool A_2)
    {
        if (A_1 != A_2)
        {
            base.ᜅ(A_0, A_1 ? "true" : "false");
        }
    }

    /// <summary>
    /// A null value writes nothing, and a type outside int, double, bool, string, Color and
    /// DateTime throws InvalidOperationException. Strings and formatted colors or dates still go
    /// through the FlagChecker.ᜋ test in WriteNonEmpty, but ints, doubles and bools are written
    /// unconditionally.
    /// </summary>
    internal void WriteAnyValue(string A_0, object A_1)
    {
        if (A_1 == null)
        {
            return;
        }
        if (A_1 is int)
        {
            int num = (int)A_1;
            WriteIntAttribute(A_0, num);
        }
        else if (A_1 is double)
        {
            double num2 = (double)A_1;
            WriteDouble(A_0, num2);
        }
        else if (A_1 is bool)
        {
            bool a = (bool)A_1;
            WriteBoolValue(A_0, a);
        }
        else if (A_1 is string)
        {
            string a2 = (string)A_1;
            WriteNonEmpty(A_0, a2);
        }
        else if (A_1 is System.Drawing.Color)
        {
            System.Drawing.Color A_2 = (System.Drawing.Color)A_1;
            WriteNonEmpty(A_0, ValueFormatter.ᜀ(A_2));
        }
        else
        {
            if (!(A_1 is System.DateTime))
            {
                throw new InvalidOperationException("");
            }
            System.DateTime a3 = (System.DateTime)A_1;
            WriteNonEmpty(A_0, IntConverter.ᜃ(a3));
        }
    }

    /// <summary>
    /// A_2 is used only when A_1 is null, and when both are null nothing is written.
    /// </summary>
    internal void WriteWithFallback(string A_0, object A_1, object A_2)
    {
        if (A_1 == null)
        {
            A_1 = A_2;
        }
        if (A_1 != null)
        {
            WriteAnyValue(A_0, A_1);
        }
    }

    internal void WriteNonEmpty(string A_0, string A_1)
    {
        if (FlagChecker.ᜋ(A_1))
        {
            base.ᜅ(A_0, A_1);
        }
    }

    internal void WriteIfNotEqual(string A_0, string A_1, string A_2)
    {
        if (A_1 != A_2)
        {
            WriteNonEmpty(A_0, A_1);
        }
    }

    internal void WriteColorAttribute(string A_0, System.Drawing.Color A_1)
    {
        base.ᜅ(A_0, ValueFormatter.ᜀ(A_1));
    }

    internal void WriteIntAttribute(string A_0, int A_1)
    {
        base.ᜅ(A_0, IntConverter.ᜍ(A_1));
    }

    internal void WriteBytesAttribute(string A_0, byte[] A_1)
    {
        base.ᜅ(A_0, ValueFormatter.ᜀ(A_1));
    }

    internal void WriteDouble(string A_0, double A_1)
    {
        base.ᜅ(A_0, IntConverter.ᜁ(A_1));
    }

    internal virtual void WriteBoolValue(string A_0, bool A_1)
    {
        if (fzr)
        {
            base.ᜅ(A_0, A_1 ? "true" : "false");
        }
        else
        {
            base.ᜅ(A_0, A_1 ? "1" : "0");
        }
    }

    /// <summary>
    /// A false value writes nothing, and true is spelled the same way WriteBoolValue spells it.
    /// </summary>
    internal virtual void WriteBoolOmittingDefault(string A_0, bool A_1)
    {
        if (A_1)
        {
            base.ᜅ(A_0, fzr ? "true" : "1");
        }
    }

    /// <summary>
    /// This returns a boxed true or null. A false flag passed as a value to TryWriteAttributes or
    /// WriteAnyValue is therefore skipped rather than written.
    /// </summary>
    protected static object BoxIfTrue(bool A_0)
    {
        if (A_0)
        {
            return A_0;
        }
        return null;
    }

    /// <summary>
    /// Returns everything up to and including the first colon, so "w:color" gives "w:". A name with
    /// no colon, or with the colon at index 0 such as ":x", gives an empty prefix.
    /// </summary>
    private static string GetPrefix(string A_0)
    {
        int num = A_0.IndexOf(':');
        if (num > 0)
        {
            return A_0.Substring(0, num + 1);
        }
        return "";
    }

    /// <summary>
    /// This uses the same pair layout and all-null check as TryWriteAttributes, but each value is
    /// cast to Border2. A value of any other type throws InvalidCastException, while null passes
    /// the cast and is skipped.
    /// </summary>
    internal void WriteStyles(string A_0, params object[] A_1)
    {
        int num = A_1.Length / 2;
        bool flag = false;
        for (int i = 0; i < num; i++)
        {
            Border2 spr = (Border2)A_1[i * 2 + 1];
            if (spr == null)
            {
                continue;
            }
            flag = true;
            break;
        }
        if (!flag)
        {
            return;
        }
        base.ᜉ(A_0);
        for (int j = 0; j < num; j++)
        {
            string a = (string)A_1[j * 2];
            Border2 spr2 = (Border2)A_1[j * 2 + 1];
            this.WriteStyle(a, spr2);
        }
        base.ᜈ();
    }

    internal void WriteStyle(string A_0, Border2 A_1)
    {
        if (A_1 == null)
        {
            return;
        }
        if ((int)A_1.LineStyle == 0)
        {
            WriteAttributes(A_0, new object[2]
            {
                "",
                ""
            });
        }
        else
        {
            WriteStyleValue(A_0, A_1);
        }
    }

    protected virtual void WriteStyleValue(string A_0, Border2 A_1)
    {
    }

    internal void WriteQualified(string A_0, string A_1)
    {
        if (FlagChecker.ᜋ(A_1))
        {
            WriteNamedPair(A_0, A_1, "");
        }
    }

    protected void WriteNamedPair(string A_0, string A_1, string A_2)
    {
        WriteAttributes(A_0, new object[4]
        {
            "",
            A_1,
            "",
            A_2
        });
    }

    /// <summary>
    /// If any of the four values passes FlagChecker.ᜋ, all four are written between base.ᜉ and
    /// base.ᜈ. Each side is then tested again in WriteQualified, so a side that fails is left out.
    /// </summary>
    internal void WriteElement(string A_0, string A_1, string A_2, string A_3, string A_4)
    {
        if (FlagChecker.ᜋ(A_1) || FlagChecker.ᜋ(A_2) || FlagChecker.ᜋ(A_3) || FlagChecker.ᜋ(A_4))
        {
            base.ᜉ(A_0);
            this.WriteQualified("top:", A_1);
            this.WriteQualified("right:", A_2);
            this.WriteQualified("bottom:", A_3);
            this.WriteQualified("left:", A_4);
            base.ᜈ();
        }
    }

    internal void WriteFormattedPair(string A_0, string A_1, string A_2)
    {
        // The trailing comma is added and then trimmed, so ("a", "b") gives "ab". TrimEnd strips
        // every trailing comma, including any at the end of A_2.
        WriteNonEmpty(A_0, string.Format("{0}{1},", A_1, A_2).TrimEnd(','));
    }

    internal void WriteFormattedTriple(string A_0, string A_1, string A_2, string A_3)
    {
        // A_1 and A_2 are joined with no separator, so ("1", "2", "3") gives "12,3", and an empty
        // A_3 leaves "12" once the comma is trimmed.
        WriteNonEmpty(A_0, string.Format("{0}{1},{2}", A_1, A_2, A_3).TrimEnd(','));
    }

    internal void WritePreferredWidth(string A_0, WelriTec.PreferredWidth A_1)
    {
        if (A_1 != null)
        {
            // A null width writes nothing. Otherwise Value is cast to int and paired with the text
            // that WidthFormatter.ᜀ produces for Type.
            WriteNamedPair(A_0, IntConverter.ᜍ((int)A_1.Value), WidthFormatter.ᜀ(A_1.Type));
        }
    }

    /// <summary>
    /// This base version always throws, so callers need a derived class that overrides it.
    /// </summary>
    internal virtual void Close()
    {
        throw new NotSupportedException("");
    }

    internal virtual bool ShouldSkip()
    {
        return false;
    }

    /// <summary>
    /// Calls must be paired with EndNesting. The counter has no lower bound, so an unmatched
    /// EndNesting leaves it negative and IsNested false until enough BeginNesting calls bring it
    /// back above zero.
    /// </summary>
    internal void BeginNesting()
    {
        fzs++;
    }

    internal void EndNesting()
    {
        fzs--;
    }

    internal bool IsNested()
    {
        return fzs > 0;
    }
}
