using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

// Part of the small PDF writer of 062 (ContentStreamWriter/PdfDocument2), which nothing constructs: not built (LanvoDex.Front.props).
#if LANVODEX_062_SMALL_WRITER
internal class TextContentWriter
{
    private const float ItalicSkew = 0.34906587f;
    private const float DefaultLineWidth = 0.5f;
    private static string[] keywords;
    private FontContext2 context;
    private ContentStreamWriter writer;
    private bool inTextObject;
    private bool runOpen;
    private PointF lineStart;
    private PointF currentPosition;
    private string showOperator;
    private float strokeWidth;

    private TextContentWriter()
    {
    }

    internal bool ContainsKeyword(string A_0)
    {
        int num = 11;
        string item = A_0.Replace(PdfNamedAction.DecryptString("᜔ᜑᜑᜓᜤ᜶ᜐ᜕ᜦᜉ᜖", num), "");
        item = A_0.Replace(PdfNamedAction.DecryptString("ᜡ᜵ᜐ᜘ᜥᜯ᜗ᜉᜉ᜙᜜", num), "");
        foreach (string str2 in keywords)
        {
            if (str2.Equals(item.ToLower()))
            {
                return true;
            }
        }
        return false;
    }

    internal TextContentWriter(FontContext2 A_0, ContentStreamWriter A_1)
    {
        context = A_0;
        writer = A_1;
    }

    internal void DrawElement(TextElement2 A_0)
    {
        int num = 16;
        if (A_0.Font.Style == FontStyle.Strikeout)
        {
            context.FontCache().SaveState(writer);
            context.FontCache().SetLineWidth(A_0.Font.Size / 25.4f, writer);
            writer.WriteFormatLine(PdfNamedAction.DecryptString("ᜭᜟᜏᜯᜄᜇ᜗ᜃ᜘᜙ᜥᜏᜰᜄᜱ", num), PdfStreamWriter.FormatColor(A_0.Brush().Color()), PdfNamedAction.DecryptString("ᜦᜌ᜶ᜀ᜜ᜒᜮᜪ᜷ᜌᜏᝄ᝛", num));
            writer.WriteFormatLine(PdfNamedAction.DecryptString("ᜣᜭ᜔ᜯᜧᜆ᜚᜴᜔ᜢᜒᜧ᜝᜚ᜩᜍ", num), PdfStreamWriter.FormatReal(A_0.X()), PdfStreamWriter.FormatReal(A_0.Y() - (A_0.TextSize().Height / 3f)));
            writer.WriteFormatLine(PdfNamedAction.DecryptString("ᜭᜟᜏᜯᜄᜇ᜗ᜃ᜘᜙ᜥᜏᜰᜄᜱ", num), PdfStreamWriter.FormatReal(A_0.X() + A_0.TextSize().Width), PdfStreamWriter.FormatReal(A_0.Y() - (A_0.TextSize().Height / 3f)));
            writer.WriteLine(PdfNamedAction.DecryptString("ᜎ᜖ᜢ᜖ᜫᜃ᜘᜙ᜥᜏᜰᜄᜱ", num));
            context.FontCache().RestoreState(writer);
        }
        BeginText();
        bool useCompositeFont = true;
        ScaledFont font = A_0.Font;
        FontBase3 pdfFont = context.Resources().GetFont(font.FamilyName, font.Style, useCompositeFont);
        strokeWidth = A_0.StrokeWidth();
        if (!A_0.IsSuperscript && !A_0.IsSubscript)
        {
            writer.WriteFormatLine(PdfNamedAction.DecryptString("ᜢᜮᜡᜣᜮ᜜᜷ᜌᜌᜮ", num), 0, PdfNamedAction.DecryptString("ᜠᜮ᜕᜶᜴᜜ᜰᜱᜬᜉᜬ", num));
        }
        SelectFont(pdfFont, font.Size);
        PositionText(pdfFont, A_0);
        bool outlined = !A_0.Pen().IsEmpty() || pdfFont.IsBold();
        if (outlined)
        {
            CloseTextRun();
            if (A_0.Brush().IsEmpty())
            {
                SetRenderingMode(1);
            }
            else
            {
                SetRenderingMode(2);
                context.FontCache().SetColor(A_0.Brush().Color(), false, writer);
            }
            if (!pdfFont.IsBold())
            {
                writer.WriteFormatLine(PdfNamedAction.DecryptString("ᜆᜡ᜕ᜏᜟ᜖ᜌᜧᜈᜉᜨᜯᜉᜨ", num), PdfStreamWriter.FormatReal(DefaultLineWidth));
                context.FontCache().SetColor(A_0.Pen().Color(), true, writer);
            }
            else
            {
                writer.WriteFormatLine(PdfNamedAction.DecryptString("ᜂ᜔ᜢᜭ᜖ᜬᜯᜡᜫᜬ᜖᜔", num), PdfStreamWriter.FormatReal(A_0.Font.Size / 30f));
                Color color = A_0.Brush().IsEmpty() ? A_0.Pen().Color() : A_0.Brush().Color();
                context.FontCache().SetColor(color, true, writer);
            }
        }
        else
        {
            if (inTextObject || context.FontCache().State().FillColor() != A_0.Brush().Color() || context.FontCache().State().RenderingMode() != 0)
            {
                CloseTextRun();
            }
            SetRenderingMode(0);
            context.FontCache().SetColor(A_0.Brush().Color(), false, writer);
        }
        if (A_0.IsSuperscript)
        {
            writer.WriteFormatLine(PdfNamedAction.DecryptString("ᜆᜡ᜕ᜏᜟ᜖ᜌᜧᜈᜉᜨᜯᜉᜨ", num), PdfStreamWriter.FormatReal(A_0.Font.Size * 0.1f), PdfNamedAction.DecryptString("ᜦᜌ᜶ᜀ᜜ᜒᜮᜪ᜷ᜌᜏᝄ᝛", num));
        }
        if (A_0.IsSubscript)
        {
            writer.WriteFormatLine(PdfNamedAction.DecryptString("ᜢᜮᜡᜣⅬ", num), PdfStreamWriter.FormatReal(A_0.Font.Size * 0.6f), PdfNamedAction.DecryptString("ᜦᜌ᜶ᜀ᜜ᜒᜮᜪ᜷ᜌᜏᝄ᝛", num));
        }
        WriteText(A_0, pdfFont, useCompositeFont);
        this.currentPosition.X += A_0.TextSize().Width;
        this.inTextObject = false;
        FinishElement();
    }

