// SVG element text writer of 024 SvgExporter.2 (and of the style builder ContentBuilder in 024 PairLoader), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;

internal class ContentWriter3
{
    private static readonly CultureInfo numberCulture = new CultureInfo("en-US");

    private readonly StringBuilder builder = new StringBuilder();

    private readonly Stack<string> openElements = new Stack<string>();

    internal ContentWriter3()
    {
    }

    internal ContentWriter3 NewLine()
    {
        builder.Append("\n");
        return this;
    }

    internal ContentWriter3 Indent(int count)
    {
        builder.Append('\t', count);
        return this;
    }

    // the group element, as SvgExporter.2 writes it for its font group ("<g id=...>" ... "</g>")
    internal ContentWriter3 StartGroup()
    {
        return StartElement("g");
    }

    // the text element of the SVG format (SvgExporter.BuildText)
    internal ContentWriter3 StartText()
    {
        return StartElement("text");
    }

    private ContentWriter3 StartElement(string name)
    {
        openElements.Push(name);
        builder.Append("<").Append(name);
        return this;
    }

    internal ContentBuilder Style()
    {
        return new ContentBuilder(this);
    }

    // the transform attribute as SvgExporter.2 writes it for shapes (" transform=\"matrix(...)\"", its MatrixElements order a b c d e f)
    internal ContentWriter3 WriteTransform(TransformMatrix matrix)
    {
        builder.AppendFormat(" transform=\"matrix({0} {1} {2} {3} {4} {5})\"",
            matrix.M11().ToString(numberCulture), matrix.M12().ToString(numberCulture),
            matrix.M21().ToString(numberCulture), matrix.M22().ToString(numberCulture),
            matrix.Dx().ToString(numberCulture), matrix.Dy().ToString(numberCulture));
        return this;
    }

    internal ContentWriter3 WriteAttribute(string name, string value)
    {
        builder.Append(" ").Append(name).Append("=\"").Append(value).Append("\"");
        return this;
    }

    internal ContentWriter3 WriteAttribute(string name, float value)
    {
        return WriteAttribute(name, value.ToString(numberCulture));
    }

    internal ContentWriter3 CloseStartTag()
    {
        builder.Append(">");
        return this;
    }

    internal ContentWriter3 WriteText(string text)
    {
        builder.Append(System.Security.SecurityElement.Escape(text));
        return this;
    }

    internal ContentWriter3 WriteEndElement()
    {
        builder.Append("</").Append(openElements.Pop()).Append(">");
        return this;
    }

    internal ContentWriter3 Write(string text)
    {
        builder.Append(text);
        return this;
    }

    // path data of the "d" attribute (SvgExporter.2 closes a path with " Z")
    internal ContentWriter3 MoveTo(PointF point)
    {
        builder.Append(" M ").Append(Number(point.X)).Append(" ").Append(Number(point.Y));
        return this;
    }

    internal ContentWriter3 LineTo(PointF point)
    {
        builder.Append(" L ").Append(Number(point.X)).Append(" ").Append(Number(point.Y));
        return this;
    }

    internal ContentWriter3 CurveTo(PointF start, PointF firstControl, PointF secondControl, PointF end, bool continued)
    {
        if (!continued)
        {
            MoveTo(start);
        }
        builder.Append(" C ").Append(Number(firstControl.X)).Append(" ").Append(Number(firstControl.Y))
            .Append(" ").Append(Number(secondControl.X)).Append(" ").Append(Number(secondControl.Y))
            .Append(" ").Append(Number(end.X)).Append(" ").Append(Number(end.Y));
        return this;
    }

    internal string GetResult()
    {
        return builder.ToString();
    }

    // the members ContentBuilder (024 PairLoader) writes through
    internal ContentWriter3 aoje(string text)
    {
        return Write(text);
    }

    internal ContentWriter3 aojf(string format, params object[] args)
    {
        builder.AppendFormat(numberCulture, format, args);
        return this;
    }

    internal ContentWriter3 aojf(bool newLine)
    {
        return newLine ? NewLine() : this;
    }

    // a colour as SvgExporter.2 writes it (its ColorHex)
    internal ContentWriter3 aojf(ArgbColor color)
    {
        builder.Append("#").Append(NumberFormatter2.ToHex(color.Red)).Append(NumberFormatter2.ToHex(color.Green)).Append(NumberFormatter2.ToHex(color.Blue));
        return this;
    }

    internal ContentWriter3 aojf(float number)
    {
        builder.Append(Number(number));
        return this;
    }

    private static string Number(float value)
    {
        return value.ToString(numberCulture);
    }
}
