using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Graphics;

#if LANVODEX_024_UNNAMED_INTERFACES // GraphicsState5: a pen description (name, width, colour as text), named by no compiled file; its colour formatter PdfRGBColor.awuj is held nowhere
internal class GraphicsState5
{
    private float width;

    private PdfRGBColor color = new PdfRGBColor(0, 0, 0);

    private string name = string.Empty;

    public string GetName()
    {
        return this.name;
    }

    public void SetName(string value)
    {
        if (this.name != value)
        {
            this.name = value;
        }
    }

    public float GetWidth()
    {
        return this.width;
    }

    public void SetWidth(float value)
    {
        if (this.width != value)
        {
            this.width = value;
        }
    }

    public PdfRGBColor GetColor()
    {
        return this.color;
    }

    public void SetColor(PdfRGBColor value)
    {
        if (this.color != value)
        {
            this.color = value;
        }
    }

    public override string ToString()
    {
        const int len = 14;
        string result;
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(PdfNamedAction.b("ál~crurYâ+âw\u007f\b\u001e#.á;Â£0Â£Â¢Ã¾Ã¸", len));
        stringBuilder.Append(this.GetName());
        stringBuilder.Append(PdfNamedAction.b("áe|~|wvzà1â(áßë£$Ã£\u007f\u0017\b/â(à\u001d\u001a", len));
        stringBuilder.Append(this.width.ToString());
        stringBuilder.Append(PdfNamedAction.b("á:{zuðãø¤wßë°@Ã­Ä¦âÇ¤wy\u000f\u001a", len));
        stringBuilder.Append(PdfNamedAction.b("áqusrrÃç§âdßë°Ï¤â8á9#%\na (â%6\u0017'\":>", len));
        stringBuilder.Append(PdfNamedAction.b("áuvqðãø¤wßë°@Ã­", len));
        stringBuilder.Append(this.color.awuj(PdfColorSpace.RGB, false));
        result = stringBuilder.ToString();
        return result;
    }
}
#endif

internal class ShapeColors
{
    internal static Color LightGreenColor;

    internal static Color DarkSeaGreenColor;

    internal static Color LightSeaGreenColor;

    internal static Color BlueColor;

    internal static Color RedColor;

    internal static Color GreenColor;

    static ShapeColors()
    {
        ShapeColors.LightGreenColor = Color.LightGreen;
        ShapeColors.DarkSeaGreenColor = Color.DarkSeaGreen;
        ShapeColors.LightSeaGreenColor = Color.LightSeaGreen;
        ShapeColors.BlueColor = Color.Blue;
        ShapeColors.RedColor = Color.Red;
        ShapeColors.GreenColor = Color.Green;
    }

    internal static void DrawRectangle(PageSizeItem page, RectangleF bounds, Color color)
    {
        LineShape shape = LineShape.__n1253e9373e781b7500266caa(bounds);
        shape.izr(new Pen2(ColorConverter.FromSystemColor(color)));
        page.Add3(shape);
    }
}

internal class NumberFormatter
{
    internal static CultureInfo Culture;

    internal static string FormatDecimal(float value)
    {
        return value.ToString(PdfNamedAction.b("ñà", 2), Culture);
    }

    internal static string FormatDecimalWithSuffix(float value)
    {
        return NumberFormatter.FormatDecimal(value) + PdfNamedAction.b("\u0015", 14);
    }

    internal static string FormatIntegerWithSuffix(int value)
    {
        return value + PdfNamedAction.b("Ã²", 7);
    }

    internal static string FormatDecimalWithOperator(float value)
    {
        return NumberFormatter.FormatDecimal(value) + PdfNamedAction.b("Ã²", 7);
    }

    internal static string FormatIntegerWithOperator(int value)
    {
        return value + PdfNamedAction.b("mn", 6);
    }

    public NumberFormatter()
    {
    }

    static NumberFormatter()
    {
        NumberFormatter.Culture = CultureInfo.CreateSpecificCulture(PdfNamedAction.b("=8<j\u000f \u001c", 11));
    }
}

#if LANVODEX_CSS_WORD_GROUP
internal class SettingsNode : PropertyBase
{
    private TwipsValue twips;

    private IntegerItem index;

    public override ActionInfo[] __n5feceb66ffc86f38d952786c()
    {
        const int len = 16;
        ArrayList arrayList = new ArrayList();
        arrayList.Add(new ActionInfo(PdfNamedAction.b("\u0012\u001b\u001f", len), (AttributeValue)this.twips));
        arrayList.Add(new ActionInfo(PdfNamedAction.b("ÞÓÕÌÍÌàÔÒÛßÐ", len), (AttributeValue)this.index));
        return (ActionInfo[])arrayList.ToArray(typeof(ActionInfo));
    }

