/*
 * Wraps a date value rendered by the abstract AppendValue in a stored prefix and suffix. Format
 * first runs the base formatting. Only when that yields a Date result does it replace the text
 * with prefix, value and suffix as FormattedText; any other result passes through unchanged. The
 * pattern is empty, and Parse and Accept do nothing, so the output depends only on the two strings
 * and AppendValue.
 */
using System;
using System.Text;

internal abstract class PrefixSuffixFormatter : FormatterBase2
{
    private string prefix;

    private string suffix;

    protected abstract void AppendValue(FormatContext A_0, DateTime A_1, double A_2, StringBuilder A_3);

    internal PrefixSuffixFormatter(ColorParser A_0, string A_1, string A_2) : base(A_0, "")
    {
        prefix = A_1;
        suffix = A_2;
    }

    internal override MarkedTextBuffer Format(FormatContext A_0, DateTime A_1, double A_2, bool A_3)
    {
        MarkedTextBuffer buffer = base.Format(A_0, A_1, A_2, false);
        if (buffer.Kind() != ValueKind6.Date)
        {
            return buffer;
        }
        StringBuilder stringBuilder = new StringBuilder();
        this.AppendParts(A_0, A_1, A_2, stringBuilder);
        buffer.SetKindAndText(ValueKind6.FormattedText, stringBuilder.ToString());
        return buffer;
    }

    protected override void Parse(char[] A_0, int A_1, int A_2)
    {
    }

    internal string GetPrefix()
    {
        return this.prefix;
    }

    internal void SetPrefix(string A_0)
    {
        this.prefix = A_0;
    }

    internal string GetSuffix()
    {
        return this.suffix;
    }

    internal void SetSuffix(string A_0)
    {
        this.suffix = A_0;
    }

    public void AppendParts(FormatContext A_0, DateTime A_1, double A_2, StringBuilder A_3)
    {
        // A null prefix or suffix is simply left out.
        if (this.prefix != null)
        {
            A_3.Append(this.prefix);
        }
        this.AppendValue(A_0, A_1, A_2, A_3);
        if (this.suffix != null)
        {
            A_3.Append(this.suffix);
        }
    }

    public override void Accept(ColorPalette A_0)
    {
    }
}
