/*
 * Holds the four text parts of a field instruction (keyword, argument, switches and result),
 * renders the non-blank ones into one string, and sorts switch names into types for
 * IFieldSwitchClassifier. Each part lives in a private field that starts as an empty string and is
 * replaced only through its property setter, which first passes the value to
 * StringHelper.CheckNotNull. ToString and Instruction read the parts through the properties, so
 * they see whatever the setters last stored.
 */
using System;
using System.Text;
using WelriTec.Documents.Converters.BinaryDoc.FieldCode;

internal class FieldInstruction : IFieldSwitchClassifier
{
    private System.String keyword = System.String.Empty;

    private System.String argument = System.String.Empty;

    private System.String switches = System.String.Empty;

    private System.String result = System.String.Empty;

    internal FieldInstruction()
    {
    }

    /// <summary>
    /// Assigns through the properties rather than the fields, so each argument gets the same
    /// CheckNotNull call as any later assignment.
    /// </summary>
    internal FieldInstruction(System.String keywordText, System.String argumentText, System.String switchesText, System.String resultText)
    {
        this.Keyword = keywordText;
        this.Argument = argumentText;
        this.Switches = switchesText;
        this.Result = resultText;
    }

    public override System.String ToString()
    {
        // Starts with a fixed prefix, then appends each part that StringHelper.HasText accepts, in
        // the order keyword, argument, switches, result; only the keyword goes through
        // FieldFormatter.FormatKeyword, the rest through FormatText.
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append(WelriTec.Collections.ColumnCollection.b("", 5));
        if (StringHelper.HasText(this.Keyword))
        {
            // AppendFormat treats the string from ColumnCollection.b as a composite format, and
            // the formatted part is substituted into it.
            builder.AppendFormat(WelriTec.Collections.ColumnCollection.b("", 5), FieldFormatter.FormatKeyword(this.Keyword));
        }

        if (StringHelper.HasText(this.Argument))
        {
            builder.AppendFormat(WelriTec.Collections.ColumnCollection.b("", 5), FieldFormatter.FormatText(this.Argument));
        }

        if (StringHelper.HasText(this.Switches))
        {
            builder.AppendFormat(WelriTec.Collections.ColumnCollection.b("", 5), FieldFormatter.FormatText(this.Switches));
        }

        if (StringHelper.HasText(this.Result))
        {
            builder.AppendFormat(WelriTec.Collections.ColumnCollection.b("", 5), FieldFormatter.FormatText(this.Result));
        }

        return builder.ToString();
    }

    /// <summary>
    /// Returns Unknown for null or any unmatched name, Flag for the first group and HasArgument for
    /// the second; string == is ordinal and case-sensitive, so names must match exactly.
    /// </summary>
    WelriTec.Documents.Converters.BinaryDoc.FieldCode.FieldSwitchType IFieldSwitchClassifier.GetSwitchType(System.String switchName)
    {
        System.String name = switchName;
        if (name == null)
        {
            return WelriTec.Documents.Converters.BinaryDoc.FieldCode.FieldSwitchType.Unknown;
        }

        if (name == WelriTec.Collections.ColumnCollection.b("", 0)
            || name == WelriTec.Collections.ColumnCollection.b("", 0))
        {
            return WelriTec.Documents.Converters.BinaryDoc.FieldCode.FieldSwitchType.Flag;
        }

        if (name == WelriTec.Collections.ColumnCollection.b("", 0)
            || name == WelriTec.Collections.ColumnCollection.b("", 0)
            || name == WelriTec.Collections.ColumnCollection.b("", 0))
        {
            return WelriTec.Documents.Converters.BinaryDoc.FieldCode.FieldSwitchType.HasArgument;
        }

        return WelriTec.Documents.Converters.BinaryDoc.FieldCode.FieldSwitchType.Unknown;
    }

    internal System.String Keyword
    {
        get
        {
            return this.keyword;
        }
        set
        {
            StringHelper.CheckNotNull(value, WelriTec.Collections.ColumnCollection.b("", 4));
            this.keyword = value;
        }
    }

    internal System.String Argument
    {
        get
        {
            return this.argument;
        }
        set
        {
            StringHelper.CheckNotNull(value, WelriTec.Collections.ColumnCollection.b("", 13));
            this.argument = value;
        }
    }

    internal System.String Switches
    {
        get
        {
            return this.switches;
        }
        set
        {
            StringHelper.CheckNotNull(value, WelriTec.Collections.ColumnCollection.b("", 11));
            this.switches = value;
        }
    }

    internal System.String Result
    {
        get
        {
            return this.result;
        }
        set
        {
            StringHelper.CheckNotNull(value, WelriTec.Collections.ColumnCollection.b("", 19));
            this.result = value;
        }
    }

    /// <summary>
    /// Built from Keyword and Argument only, so Switches and Result never affect this value; it is
    /// recomputed on every read.
    /// </summary>
    internal System.String Instruction
    {
        get
        {
            return FieldCodeHelper.BuildInstruction(this.Keyword, this.Argument);
        }
    }
}