    public override NamedActionItem[] GetChildren()
    {
        return new NamedActionItem[0];
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class IntegerItem : PropertyBase, AttributeValue
{
    private int value;

    internal IntegerItem()
    {
    }

    internal IntegerItem(int value)
    {
        this.value = value;
    }

    public int GetValue()
    {
        return this.value;
    }

    public void SetValue(int value)
    {
        this.value = value;
    }

    public override ActionInfo[] __n5feceb66ffc86f38d952786c()
    {
        return new ActionInfo[] { new ActionInfo(PdfNamedAction.b("Ã", 3), this.value.ToString()) };
    }

    public override NamedActionItem[] GetChildren()
    {
        return new NamedActionItem[0];
    }

    public override string ToString()
    {
        string result;
        result = this.value.ToString();
        return result;
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class CombineOperator : PropertyBase
{
    private IntegerItem number;

    private ToggleProperty firstToggle;

    private ToggleProperty secondToggle;

    private CombineOperator.WcombineType combineType = CombineOperator.WcombineType.NullValue;

    private CombineOperator.WcombineBracketsType bracketsType = CombineOperator.WcombineBracketsType.NullValue;

    public override ActionInfo[] __n5feceb66ffc86f38d952786c()
    {
        const int len = 19;
        ArrayList arrayList = new ArrayList();
        arrayList.Add(new ActionInfo(PdfNamedAction.b("\u000b7ÔÐ4wÔÄwÖ¢]uwuÊÉÏ....", len), (AttributeValue)this.number));
        arrayList.Add(new ActionInfo(PdfNamedAction.b("\u000bïÚôÓðÙðáBÍðäðÍéÔÙÔ", len), (Enum)this.combineType));
        arrayList.Add(new ActionInfo(PdfNamedAction.b("\u000bÐåÜÑÜÚÙÁÄÂÛÙÓàÆÖÛÙöÁÜÔ\u001e;3åÌÇÑå×ÛäÌ", len), (Enum)this.bracketsType));
        arrayList.Add(new ActionInfo(PdfNamedAction.b("\u0014b[wÑtãtvc6I+&-(å)É7-12+", len), (AttributeValue)this.firstToggle));
        arrayList.Add(new ActionInfo(PdfNamedAction.b("ÌÙÙãÙÕÞÃüÇÅÞÜÔ-itÃ\u007f#-12+", len), (AttributeValue)this.secondToggle));
        return (ActionInfo[])arrayList.ToArray(typeof(ActionInfo));
    }

    public override NamedActionItem[] GetChildren()
    {
        return new NamedActionItem[0];
    }

    public CombineOperator()
    {
    }

    internal enum WcombineType
    {
        [Description("lines")]
        Lines,
        [Description("letters")]
        Letters,
        [Description("null value")]
        NullValue
    }

    internal enum WcombineBracketsType
    {
        [Description("none")]
        None,
        [Description("round")]
        Round,
        [Description("square")]
        Square,
        [Description("angle")]
        Angle,
        [Description("curly")]
        Curly,
        [Description("null value")]
        NullValue
    }
}
#endif

internal class LabeledText : PropertyBase
{
    private string label;

    private string text;

    private string suffix;

    public string GetText()
    {
        return this.text;
    }

    public void SetText(string value)
    {
        this.text = value;
    }

    public string GetLabel()
    {
        return this.label;
    }

    public void SetLabel(string value)
    {
        this.label = value;
    }

    public string GetSuffix()
    {
        return this.suffix;
    }

    public void SetSuffix(string value)
    {
        this.suffix = value;
    }

    public override ActionInfo[] __n5feceb66ffc86f38d952786c()
    {
        const int len = 2;
        ActionInfo node;
        ArrayList arrayList = new ArrayList();
        if (this.text != null && this.text.Length > 0)
        {
            node = new ActionInfo(PdfNamedAction.b("mg\")", len), this.text);
            node.Title = PdfNamedAction.b("pqbpètuutÇÏ@Ö?ÄÉÊqz~", len);
            node.Name = PdfNamedAction.b("<:ocÆYWBBQSTÍÄ¦\u0003I{v", len);
            arrayList.Add(node);
        }
        else
        {
            node = new ActionInfo(PdfNamedAction.b("&^\u00045Q5QAC©", len), this.label);
            node.Name = "Ì";
            arrayList.Add(node);
        }
        arrayList.Add(new ActionInfo(PdfNamedAction.b("¢z¢¥wÿ)µs\u007f/ò*", len), PdfNamedAction.b("\u0003 \u001c\u001b\u001e!LA\u001e^&\u001d\f/\u0003\"!'$\u0013ÄÉÙË;Ö\u001c?Ð", len), this.suffix, ""));
        return (ActionInfo[])arrayList.ToArray(typeof(ActionInfo));
    }

    public override NamedActionItem[] GetChildren()
    {
        return new NamedActionItem[0];
    }

    public LabeledText()
    {
    }
}