    internal void BeginText()
    {
        int num = 10;
        writer.WriteLine(PdfNamedAction.DecryptString("ᜱᜳ᜖ᜉᜎ᜴ᜤ᜶᜕ᜭᜧ᜵ᜠ᜞", num));
        this.inTextObject = true;
        this.showOperator = PdfNamedAction.DecryptString("ᜐᜤ᜶ᜂ᜔ᜤᜳ᜷ᜡᜇ᜗", num);
    }

    internal void FinishElement()
    {
        CloseTextRun();
        writer.WriteLine(PdfNamedAction.DecryptString("ᜱᜳ᜖ᜉᜎ᜴ᜥ᜵ᜳᜡᜓᜧ᜞𐠒", 9));
    }

    private void PositionText(FontBase3 A_0, TextElement2 A_1)
    {
        int num = 16;
        if (this.inTextObject || A_0.IsItalic() || context.FontCache().State().Settings().UseTextMatrix())
        {
            CloseTextRun();
            WriteTextMatrix(A_0, A_1);
            return;
        }
        if (A_1.Location() == this.currentPosition)
        {
            return;
        }
        CloseTextRun();
        PointF tf = A_1.Location();
        float x = tf.X - this.lineStart.X;
        PointF tf3 = A_1.Location();
        float y = tf3.Y - this.lineStart.Y;
        if (y == context.FontCache().State().Leading())
        {
            if (A_1.Location().X != this.lineStart.X)
            {
                writer.WriteFormatLine(PdfNamedAction.DecryptString("ᜰᜐᜅ᜜ᜣᜟ᜞ᜱᜲᜒ᜙᜶ᜦᜄ", num), PdfStreamWriter.FormatReal(x), PdfStreamWriter.FormatReal(-y));
            }
            else
            {
                this.showOperator = PdfNamedAction.DecryptString("ᜢ᜴᜜ᜧ᜛ᜭܿ⠿", num);
            }
        }
        else if (A_1.Location().X != this.lineStart.X)
        {
            writer.WriteFormatLine(PdfNamedAction.DecryptString("ᜰᜐᜅ᜜ᜣᜟ᜞ᜱᜲᜒ᜙᜶ᜦᜄ", num), PdfStreamWriter.FormatReal(x), PdfStreamWriter.FormatReal(-y));
            context.FontCache().State().SetLeading(y);
        }
        else
        {
            context.FontCache().SetLeading(y, writer);
            this.showOperator = PdfNamedAction.DecryptString("ᜢ᜴᜜ᜦᜌ᜶᜴ᜥᜏᜰᜄᜱ᜕ᜩᜏ", num);
        }
        this.lineStart = A_1.Location();
        this.currentPosition = A_1.Location();
    }

