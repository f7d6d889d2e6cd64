/*
 * A text literal node in a formula tree that also serves as a text criterion. It reports itself as
 * text, is its own string operand, and becomes a number only when the requested kind has the first
 * flag. It writes itself back between double quotes. Compile gets a matcher from the evaluating
 * cell for non-empty text. SameAs then tests the other criterion's text against whichever side has
 * one, or else compares both texts ignoring case.
 */
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal class TextCriteria : NodeBase
{
    /// <summary>
    /// One shared instance, and Text has a public setter, so a change to it is seen by every user
    /// of Empty2.
    /// </summary>
    public static TextCriteria Empty2 = new TextCriteria("");

    private string text;
    private object matcher;

    public TextCriteria(string text)
    {
        this.text = text;
    }

    public string Text
    {
        get { return text; }
        set { text = value; }
    }

    public override SlotKind DataType()
    {
        return SlotKind.Text;
    }

    public override object Value()
    {
        return text;
    }

    public override byte TokenCode()
    {
        return 23;
    }

    public override bool Accepts(Cell cell)
    {
        return false;
    }

    public override bool CreateLink
    {
        get { return true; }
    }

    /// <summary>
    /// Null is returned when the first flag is absent, leaving the non-numeric case to the caller.
    /// </summary>
    public override NumberValue2 Resolve(FormulaEvaluationCell cell, MarkerKind kind)
    {
        if (FormulaHelpers.HasFirstFlag(kind))
            return FormulaHelpers.ParseNumber(text, cell);
        return null;
    }

    public override TextCriteria Lookup(FormulaEvaluationCell cell)
    {
        return this;
    }

    public override BoolToken Evaluate(FormulaEvaluationCell cell)
    {
        int stringKey = 6;
        string upper = text.ToUpper();
        if (upper.Equals(RecordTableEnumerator.GetString("", stringKey)))
            return new BoolToken(true);
        if (upper.Equals(RecordTableEnumerator.GetString("", stringKey)))
            return new BoolToken(false);
        return null;
    }

    public override void AppendTo(StringBuilder builder, FormulaEvaluationCell cell)
    {
        int stringKey = 0;
        builder.Append('"');
        builder.Append(text.Replace(RecordTableEnumerator.GetString("", stringKey), RecordTableEnumerator.GetString("", stringKey)));
        builder.Append('"');
    }

    public void Compile(FormulaEvaluationCell cell)
    {
        if (text != null && text != "")
            matcher = cell.LookupOrCreate(text);
    }

    /// <summary>
    /// This side's matcher wins, and the other's is used only when this side has none. A Regex
    /// matcher is tested with IsMatch, and any other is cast to string and compared ignoring case.
    /// </summary>
    public bool SameAs(TextCriteria other)
    {
        if (matcher != null)
            return Matches(matcher, other.text);
        if (other.matcher != null)
            return Matches(other.matcher, text);
        return string.Compare(text, other.text, true) == 0;
    }

    private static bool Matches(object pattern, string value)
    {
        Regex regex = pattern as Regex;
        if (regex != null)
            return regex.IsMatch(value);
        return string.Compare((string)pattern, value, true) == 0;
    }
}
