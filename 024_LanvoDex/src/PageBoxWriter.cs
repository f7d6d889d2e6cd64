/*
 * Emits a page frame through an ActionWriter2 as a fixed sequence of writer calls. WriteFrame runs
 * the header, size and orientation steps and then one closing call; WriteBasic runs only the
 * header and the same closing call. The private helpers each start one element and set one
 * attribute; the writer calls between them must stay in this order, since moving any changes the
 * emitted structure.
 */
using System.Drawing;
using LanvoDex.Actions;

internal class PageBoxWriter
{
    private PageBoxWriter()
    {
    }

    /// <summary>
    /// The flag is passed unchanged to WriteOrientation, where it selects one of two group values.
    /// </summary>
    public static void WriteFrame(ActionWriter2 writer, SizeF size, bool flag)
    {
        WriteHeader(writer);
        WriteSize(writer, size);
        WriteOrientation(writer, flag);
        writer.ᜂ();
    }

    public static void WriteBasic(ActionWriter2 writer)
    {
        WriteHeader(writer);
        writer.ᜂ();
    }

    private static void WriteHeader(ActionWriter2 writer)
    {
        int num = 18;
        writer.ᜇ(PdfNamedAction.b("", num));
        writer.ᜀ(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
        writer.ᜀ(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
        writer.ᜀ(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
        writer.ᜀ(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
        writer.ᜀ(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
        writer.ᜀ(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
    }

    /// <summary>
    /// Orders the sides so the first property always receives the shorter side and the second the
    /// longer.
    /// </summary>
    private static void WriteSize(ActionWriter2 writer, SizeF size)
    {
        int num = 19;
        // For 800 by 600, landscape is true, num2 comes from 600 and num3 from 800; a square size
        // is not landscape, so num2 comes from Width.
        bool landscape = size.Width > size.Height;
        int num2 = landscape ? UnitConverter.sta(size.Height) : UnitConverter.sta(size.Width);
        int num3 = landscape ? UnitConverter.sta(size.Width) : UnitConverter.sta(size.Height);
        WriteGroup(writer, PdfNamedAction.b("", num));
        WriteValue(writer, OrientationHelper.ᜀ(size, landscape));
        WriteLabel(writer, PdfNamedAction.b("", num));
        WriteProperty(writer, PdfNamedAction.b("", num), num2.ToString());
        writer.ᜄ();
        WriteLabel(writer, PdfNamedAction.b("", num));
        WriteProperty(writer, PdfNamedAction.b("", num), num3.ToString());
        writer.ᜄ();
        writer.ᜄ();
        writer.ᜄ();
        WriteGroup(writer, PdfNamedAction.b("", num));
        // The landscape result computed above also chooses this value.
        WriteValue(writer, landscape ? PdfNamedAction.b("", num) : PdfNamedAction.b("", num));
        writer.ᜄ();
        writer.ᜄ();
    }

    private static void WriteOrientation(ActionWriter2 writer, bool flag)
    {
        int num = 6;
        WriteGroup(writer, flag ? PdfNamedAction.b("", num) : PdfNamedAction.b("", num));
        WriteValue(writer, PdfNamedAction.b("", num));
        writer.ᜄ();
        writer.ᜄ();
    }

    private static void WriteGroup(ActionWriter2 writer, string value)
    {
        int num = 18;
        writer.ᜉ(PdfNamedAction.b("", num));
        writer.ᜀ(PdfNamedAction.b("", num), value);
    }

    private static void WriteValue(ActionWriter2 writer, string value)
    {
        int num = 2;
        writer.ᜉ(PdfNamedAction.b("", num));
        writer.ᜀ(PdfNamedAction.b("", num), value);
    }

    private static void WriteLabel(ActionWriter2 writer, string value)
    {
        int num = 12;
        writer.ᜉ(PdfNamedAction.b("", num));
        writer.ᜀ(PdfNamedAction.b("", num), value);
    }

    /// <summary>
    /// Unlike the other helpers, this one also passes the given text and makes one more call, so
    /// each property is completed inside the call.
    /// </summary>
    private static void WriteProperty(ActionWriter2 writer, string value, string text)
    {
        int num = 11;
        writer.ᜉ(PdfNamedAction.b("", num));
        writer.ᜀ(PdfNamedAction.b("", num), value);
        writer.ᜄ(text);
        writer.ᜄ();
    }
}