    private void SetRenderingMode(int A_0)
    {
        CloseTextRun();
        context.FontCache().SetRenderingMode(A_0, writer);
        context.FontCache().SetStrokeWidth(this.strokeWidth, writer);
    }

    private void SelectFont(FontBase3 A_0, float A_1)
    {
        CloseTextRun();
        context.FontCache().SetFont(A_0, A_1, writer);
    }

    private void WriteTextMatrix(FontBase3 A_0, TextElement2 A_1)
    {
        float num3 = 1f;
        float num2 = 0f;
        float num5 = A_0.IsItalic() ? ItalicSkew : 0f;
        float num6 = -1f;
        PointF tf = A_1.Location();
        float x = tf.X;
        PointF tf2 = A_1.Location();
        writer.WriteMatrix(num3, num2, num5, num6, x, tf2.Y, PdfNamedAction.DecryptString("ᜠᜪ᜶᜖ᜢ᜵ᜌ᜖ᜌᝄ᜗ᜧᜠ᜵᜴", 19));
        this.lineStart = A_1.Location();
        this.currentPosition = A_1.Location();
    }

    private void WriteText(TextElement2 A_0, FontBase3 A_1, bool A_2)
    {
        OpenTextRun();
        if (A_2)
        {
            WriteCompositeText(A_0, A_1 as UnicodeFont);
            return;
        }
        WriteSimpleText(A_0, A_1 as SimpleFont);
    }

    private void OpenTextRun()
    {
        if (this.runOpen)
        {
            return;
        }
        writer.WriteTextLine(PdfNamedAction.DecryptString("ᜢᜩ᜔ᜏᜟᜮᜫᜭᜢ᜜ᜂ᜴", 15));
        this.runOpen = true;
    }

    private void CloseTextRun()
    {
        int num = 10;
        if (this.runOpen)
        {
            writer.WriteFormatLine(PdfNamedAction.DecryptString("ᜎ᜖ᜢ᜖ᜫᜱ᜵⠿⠿䥤", num), this.showOperator);
            this.showOperator = PdfNamedAction.DecryptString("ᜒᜪᜪᜠᜳ᜚ᜦᜮ᜵ᜮᜠ᜵ᜒᜧ", num);
            this.runOpen = false;
        }
    }

    private void WriteSimpleText(TextElement2 A_0, SimpleFont A_1)
    {
        A_1.CollectChars(A_0.Text);
        writer.WriteRaw(A_0.Text);
    }

    private void WriteCompositeText(TextElement2 A_0, UnicodeFont A_1)
    {
        byte[] bytes = A_1.EncodeText(A_0.Text);
        writer.WriteRawBytes(bytes);
    }

    static TextContentWriter()
    {
        keywords = new string[0];
    }
}

internal class StringListWriter : StringCollection
{
    internal void WriteItems(PdfStreamWriter A_0)
    {
        int num = 16;
        A_0.WriteRaw(PdfNamedAction.DecryptString("ᜭᜦᜊᜡᜩᜦ᜕᜴᜞ᜰᜧᜊ", num));
        int i = 0;
        while (i < base.Count)
        {
            A_0.WriteRaw(base[i]);
            A_0.WriteRaw(PdfNamedAction.DecryptString("ᜭᜦᜊᜡᜩᜦ᜕᜴᜞ᜰᜧᜊ", num));
            i++;
        }
        A_0.WriteRaw(PdfNamedAction.DecryptString("ᜂᜩ᜔ᜢᜭ᜖ᜬᜯᜑᜫᜱ", num));
    }
}

internal class PdfPreset
{
    private string primary;
    private string secondary;
    private static readonly PdfPreset standard;
    private static readonly PdfPreset compact;
    private static readonly PdfPreset extended;
    private static readonly PdfPreset legacy;
    private static readonly PdfPreset blank;

    private PdfPreset()
    {
    }

    protected PdfPreset(string A_0, string A_1)
    {
        this.primary = A_0;
        this.secondary = A_1;
    }

