/*
 * Wraps a ContentWriter in a fluent builder, where each method appends to the shared writer and
 * returns this so that calls chain. Most methods put the same PdfNamedAction.b("", n) result, for
 * one fixed n per method, before and after their argument. Build appends one last piece and hands
 * back the underlying writer.
 */
using LanvoDex.Actions;

internal class OperatorWriter
{
    private ContentWriter writer;

    public OperatorWriter(ContentWriter writer)
    {
        this.writer = writer;
    }

    public OperatorWriter AppendText(string text)
    {
        this.writer.Append(text);
        return this;
    }

    public OperatorWriter AppendFormat(string commandFormat, params object[] args)
    {
        this.writer.AppendFormat(commandFormat, args);
        return this;
    }

    public OperatorWriter AppendLine()
    {
        int num = 14;
        // ApplyState(true) is called on the writer before this method's piece is appended.
        this.writer.ApplyState(true);
        this.AppendText(PdfNamedAction.b("", num));
        return this;
    }

    /// <summary>
    /// Build ends a chain, because it returns the ContentWriter rather than this builder, so any
    /// later appends go to that writer directly.
    /// </summary>
    public ContentWriter Build()
    {
        int num = 2;
        this.AppendText(PdfNamedAction.b("", num));
        return this.writer;
    }

    /// <summary>
    /// AppendObject and AppendObjectSpaced differ only in the number passed to PdfNamedAction.b,
    /// and both write the value through ContentWriter.AppendVector.
    /// </summary>
    public OperatorWriter AppendObject(ColorValue value)
    {
        int num = 16;
        this.writer.Append(PdfNamedAction.b("", num)).AppendVector(value).Append(PdfNamedAction.b("", num));
        return this;
    }

    public OperatorWriter AppendObjectSpaced(ColorValue value)
    {
        int num = 12;
        this.writer.Append(PdfNamedAction.b("", num)).AppendVector(value).Append(PdfNamedAction.b("", num));
        return this;
    }

    public OperatorWriter AppendTextSpaced(string text)
    {
        int num = 0;
        this.writer.Append(PdfNamedAction.b("", num)).Append(PdfNamedAction.b("", num)).Append(PdfNamedAction.b("", num));
        return this;
    }

    /// <summary>
    /// The float is written through ContentWriter.AppendNumber, so its formatting is decided there
    /// and not in this class.
    /// </summary>
    public OperatorWriter AppendNumber(float value)
    {
        int num = 8;
        this.writer.Append(PdfNamedAction.b("", num)).AppendNumber(value).Append(PdfNamedAction.b("", num));
        return this;
    }

    public OperatorWriter AppendNameSpaced(string name)
    {
        int num = 7;
        this.writer.Append(PdfNamedAction.b("", num)).Append(name).Append(PdfNamedAction.b("", num));
        return this;
    }

    /// <summary>
    /// AppendNamed and AppendLine pass the same number, 14, to PdfNamedAction.b.
    /// </summary>
    public OperatorWriter AppendNamed(string name)
    {
        int num = 14;
        this.writer.Append(PdfNamedAction.b("", num)).Append(name).Append(PdfNamedAction.b("", num));
        return this;
    }

    public OperatorWriter AppendBracketed(string text)
    {
        int num = 4;
        this.writer.Append(PdfNamedAction.b("", num)).Append(text).Append(PdfNamedAction.b("", num));
        return this;
    }
}
