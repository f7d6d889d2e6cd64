using Spire.DataExport.CollectionEditors;
using Spire.DataExport.Common;
using System.IO;
using System.Text;

internal class TextExportWriter : ExportWriterBase
{
    private TextWriter writer;

    public TextExportWriter(ExportBase exporter, Stream stream, TextWriter writer) : base(exporter, stream)
    {
        this.writer = writer;
        if (this.writer is StreamWriter)
        {
            (this.writer as StreamWriter).AutoFlush = true;
        }
    }

    public void Write(string text)
    {
        this.writer.Write(text);
    }

    public void WriteLine(string text)
    {
        this.writer.WriteLine(text);
    }

    public void WriteBlankLine()
    {
        this.WriteLine(string.Empty);
    }

    public void WriteRepeatedLine(char symbol, int count)
    {
        StringBuilder builder = new StringBuilder(count);
        for (int i = 0; i < count; i++)
        {
            builder.Append(symbol);
        }
        this.WriteLine(builder.ToString());
    }

    public string PadLeftText(string text, char symbol, int width)
    {
        return text.PadLeft(width, symbol);
    }

    public string PadRightText(string text, char symbol, int width)
    {
        return text.PadRight(width, symbol);
    }

    public string CenterText(string text, char symbol, int width)
    {
        int leftPadding = (width - text.Length) / 2;
        int rightPadding = (width - text.Length) - leftPadding;
        string leftPadded = this.PadLeftText(text, symbol, text.Length + leftPadding);
        return this.PadRightText(leftPadded, symbol, leftPadded.Length + rightPadding);
    }

    public virtual string GetAlignmentCode(ColumAlign align)
    {
        switch (align)
        {
            case ColumAlign.Left:
                return HyperlinksCollectionEditor.b("", 3);

            case ColumAlign.Center:
                return HyperlinksCollectionEditor.b("", 3);

            case ColumAlign.Right:
                return HyperlinksCollectionEditor.b("", 3);
        }
        return string.Empty;
    }

    public TextWriter Writer()
    {
        return this.writer;
    }

    public void SetWriter(TextWriter writer)
    {
        this.writer = writer;
    }
}