    internal static PdfPreset Standard
    {
        get { return standard; }
    }

    internal static PdfPreset Compact
    {
        get { return compact; }
    }

    internal static PdfPreset Extended
    {
        get { return extended; }
    }

    internal static PdfPreset Legacy
    {
        get { return legacy; }
    }

    internal static PdfPreset Blank
    {
        get { return blank; }
    }

    internal string Primary
    {
        get { return this.primary; }
    }

    internal string Secondary
    {
        get { return this.secondary; }
    }

    static PdfPreset()
    {
        int num = 14;
        string text1 = PdfNamedAction.DecryptString("ᜠᜪ᜶᜕᜴ᜭᜯ᜕ᜦᜤᜫ᜔ᜂᜳᜠⴾ", num);
        standard = new PdfPreset(text1, text1);
        string text2 = PdfNamedAction.DecryptString("ᜣ᜕ᜯᜊᜓᜅ᜖᜕᜴ᜯᜫᜩᜭᜢ᜜ᜂ᜴", num);
        compact = new PdfPreset(text2, text2);
        string text3 = PdfNamedAction.DecryptString("ᜅ᜴ᜩᜃᜇ᜜ᜨᜋᜳᜟᜑᜥᜬᜢᜳ", num);
        extended = new PdfPreset(text3, text3);
        string text4 = PdfNamedAction.DecryptString("ᜱᜥᜰᜱᜳᜃᜢ᜴ᜡ᜜᜵ᜳᜭᜳᜂ᜝", num);
        legacy = new PdfPreset(text4, text4);
        blank = new PdfPreset(PdfNamedAction.DecryptString("ᜠᜪ᜶᜚ᜫᜮ᜕ᜡᜦ᜴ᜄ᜔ᜑᜢᜲᜠᜢ", num), string.Empty);
    }
}
#endif

internal struct RasterSize
{
    private int width;
    private int height;
    private byte depth;

    public int Width
    {
        get { return this.width; }
        set { this.width = value; }
    }

    public int Height
    {
        get { return this.height; }
        set { this.height = value; }
    }

    public byte Depth
    {
        get { return this.depth; }
        set { this.depth = value; }
    }
}

// Part of the small PDF writer of 062 (ContentStreamWriter/PdfDocument2), which nothing constructs: not built (LanvoDex.Front.props).
#if LANVODEX_062_SMALL_WRITER
internal class CcittFilter : StreamFilter
{
    private PdfImageCompressionCore compression;

    internal CcittFilter(PdfImageCompressionCore A_0)
    {
        this.compression = A_0;
    }

    internal override MemoryStream Encode(MemoryStream A_0)
    {
        return A_0;
    }

    internal override void WriteFilterName(CrossReferenceWriter A_0)
    {
        int num = 8;
        base.WriteFilterName(A_0);
        A_0.WriteTextLine(PdfNamedAction.DecryptString("ᜅᜳᜢᜣ᜗᜶ᜭᜦᜊᜡᜩᜦ᜕᜴", num));
        A_0.WriteInteger(PdfNamedAction.DecryptString("ᜰᜦ᜶᜕᜴᜔᜴μ᭨୸", num), this.GetEncodingMode());
        A_0.WriteInteger(PdfNamedAction.DecryptString("ᜥ᜕᜴᜙᜔᜛ணഅ", num), 173);
        A_0.WriteTextLine(PdfNamedAction.DecryptString("ᜑᜫᜱᜈ᜕ᜤᜭᜡᜳᜂ᜔ᜏ᜗᜕", num));
    }

    protected override StreamTransform CreateTransform(Stream A_0)
    {
        return null;
    }

    private int GetEncodingMode()
    {
        switch (this.compression)
        {
            case PdfImageCompressionCore.Ccitt3:
                return 0;

            case PdfImageCompressionCore.Ccitt4:
                return -1;

            default:
                throw new Exception(PdfNamedAction.DecryptString("ᜟ᜴᜕ᜫᜯᜭᜥ᜵ᜡ᜴ᜂ᜴᜛ᜡᜥᜐᜈ᜷ᜀᜳᜭᜰᜫ᜔᜔", 4));
        }
    }

    protected override string FilterName
    {
        get { return PdfNamedAction.DecryptString("ᜢᜮ᜔᜶ᜦᜳᜰ᜴ᜭᜰᜫᜮᜫ᜖ᜐᜬᜯᜓ", 14); }
    }
}
#endif
