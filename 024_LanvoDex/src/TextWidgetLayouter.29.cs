/*
 * Lays out a text widget's string across one or more PDF pages. The layout override first stores a
 * clone of the widget's string format in the stringFormat field. It then loops page by page: it
 * raises a begin-page event that may cancel or move the bounds, lays out the remaining text on the
 * current page, and raises an end-page event. The loop stops when the text is done, a page takes
 * nothing, one-page layout is set, or a handler cancels. The stringFormat field is read by the
 * drawing and bounds helpers and changed by ApplyFirstLineIndent, so each page's first-line indent
 * depends on how the previous page ended.
 */
using System;
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;

internal partial class TextWidgetLayouter : GridLayoutBase
{
    public TextWidgetLayouter(LanvoDex.Graphics.PdfTextWidget widget) : base(widget)
    {
    }

    /// <summary>
    /// Casts the element held by the base back to PdfTextWidget; the `as` cast gives null if it is
    /// another type.
    /// </summary>
    public PdfTextWidget Widget()
    {
        return gju() as LanvoDex.Graphics.PdfTextWidget;
    }

    protected override LanvoDex.Graphics.PdfLayoutResult __n5feceb66ffc86f38d952786c(LanvoDex.Graphics.PdfLayoutParams param)
    {
        if (null == param)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("58168B141B087B0313785A025B6A737674356A777A7F3C32452E2B38774D785A5F872801617F887E8C32418D3E7B528D3E855D8A538844AC4E856C8379447A7D7C516D3A351F4C77795A72650F307E7A543A4B362C1E1925130E030C6D383F16043D2A4C5E684449642D2F4627192FA3245D46203C1F5D5221BA24847C4DB7283C1C5D788E730B5D8C91813A622C904D6386665366A178879736481E435A8F982C9F1B739311886FA7907743B713956B648271A2184191A10F537E520192634283CAC791A66C66BD0F8B5B8F98A996C6D0797E17D148C0AA35EF2C2CE9E285DB87B11942C5AA1150E721DEED98FA32E7D2F158C2422007464BA430732548023C40C172F8524C546C127818A138B51D0F3028515D15E74F950FC13E9542F11E73C91F4DC53CA5022BD822392027B824A10A93343E6D86C441D839A45FB3D3388167F10791B73E3340F078ECF1B1E2C0C8FD40BA6AEFFDB9FF17F9FED691CAD224D106DE6291C1A80F5BC081A088D77DB9C39CF96CCC0BE623B28D22EE487892510E893245420CB92E6B5D1C38F908EEFB4814A8D43807DE72C4AEB6B4E2E13C95A9B2CB60E9F0A04F8D240248D94133373377556F25B78791B3C1B587F84FB314036552F2443B68161B5743BDB834B130F837F80017B9C23FECDA901BF53F58385127F1D57C61E9353EA541171B3A6902CC23E83CC5C301EA3864C655C5D0F96CA670A20D9F53DE159FE30CAD04FA5F28731E557E4C93000812462D0391AE38D9743C69E8888637E2C7ED3BD66980ACDFAAE7C401F321A564B5245A41957B3927BF71D3E83AAEC10CF3B26B6C036D5227B56BDCF20596EFF26386FB0048946A3B05F906FFEB2E4A62909F1CF5164E49DD77509B3722C3BAA373E94884E33949BEB5CD22B1EBED1E062D980E95AE6D7E97D18E04FA25C4E00FBE2B14854AE7C5994E4CC6F0AC011F2E326C4BEDA2E35A129F93F8086C05C1C8C9BFACBA26F3E1829E8D89AD57307A555BC3DC118EAB53A77F29F4D26A5451BBB702040C2A694E5ABC2325FF0A5145A2580A68B51E21717E5C8FA8A63B9257C402F484260AACE643CE59CE0D0B0DB06215CB9C22EBB5238F4E5DE320ACE46F13AD87F4408BAF7A02F574DF864E9F0A5A51D425C7CC6A58BC1A0E21F1B7C4F585BE4D6B4BF43BBB8F8ECB21EF67F121FBA1786141E4E41B353921EB7AE481969C88D7DCB9C560EBA145660FD794C68E80286659A9A24A8E8332779E", 3));

