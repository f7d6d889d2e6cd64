/*
 * Builds the text and paragraph styles that chart title layout uses, starting from a render
 * context. The constructor creates a default text style from the context and derives a body style
 * set to 1.2 times the default's value. It also prepares a plain paragraph style and a
 * center-aligned one. The accessors hand back these same instances on every call, so every caller
 * shares them.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ChartTitleLayout
{
    private const int DefaultFontSize = 1000;

    private readonly ChartTextStyle defaultText;

    private readonly ChartTextStyle textBody;

    private readonly ChartFontStyle leftParagraph;

    private readonly ChartFontStyle centerParagraph;

    internal ChartTitleLayout(RenderContext context)
    {
        defaultText = CreateTextStyle(context.agua().oee(), context);
        textBody = new ChartTextStyle();
        textBody.agpi(defaultText);
        // The int cast truncates, so a default of 1000 gives 1200 and a default of 1001 gives
        // 1201.
        textBody.agpv(new Angle((int)(defaultText.agpx().GetValue() * 1.2)));
        textBody.agpj(true);
        leftParagraph = new ChartFontStyle();
        centerParagraph = new ChartFontStyle();
        centerParagraph.akgj(DmlTextAlignment.Center);
    }

    internal bool IsDefaultSize()
    {
        // True only when defaultText still reads DefaultFontSize after CreateTextStyle has applied
        // its local style onto the source's style.
        return DefaultText().agpx().GetValue() == DefaultFontSize;
    }

    internal ChartTextStyle DefaultText()
    {
        return defaultText;
    }

    internal ChartTextStyle TextBody()
    {
        return textBody;
    }

    internal ChartFontStyle LeftParagraph()
    {
        return leftParagraph;
    }

    internal ChartFontStyle CenterParagraph()
    {
        return centerParagraph;
    }

    private static ChartTextStyle CreateTextStyle(MeasureBox source, RenderContext context)
    {
        ChartTextStyle style = new ChartTextStyle();
        style.agpv(new Angle(DefaultFontSize));
        style.agpi(new DefaultLineFormat());
        style.agpp().lfy(context.agtx().__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(ThemeFont.MinorAscii));
        if (!StringUtil.aaxq(style.agpp().lfx()))
        {
            style.agpp().lfy("");
        }
        style.agpi(CreateFont(context));
        // The locally built style is applied to the source's style, or to a new empty one when
        // source is null. The returned object is what callers get, not the local style.
        ChartTextStyle result = ((source != null) ? source.apvz() : new ChartTextStyle());
        result.agpi(style);
        return result;
    }

    private static FontResource CreateFont(RenderContext context)
    {
        // The font is built from the item list at index 0. Index 0's modifier is appended to that
        // list only when one exists, and then the list is wrapped.
        IItemList items = context.agtw().ofr().GetFillColor(0);
        ColorModifier modifier = context.agtw().ofr().GetSeriesFormat(0);
        if (modifier != null)
        {
            items.Items().Add(modifier);
        }
        return new ChartItemWrapper(items);
    }
}
