using System.Drawing;
using System.IO;
using System.Text;

internal class PsTextWriter : ActionWriter2
{
    public PsTextWriter(Stream A_0, Encoding A_1, bool A_2)
        : base(A_0, A_1, A_2)
    {
    }

    public PsTextWriter(Stream A_0, bool A_1)
        : base(A_0, A_1)
    {
    }

    public void WriteValue(string A_0, double A_1)
    {
        this.ᜀ(A_0, NumberFormatter.FormatDoublePattern7(A_1), false);
    }

    public void WriteValue(string A_0, float A_1)
    {
        this.ᜀ(A_0, NumberFormatter.FormatFloatPattern8(A_1), false);
    }

    public void WriteValue(string A_0, ColorValue2 A_1)
    {
        this.ᜀ(A_0, string.Format(LanvoDex.Actions.PdfNamedAction.b("suK(+\u0003vvrm\u000ehsx", 2), NumberFormatter.FormatFloatPattern8(A_1.ᜊ())), false);
    }

    public void WriteValue(string A_0, float A_1, float A_2)
    {
        string text = string.Format(LanvoDex.Actions.PdfNamedAction.b("))%*(4+", 12), NumberFormatter.FormatFloatPattern8(A_1), NumberFormatter.FormatFloatPattern8(A_2));
        this.ᜀ(A_0, text, false);
    }

    public void WriteValue(string A_0, RectangleF A_1)
    {
        string text;
        text = string.Format(LanvoDex.Actions.PdfNamedAction.b("#$+*8%", 16), NumberFormatter.FormatFloatPattern8(A_1.X), NumberFormatter.FormatFloatPattern8(A_1.Y), NumberFormatter.FormatFloatPattern8(A_1.Width), NumberFormatter.FormatFloatPattern8(A_1.Height));
        this.ᜀ(A_0, text, false);
    }

    public void WriteValue(string A_0, TransformMatrix3 A_1)
    {
        string text = string.Format(LanvoDex.Actions.PdfNamedAction.b("+\r)4\u000f", 4), NumberFormatter.FormatFloatPattern8(A_1.ᜐ()), NumberFormatter.FormatFloatPattern8(A_1.snt()), NumberFormatter.FormatFloatPattern8(A_1.snu()), NumberFormatter.FormatFloatPattern8(A_1.ᜌ()), NumberFormatter.FormatFloatPattern8(A_1.ᜊ()), NumberFormatter.FormatFloatPattern8(A_1.ᜍ()));
        this.ᜀ(A_0, text, false);
    }
}
