/*
 * Splits a parsed number-format token list into NumberFormat2 sections at each section token and
 * picks the section that formats a given number or text. If the first section has no condition,
 * sections are chosen by sign in the order positive, negative, zero, text, with fallbacks when
 * fewer are present. If the first section carries a condition, the format is conditional, and the
 * first section whose condition matches, or that has no condition, is used. Parse runs in the
 * public constructor and sets the isConditional flag that the selection methods read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio;

internal class NumberFormatCollection
    : CollectionExtended<NumberFormat2>, ICloneParent
{
    #region Fields

    private const string TooManySectionsMessage = "Two many sections in format.";
    /// <summary>
    /// A conditional format allows at most three sections and a sign-based format at most four;
    /// Parse enforces both limits.
    /// </summary>
    private const int MaxConditionalSections = 3;
    private const int MaxSections = 4;
    private const int PositiveSection = 0;
    private const int NegativeSection = 1;
    private const int ZeroSection = 2;
    private const int TextSection = 3;
    /// <summary>
    /// Set only by Parse, when the first section has a condition.
    /// </summary>
    private bool isConditional;

    #endregion

    #region Constructors

    /// <summary>
    /// Builds an empty collection with no parsing, so Clone can fill the sections itself.
    /// </summary>
    protected NumberFormatCollection(ExcelObjectFactory book, object parent)
        : base(book, parent)
    {
    }

    #endregion
    #region Constructors

    public NumberFormatCollection(
        ExcelObjectFactory book, object parent, IList<FormatPart> tokens)
        : base(book, parent)
    {
        if(tokens == null)
            throw new ArgumentNullException("tokens");

        Parse(tokens);
    }

    #endregion

    #region Methods


    /// <summary>
    /// Gets the format type of the section that SelectSection picks for the value, and throws if a
    /// conditional format has no matching section.
    /// </summary>
    public CellFormatType FormatTypeOf(double value)
    {
        NumberFormat2 format = SelectSection(value);

        if (format == null)
            throw new FormatException("format");

        return format.FormatType;
    }

    public CellFormatType GetStringFormatType(string value)
    {
        if (!HasDateTimeSection())
            return GetSection(TextSection).FormatType;

        return CellFormatType.DateTime;
    }

    /// <summary>
    /// Each section token closes the section built so far. For example, the tokens A, section, B,
    /// section, C give three sections. The final section is always added, so even an empty token
    /// list gives one empty section and Count is never zero.
    /// </summary>
    private void Parse(IList<FormatPart> tokens)
    {
        if (tokens == null)
            throw new ArgumentNullException("tokens");

        List<FormatPart> lstSect = new List<FormatPart>();

        for (int i = 0, len = tokens.Count; i < len; i++)
        {
            FormatPart token = tokens[i];

            if (token.TokenType
                == TokenType.Section)
            {
                InnerList.Add(new NumberFormat2(
                    AppImplementation as ExcelObjectFactory, this, lstSect));
                lstSect = new List<FormatPart>();
                continue;
            }

            lstSect.Add(token);
        }

        InnerList.Add(new NumberFormat2((ExcelObjectFactory)ReservedHandle, this, lstSect));

        // Only the first section decides whether the format is conditional.
        if (this[0].HasCondition)
        {
            if (Count > MaxConditionalSections)
                throw new FormatException(TooManySectionsMessage);

            isConditional = true;
            return;
        }

        if (Count > MaxSections)
            throw new FormatException(TooManySectionsMessage);
    }

    public string FormatNumber(double value, bool includeColor)
    {
        NumberFormat2 format = SelectSection(value);

        if (format == null)
            throw new FormatException("format");

        // With separate sign sections, the negative section receives the absolute value; for
        // example, -5 is passed to the second section as 5.
        if (!isConditional && value < 0 && Count > 1)
            value = -value;

        return format.FormatValue(value,  includeColor);
    }

    public string FormatText(
        string value, bool includeColor)
    {
        NumberFormat2 format = GetTextSection();

        // A conditional format has no text section, so the text is returned unchanged.
        if (format == null)
            return value;

        return format.FormatTextSections(value, includeColor);
    }

    /// <summary>
    /// Format used to format positive, negative, zero, or text values
    /// </summary>
    private NumberFormat2 GetSection(int number)
    {
        // The modulo makes missing sections wrap around: with one section, index 1 gives 0, and
        // with two sections, TextSection 3 gives 1.
        return this[number % Count];
    }

    /// <summary>
    /// Choose section to format value.
    /// </summary>
    private NumberFormat2 SelectSection(double value)
    {
        if (isConditional)
        {
            for (int i = 0, len = Count; i < len; i++)
            {
                NumberFormat2 format = this[i];

                // Sections are checked in order, so an earlier section takes priority over a later
                // one, and a section without a condition acts as a catch-all.
                if (!format.HasCondition || format.MatchesCondition(value))
                    return format;
            }
            return null;
        }

        if (value > 0)
            return GetSection(PositiveSection);
        if (value < 0)
            return GetSection(NegativeSection);
        return GetZeroSection();
    }

    /// <summary>
    /// Choose zero section from whole sections.
    /// </summary>
    private NumberFormat2 GetZeroSection()
    {
        if (isConditional)
            throw new NotSupportedException("Zero section is not available for conditional formats.");

        int lastIndex = InnerList.Count - 1;

        // With only one or two sections, zero uses the first section.
        if (lastIndex < ZeroSection)
            return this[0];

        NumberFormat2 format = this[ZeroSection];

        // With exactly three sections where the third is a text section, the third is treated as
        // the text section and zero falls back to the first.
        if (lastIndex == ZeroSection && format.FormatType == CellFormatType.Text)
            format = this[0];

        return format;
    }

    private NumberFormat2 GetTextSection()
    {
        if (isConditional)
            return null;

        int lastIndex = InnerList.Count - 1;

        // With four or more sections, the fourth is the text section.
        if (lastIndex >= TextSection)
            return this[TextSection];

        // Otherwise the last section serves as the text section only when its type is Text; if
        // not, the first section is used.
        NumberFormat2 format = this[lastIndex];

        if (format.FormatType != CellFormatType.Text)
            format = this[0];

        return format;
    }

    internal bool IsDateValue(double value)
    {
        // Negative values are never treated as dates.
        if (value < 0)
            return false;

        return SelectSection(value).HasDateTokens;
    }

    private bool HasDateTimeSection()
    {
        foreach (NumberFormat2 format in this)
            if (format.FormatType == CellFormatType.DateTime)
                return true;

        return false;
    }

    #endregion

    #region ICloneParent Members

    public override object Clone(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException("parent");

        NumberFormatCollection clone = new NumberFormatCollection(
            (ExcelObjectFactory) ReservedHandle, parent);
        List<NumberFormat2> sections = InnerList;
        List<NumberFormat2> cloneSections = clone.InnerList;

        // clone current sections collection.
        for (int i = 0, len = Count; i < len; i++)
        {
            NumberFormat2 section = sections[i];
            // Each section is copied with the new collection as its parent.
            section = (NumberFormat2)section.CloneWithParent(clone);
            cloneSections.Add(section);
        }

        return clone;
    }

    #endregion

    /// <summary>
    /// Releases every section and sets its slot to null.
    /// </summary>
    internal void ClearSections()
    {
        for (int i = 0, len = InnerList.Count; i < len; i++)
        {
            InnerList[i].Release();
            InnerList[i] = null;
        }
    }
}
