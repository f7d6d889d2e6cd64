/*
 * Represents a ruby (phonetic guide) run. The class itself holds the phonetic text and its
 * character format, and a separate TextRange, created in the constructor, holds the base text
 * under it. ParseRubyText reads a field-code string into the alignment, sizes, font name and both
 * texts. BuildField writes the same properties back into a formula field that shares this run's
 * owner. The base font size is halved when parsed and doubled when written.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal class RubyText : TextRange, IDocumentObject
{
    /// <summary>
    /// Holds the base text and its own character format. The constructor always creates it, but
    /// BaseFontSize, SetBaseFontSize, ParseRubyText and BuildField all dereference it, so passing
    /// null to SetBaseRange makes those methods throw NullReferenceException.
    /// </summary>
    private TextRange baseRange;
    private bool isRevisionTracked;
    private RubyAlign alignment;

    public override DocumentObjectType DocumentObjectType
    {
        get
        {
            return DocumentObjectType.Ruby;
        }
    }

    public TextRange BaseRange()
    {
        return baseRange;
    }

    public void SetBaseRange(TextRange value)
    {
        baseRange = value;
    }

    public float BaseFontSize()
    {
        // The base size is read from the base range's format, unlike FontSize, which reads this
        // run's own format for the phonetic text.
        return baseRange.CharacterFormat.FontSize;
    }

    public void SetBaseFontSize(float value)
    {
        baseRange.CharacterFormat.FontSize = value;
    }

    public float PhoneticSize()
    {
        // The phonetic size is a plain field that defaults to 9 and is not tied to any character
        // format.
        return phoneticSize;
    }

    public void SetPhoneticSize(float value)
    {
        phoneticSize = value;
    }

    public RubyAlign Alignment()
    {
        return alignment;
    }

    public void SetAlignment(RubyAlign value)
    {
        alignment = value;
    }

    public float FontSize()
    {
        return CharacterFormat.FontSize;
    }

    public void SetFontSize(float value)
    {
        CharacterFormat.FontSize = value;
    }

    internal short LanguageId()
    {
        return CharacterFormat.Lid;
    }

    internal void SetLanguageId(short value)
    {
        CharacterFormat.Lid = value;
    }

    internal bool IsRevisionTracked()
    {
        return isRevisionTracked;
    }

    internal void SetIsRevisionTracked(bool value)
    {
        isRevisionTracked = value;
    }

    internal override bool Accept(DocumentVisitor visitor)
    {
        // A run rejected by the filter returns true, so the traversal continues without visiting
        // it; otherwise the visitor's result is passed through apf.
        if (!PassesVisitorFilter(visitor))
            return true;

        return apf(visitor.Visit(this));
    }

    internal bool PassesVisitorFilter(DocumentVisitor visitor)
    {
        // Only runs marked as deleted revisions depend on the visitor, and they pass only when
        // IsEnabled returns true; every other run passes.
        if (IsDeleteRevision)
            return visitor.IsEnabled();
        return true;
    }

    /// <summary>
    /// Sets the text for Phonetic Guide Properties.
    /// </summary>
    /// <param name="value"></param>
    public void ParseRubyText(string value)
    {
        // Empty pieces are dropped, so each detail handed to SplitKeyValue has at least one
        // character.
        var details = value.Split(new string[] { "", "" }, StringSplitOptions.RemoveEmptyEntries);
        for (int index = 0; index < details.Length; index++)
        {
            var detail = details[index];
            var temp = SplitKeyValue(detail);
            // Keys are matched in lower case after trimming, and unrecognised keys are skipped. A
            // detail made only of spaces or quotes leaves the key null, so ToLower throws. A key
            // found with no value leaves temp[1] null, so the float.Parse cases throw.
            switch (temp[0].ToLower().Trim())
            {
                case "hpsraise":
                    SetAlignment(ParseAlignment(temp[1]));
                    break;
                case "hps":
                    // The value is halved: the detail hps24 gives key hps, value 24 and a base
                    // font size of 12, which BuildField doubles back to 24.
                    SetBaseFontSize(float.Parse(temp[1]) / 2);
                    break;
                case "hpsbaseraise":
                    SetPhoneticSize(float.Parse(temp[1]));
                    var regex = new Regex("");
                    // This detail also carries both texts. The base text is the first regex match
                    // with its parentheses trimmed, and this run's Text is everything after the
                    // delimiter with closing parentheses trimmed.
                    var tempValue = detail.Trim(')');
                    BaseRange().Text = regex.Match(tempValue).Groups[0].Value.Trim('(', ')');
                    Text = detail.Substring(detail.IndexOf("") + 1).Trim(')');
                    break;
                case "":
                    // The font name is applied to the base range, not to this run's format.
                    BaseRange().CharacterFormat.FontName = temp[1].Trim();
                    break;
                default:
                    continue;
            }
        }
    }

    /// <summary>
    /// Returns Phonetic Guide Properties.
    /// </summary>
    /// <returns></returns>
    public Field BuildField()
    {
        StringBuilder collections = new StringBuilder();
        // Properties are appended in a fixed order: alignment name, base font name, doubled base
        // size, phonetic size, base text, then ruby text.
        collections.Append("");
        collections.Append("" + AlignmentName(Alignment()));
        collections.Append("" + BaseRange().CharacterFormat.FontName + "");
        collections.Append("" + (BaseFontSize() * 2f).ToString());
        collections.Append("" + PhoneticSize().ToString());
        collections.Append("" + BaseRange().Text + "");
        collections.Append(Text + "");
        Field field = new Field(m_doc, FieldType.FieldFormula, collections.ToString());
        FieldMark fieldEnd = new FieldMark(m_doc, CharacterFormat, FieldMarkType.FieldEnd);
        fieldEnd.aou(this.Owner);
        field.End = fieldEnd;
        field.CharacterFormat = this.CharacterFormat;
        field.aou(Owner);
        return field;
    }

    /// <summary>
    /// Returns the key in [0] and the value in [1], with null for any part not found. After spaces
    /// and quotes are trimmed, characters up to the first digit or colon form the key. A colon
    /// sends every later character to the value, while digits alone stop at the next non-digit. For
    /// example, hps24pt gives hps and 24, and Font: Arial gives Font and " Arial".
    /// </summary>
    private string[] SplitKeyValue(string value)
    {
        string[] temp = new string[2];
        bool isValueStarted = false;
        bool isAfterSeparator = false;
        value = value.Trim().Trim('"');
        int index = 0;
        while (index < value.Length)
        {
            char temp1 = value[index];
            if (char.IsDigit(temp1) || isAfterSeparator)
            {
                temp[1] += temp1;
                isValueStarted = true;
                index++;
                continue;
            }
            if (temp1 == ':')
            {
                isAfterSeparator = true;
                index++;
                continue;
            }
            if (isValueStarted)
                break;
            temp[0] += temp1;
            index++;
        }
        return temp;
    }

    /// <summary>
    /// Gets the alignment from its name.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private RubyAlign ParseAlignment(string value)
    {
        // Unknown names fall back to Center, as Mono does. AlignmentName is the inverse mapping
        // for all six values, so those values round-trip.
        switch (value)
        {
            case "Default":
                return RubyAlign.DistributeLetter;
            case "FPer":
                return RubyAlign.DistributeSpace;
            case "Korea1":
                return RubyAlign.Left;
            case "Pair":
                return RubyAlign.Right;
            case "RubyGroup":
                return RubyAlign.RightVertical;
            case "Mono":
                return RubyAlign.Center;
        }
        return RubyAlign.Center;
    }

    /// <summary>
    /// Gets the name of the alignment.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private string AlignmentName(RubyAlign value)
    {
        switch (value)
        {
            case RubyAlign.DistributeLetter:
                return "Default";
            case RubyAlign.DistributeSpace:
                return "FPer";
            case RubyAlign.Left:
                return "Korea1";
            case RubyAlign.Right:
                return "Pair";
            case RubyAlign.RightVertical:
                return "RubyGroup";
            case RubyAlign.Center:
                return "Mono";
        }
        return "Mono";
    }

    private float phoneticSize = 9f;

    /// <summary>
    /// doc must be a WelriTec.Document or the cast throws; the base range is created against the
    /// same document.
    /// </summary>
    public RubyText(IDocument doc) : base((WelriTec.Document)doc)
    {
        baseRange = new TextRange((WelriTec.Document)doc);
    }

    public RubyText(IDocument doc, string baseText, string text) : this(doc)
    {
        baseRange.Text = baseText;
        Text = text;
    }
}
