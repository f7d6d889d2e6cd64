/// <summary>
/// Gathers the control characters that mark structure in document text: paragraph, page, column and
/// line breaks, cell ends, field start, separator and end, object, drawing, footnote and annotation
/// markers, plus tab and special hyphens and spaces. The three arrays group them for scanning:
/// SpecialChars holds 13 structural characters, BreakChars the four break characters, and
/// MarkerChars nine marker characters, including '(' and the two angle brackets. The two strings
/// are one-character forms of the footnote mark and the page break.
/// </summary>
internal class DocumentChars
{
    public const char ParagraphBreak = '\r';
    public const char PageBreak = '\u000C';
    public const char ColumnBreak = '\u000E';
    public const char CellEnd = '\a';
    public const char ObjectMarker = '\u0001';
    public const char DrawingObject = '\b';
    public const char FootnoteMark = '\u0002';
    public const char FieldStart = '\u0013';
    public const char FieldEnd = '\u0015';
    public const char FieldSeparator = '\u0014';
    public const char Tab = '\t';
    public const char LineBreak = '\v';
    public const char Symbol = '(';
    public const char AnnotationMark = '\u0005';
    public const char Null = '\0';

    internal const char NonBreakingHyphen = '\u001E';
    internal const char OptionalHyphen = '\u001F';
    internal const char NonBreakingSpace = '\u00A0';
    internal const char FootnoteSeparator = '\u0003';
    internal const char FootnoteContinuationSeparator = '\u0004';
    public static readonly string FootnoteMarkString = '\u0002'.ToString();
    public static readonly string PageBreakString = '\f'.ToString();
    public static readonly char[] SpecialChars = new char[13]
    {
      '\r',
      '\f',
      '\x000E',
      '\x0001',
      '\a',
      '\x0002',
      '\t',
      '\x0013',
      '\x0014',
      '\x0015',
      '\v',
      '\b',
      '\x0005'
    };
    public static readonly char[] BreakChars = new char[4]
    {
      '\r',
      '\v',
      '\f',
      '\x000E'
    };
    public static readonly char[] MarkerChars = new char[9]
    {
      '\x0005',
      '\x0001',
      '\b',
      '\x0013',
      '\x0014',
      '\x0015',
      '(',
      '<',
      '>'
    };
}