        // The field is reset on every call, to a clone of the widget's format or to null; with
        // null, ApplyFirstLineIndent does nothing.
        PdfStringFormat g_format = null;
        if (null != this.Widget().StringFormat)
        {
            g_format = this.Widget().StringFormat.Clone() as PdfStringFormat;
        }
        this.stringFormat = g_format;
        LanvoDex.PdfPageBase currentPage = param.Page;
        RectangleF currentBounds = param.Bounds;
        string remainder = this.Widget().Value;
        // The state starts with the first page and the full text, so a cancel on the very first
        // begin event still yields a result naming them.
        LayoutState state = default(LayoutState);
        state.gom = currentPage;
        state.gop = remainder;

        while (true)
        {
            // A begin handler can replace the bounds through the ref argument before this page is
            // laid out.
            bool cancel = this.RaiseBeginPageLayout(currentPage, ref currentBounds);
            EndTextPageLayoutEventArgs args = null;
            if (!cancel)
            {
                state = this.LayoutOnPage(remainder, currentPage, currentBounds, param);
                args = this.RaiseEndPageLayout(state);
                // Cancel from the end event only counts when one was raised; args stays null when
                // the widget doesn't raise it.
                cancel = args != null && args.Cancel;
            }
            // When the begin event cancels, state still holds the previous page's values and those
            // are returned.
            if (state.goo || cancel)
            {
                break;
            }
            // Pages after the first take their bounds from gju(param), not from the bounds first
            // passed in.
            currentBounds = gju(param);
            remainder = state.gop;
            // A NextPage set by an end handler takes priority over the page gjx supplies.
            if (args != null && args.NextPage != null)
            {
                currentPage = args.NextPage;
            }
            else
            {
                currentPage = gjx(currentPage);
            }
        }
        return this.CreateLayoutResult(state);
    }

    private PdfTextLayoutResult CreateLayoutResult(LayoutState state)
    {
        // Packs the page, the text bounds, the remaining text and the value from the last-line
        // canvas call into the result.
        return new PdfTextLayoutResult(state.gom, state.gon, state.gop, state.goq);
    }

    /// <summary>
    /// Lays out as much text as fits on one page, draws it, and sets goo to tell the caller whether
    /// to stop.
    /// </summary>
    private LayoutState LayoutOnPage(string text, PdfPageBase page, RectangleF bounds, PdfLayoutParams param)
    {
        if (text == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        if (page == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));
        if (param == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 0));

        // If nothing is drawn, gop keeps the full text, so the caller retries all of it on the
        // next page.
        LayoutState state = default(LayoutState);
        state.gop = text;
        state.gom = page;
        bounds = this.GetPaintBounds(page, bounds);
        // A negative height after GetPaintBounds means Y lies below the client area: with Y = 800
        // and a client height of 700 it is -100. In that case the text moves to the next page at
        // its top margin, with X, width and height kept.
        if (bounds.Height < 0f && !page.IsConvertFromXps)
        {
            page = gjx(page);
            PdfMargins margins = page.Section.PageSettings.Margins;
            state.gom = page;
            bounds = new RectangleF(bounds.X, margins.Top, bounds.Width, bounds.Height);
        }

        PdfStringLayouter layouter = new PdfStringLayouter();
        PdfStringLayoutResult result = layouter.amwb(text, this.Widget().Font, this.stringFormat, bounds, page.GetClientSize().Height);

        // Layout counts as finished when the layouter leaves no remainder, whether null or empty.
        bool finished = result.Remainder == null || result.Remainder.Length == 0;
        bool fitElementOnFirstPage = param.Format.Break == PdfLayoutBreakType.FitElement && page == param.Page;
        // Under FitElement, text that overflows the starting page is not drawn there; gop keeps
        // the whole text, so it is laid out again from the next page.
        bool skipDrawing = fitElementOnFirstPage && !finished;
        if (!skipDrawing && !result.Empty)
        {
            PdfCanvas canvas = page.Canvas;
            canvas.amob(result, this.Widget().Font, this.Widget().Pen, this.Widget().blt(), bounds, this.stringFormat);
            // The last line is read here because its type decides the first-line indent used on
            // the next page.
            LineInfo lastLine = result.Lines[result.LineCount - 1];
            state.goq = canvas.amob(result.LineCount - 1, result, this.Widget().Font, bounds, this.stringFormat);
            state.gon = this.GetTextBounds(page, bounds, result);
            state.gop = result.Remainder;
            this.ApplyFirstLineIndent(lastLine);
        }

        bool nothingFits;
        // An empty result ends layout, except under FitElement on the starting page, where the
        // text gets another try on the next page.
        if (!result.Empty)
        {
            nothingFits = false;
        }
        else if (param.Format.Break != PdfLayoutBreakType.FitElement)
        {
            nothingFits = true;
        }
        else
        {
            nothingFits = page != param.Page;
        }

        // OnePage layout stops after this page even when text is left; that text stays in gop for
        // the result.
        state.goo = finished || nothingFits || param.Format.Layout == PdfLayoutType.OnePage;
        return state;
    }

    private RectangleF GetPaintBounds(PdfPageBase page, RectangleF bounds)
    {
        if (page == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));

        SizeF clientSize = page.Canvas.ClientSize;
        // A height of 0 or less means fill down to the bottom of the client area: Y = 100 with a
        // client height of 700 gives 600.
        bounds.Height = bounds.Height > 0f ? bounds.Height : clientSize.Height - bounds.Y;
        return bounds;
    }

    private RectangleF GetTextBounds(PdfPageBase page, RectangleF bounds, PdfStringLayoutResult result)
    {
        if (page == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));
        if (result == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 11));

        SizeF actualSize = result.ActualSize;
        float x = bounds.X;
        float y = bounds.Y;
        // Width comes from the bounds when positive, else from the measured text; height is always
        // the measured height.
        float width = bounds.Width > 0f ? bounds.Width : actualSize.Width;
        float height = actualSize.Height;
        RectangleF textBounds = page.Canvas.amob(actualSize, bounds.X, bounds.Y, this.stringFormat);
        // For unsized bounds, X and Y come from the canvas's placement of the measured size, and
        // amog then adds a vertical offset.
        if (bounds.Width <= 0f)
        {
            x = textBounds.X;
        }
        if (bounds.Height <= 0f)
        {
            y = textBounds.Y;
        }
        float offset = page.Canvas.amog(actualSize.Height, bounds.Height, this.stringFormat);
        y += offset;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Returns null when the widget doesn't raise the event; the caller reads null as no cancel and
    /// no next page.
    /// </summary>
    private EndTextPageLayoutEventArgs RaiseEndPageLayout(LayoutState state)
    {
        EndTextPageLayoutEventArgs args = null;
        if (this.Widget().RaiseEndPageLayout)
        {
            PdfTextLayoutResult result = this.CreateLayoutResult(state);
            args = new EndTextPageLayoutEventArgs(result);
            this.Widget().bva(args);
        }
        return args;
    }

    private bool RaiseBeginPageLayout(PdfPageBase page, ref RectangleF bounds)
    {
        bool cancel = false;
        if (this.Widget().RaiseBeginPageLayout)
        {
            BeginPageLayoutEventArgs args = new BeginPageLayoutEventArgs(bounds, page);
            this.Widget().bva(args);
            cancel = args.Cancel;
            // The handler's Bounds is copied back even when it didn't change them.
            bounds = args.Bounds;
        }
        return cancel;
    }

    private void ApplyFirstLineIndent(LineInfo line)
    {
        if (this.stringFormat == null)
        {
            return;
        }
        // When the low bit of the last line's type is set, the next page's first line gets the
        // widget's own indent; otherwise it gets none.
        this.stringFormat.FirstLineIndent = ((int)line.LineType & 1) > 0 ? this.Widget().StringFormat.FirstLineIndent : 0f;
    }
}
