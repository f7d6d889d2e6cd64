/// <summary>
/// Draws the appearance of PDF form fields (text boxes, list boxes, check boxes, radio buttons and
/// plain frames) onto a PdfCanvas. Most public Draw methods first check their arguments, then read
/// bounds, brushes, border pen, border style and border width from a FieldPaintContext. They fill
/// the background, stroke the border and, for Beveled and Inset styles, paint two bevel polygons or
/// two arcs before drawing the text or glyph. Fixed white, black, gray and silver brushes, a
/// centered string format and a pen cache keyed by color and width are static and created on first
/// use, all under one lock on the pen cache dictionary; the drawing methods keep no other state
/// between calls.
/// </summary>
internal class FieldAppearanceRenderer
{
    /// <summary>
    /// Set on the first call to GetWhiteBrush and returned by every later call. The black, gray and
    /// silver fields below follow the same lazy pattern.
    /// </summary>
    private static LanvoDex.Graphics.PdfBrush whiteBrush;

    private static LanvoDex.Graphics.PdfBrush GetWhiteBrush()
    {
        LanvoDex.Graphics.PdfBrush result;
        // penCache is the single lock object for every lazily created static in this class, so the
        // null check and the assignment act as one step when several threads render at once.
        lock (FieldAppearanceRenderer.penCache)
        {
            if (FieldAppearanceRenderer.whiteBrush == null)
            {
                FieldAppearanceRenderer.whiteBrush = LanvoDex.Graphics.PdfBrushes.White;
            }
            result = FieldAppearanceRenderer.whiteBrush;
        }
        return result;
    }

    /// <summary>
    /// Used only for the top-left bevel of a pressed Inset check field.
    /// </summary>
    private static LanvoDex.Graphics.PdfBrush blackBrush;

    private static LanvoDex.Graphics.PdfBrush GetBlackBrush()
    {
        LanvoDex.Graphics.PdfBrush result;
        lock (FieldAppearanceRenderer.penCache)
        {
            if (FieldAppearanceRenderer.blackBrush == null)
            {
                FieldAppearanceRenderer.blackBrush = LanvoDex.Graphics.PdfBrushes.Black;
            }
            result = FieldAppearanceRenderer.blackBrush;
        }
        return result;
    }

    /// <summary>
    /// Paired with the silver brush for Inset fields: gray paints the top-left bevel and silver the
    /// bottom-right one.
    /// </summary>
    private static LanvoDex.Graphics.PdfBrush grayBrush;

    private static LanvoDex.Graphics.PdfBrush GetGrayBrush()
    {
        LanvoDex.Graphics.PdfBrush result;
        lock (FieldAppearanceRenderer.penCache)
        {
            if (FieldAppearanceRenderer.grayBrush == null)
            {
                FieldAppearanceRenderer.grayBrush = LanvoDex.Graphics.PdfBrushes.Gray;
            }
            result = FieldAppearanceRenderer.grayBrush;
        }
        return result;
    }

    private static LanvoDex.Graphics.PdfBrush silverBrush;

    private static LanvoDex.Graphics.PdfBrush GetSilverBrush()
    {
        LanvoDex.Graphics.PdfBrush result;
        lock (FieldAppearanceRenderer.penCache)
        {
            if (FieldAppearanceRenderer.silverBrush == null)
            {
                FieldAppearanceRenderer.silverBrush = LanvoDex.Graphics.PdfBrushes.Silver;
            }
            result = FieldAppearanceRenderer.silverBrush;
        }
        return result;
    }

    /// <summary>
    /// Maps a key built from a color and a width to a pen, so repeated bevel arcs with the same
    /// color and width reuse one PdfPen instance. The same dictionary also guards the lazy brush
    /// and format fields.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, LanvoDex.Graphics.PdfPen> penCache = new System.Collections.Generic.Dictionary<string, LanvoDex.Graphics.PdfPen>();

    /// <summary>
    /// Center and middle aligned format, used to place the check and radio glyphs in the middle of
    /// the field bounds.
    /// </summary>
    private static LanvoDex.Graphics.PdfStringFormat centeredFormat;

    private static LanvoDex.Graphics.PdfStringFormat GetCenteredFormat()
    {
        LanvoDex.Graphics.PdfStringFormat result;
        lock (FieldAppearanceRenderer.penCache)
        {
            // The body runs at most once, because the assignment leaves the field non-null.
            while (FieldAppearanceRenderer.centeredFormat == null)
            {
                FieldAppearanceRenderer.centeredFormat = new LanvoDex.Graphics.PdfStringFormat(LanvoDex.Graphics.PdfTextAlignment.Center, LanvoDex.Graphics.PdfVerticalAlignment.Middle);
            }
            result = FieldAppearanceRenderer.centeredFormat;
        }
        return result;
    }

    /// <summary>
    /// Paints the background, border and bevels through DrawFieldBackground, then draws the text
    /// over the whole field bounds with the caller's format. The rectangle is rebuilt from the
    /// bounds' location and size, so it covers the same area as the bounds.
    /// </summary>
    public static void DrawCenteredText(LanvoDex.Graphics.PdfCanvas canvas, FieldPaintContext context, string text, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfStringFormat format)
    {
        // All four checks run before anything is drawn, so a null argument leaves the canvas
        // untouched. format is not checked and is passed to DrawString as given.
        if (canvas == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("僃偅偺偡偫倓僯偮倯僽偷偵偽偹偠偬僩偸偠倍偤倷偋偷偭偵偝slm怹恾默慦戵怸怹恾文慨", 11));
        }
        if (context == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("僜偆倉偢偔偰偗偽偆偝偪偣倶偝偷偧偫偮偯偲偣恾戇慐戵怸三怹恾撣戵怸怹恾戵慜啞斾掉怹", 11));
        }
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("偼偔偔偬倄僤偝偼偨偲偆偑偳偆偖偝偦倗偙偝偭偹媯怹恾橂恾恾橂怸偿慠戵三恾恾怹", 11));
        }
        if (font == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("偼偉偔倓偓偡倄偙偧偮偲偪偽僻停偐偦偪偒倐偆偩偔偍偙椘恾旋傖恾怹恾零戵怸怹恾傖怹", 11));
        }
        FieldAppearanceRenderer.DrawFieldBackground(canvas, context);
        canvas.DrawString(text, font, context.GetForeBrush(), new System.Drawing.RectangleF(new System.Drawing.PointF(context.GetBounds().X, context.GetBounds().Y), context.GetBounds().Size), format);
    }

    /// <summary>
    /// Unlike DrawCenteredText, this paints its own background: Inset fields are filled with the
    /// shadow brush and every other style with the back brush. The order is fill, border, text and
    /// then bevels, so the bevels are painted over any text that reaches the edges.
    /// </summary>
    public static void DrawFieldText(LanvoDex.Graphics.PdfCanvas canvas, FieldPaintContext context, string text, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfStringFormat format)
    {
        if (canvas == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("傿僞偵偖偍偙偄偐偠偱偽僻停偐倐倄偣怹恾崙怸怹偿戵三恾恾怹恾崬畛戵怸怹", 4));
        }
        if (context == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("偛偳偋偔偤健偢偟倕偅偧偫倘倬偩偭倷僱偱偳偏偼偽怹佉恾摇文怸洬筷傖偢恾怹恾摇", 4));
        }
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 4));
        }
        if (font == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("偨偧偵偞偦僩偓倍偤倣傶偽怹椬怹恾零慄怸恾恾旋怹恾倵倄倪倎偝偼偒偠偽偛偣偘偟偣旋偠戵傖怸恾怹", 4));
        }
        if (context.GetBorderStyle() != LanvoDex.Fields.PdfBorderStyle.Inset)
        {
            canvas.DrawRectangle(context.GetBackBrush(), context.GetBounds());
        }
        else
        {
            canvas.DrawRectangle(context.GetShadowBrush(), context.GetBounds());
        }
        FieldAppearanceRenderer.DrawBorder(canvas, context.GetBounds(), context.GetBorderPen(), context.GetBorderStyle(), context.GetBorderWidth());
        // The text rectangle starts at (borderWidth, borderWidth) whatever the bounds location is,
        // and shrinks by one border width in each dimension. For example, bounds 100×20 with
        // border width 1 give the rectangle (1, 1, 99, 19).
        canvas.DrawString(text, font, context.GetForeBrush(), new System.Drawing.RectangleF(context.GetBorderWidth(), context.GetBorderWidth(), context.GetBounds().Width - context.GetBorderWidth(), context.GetBounds().Height - context.GetBorderWidth()), format);
        // Beveled fields get a shadow top-left bevel and a white bottom-right bevel. Inset fields
        // get gray top-left and silver bottom-right.
        switch (context.GetBorderStyle())
        {
            case LanvoDex.Fields.PdfBorderStyle.Beveled:
                FieldAppearanceRenderer.DrawTopLeftBevel(canvas, context.GetBounds(), context.GetBorderWidth(), context.GetShadowBrush());
                FieldAppearanceRenderer.DrawBottomRightBevel(canvas, context.GetBounds(), context.GetBorderWidth(), FieldAppearanceRenderer.GetWhiteBrush());
                return;
            case LanvoDex.Fields.PdfBorderStyle.Inset:
                FieldAppearanceRenderer.DrawTopLeftBevel(canvas, context.GetBounds(), context.GetBorderWidth(), FieldAppearanceRenderer.GetGrayBrush());
                FieldAppearanceRenderer.DrawBottomRightBevel(canvas, context.GetBounds(), context.GetBorderWidth(), FieldAppearanceRenderer.GetSilverBrush());
                return;
        }
        // Reached for every style other than Beveled and Inset. These styles get only a top-left
        // bevel in the shadow brush.
        FieldAppearanceRenderer.DrawTopLeftBevel(canvas, context.GetBounds(), context.GetBorderWidth(), context.GetShadowBrush());
    }

    /// <summary>
    /// Draws the background, narrows the text area horizontally, optionally shifts it by a baseline
    /// offset, and rotates the drawing when the field has a positive rotation angle and the page
    /// qualifies. reserved is not read anywhere in the body.
    /// </summary>
    public static void DrawStyledText(LanvoDex.Graphics.PdfCanvas canvas, FieldPaintContext context, string text, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfStringFormat format, bool applyBaselineOffset, bool reserved)
    {
        if (canvas == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("偗傿偐偝偞偡偖僴倖停偆倊偙偗僱偰係怹佨弿偼佨恾傪布係怹傗弼怹傗弿恾怹偛偙僟倆偫偀傶怹", 18));
        }
        if (context == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("僤倄倪億慫怸恾戵恾戵恾宑弿戵恾戵怹横戧戸戤暥戫戲戣戧戉戨傼偙倸偫偄偫偐偭偸偠偘偫", 18));
        }
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("偨億僫偄停偪偉倃偩偔偗倒惛戼戻戲戵戳戩戻戰戵戱戞嫛奜怹偤傻偩偲偧偡僪偨偦偝偗", 18));
        }
        if (font == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("僤僢偮倵偫偖偝億僫倍偢借偆偡偟傽偡偵僱傴姩姓慓慘戲戠忀弾恾怹恾僮偬偫倱偠偒偫偠偡偔偭偙", 18));
        }
        FieldAppearanceRenderer.DrawFieldBackground(canvas, context);
        System.Drawing.RectangleF rectangleF = context.GetBounds();
        // The left edge moves in by 4 border widths and the width shrinks by 8 for Beveled and
        // Inset styles, or by 2 and 4 for other styles. The vertical extent is unchanged. For
        // example, X = 10, width 100, border 2 and Beveled give X = 18 and width 84.
        if (context.GetBorderStyle() == LanvoDex.Fields.PdfBorderStyle.Beveled || context.GetBorderStyle() == LanvoDex.Fields.PdfBorderStyle.Inset)
        {
            rectangleF.X = rectangleF.X + 4f * context.GetBorderWidth();
            rectangleF.Width = rectangleF.Width - 8f * context.GetBorderWidth();
        }
        else
        {
            rectangleF.X = rectangleF.X + 2f * context.GetBorderWidth();
            rectangleF.Width = rectangleF.Width - 4f * context.GetBorderWidth();
        }
        // The line height is format.LineSpacing, or font.Height when format is null or the spacing
        // is 0. For subscript the offset is lineHeight − (font.Height + descent); otherwise it is
        // lineHeight − ascent.
        if (applyBaselineOffset)
        {
            float lineHeight;
            if (format == null || format.LineSpacing == 0f)
            {
                lineHeight = font.Height;
            }
            else
            {
                lineHeight = format.LineSpacing;
            }
            bool isSubScript = format != null && format.SubSuperScript == LanvoDex.Graphics.PdfSubSuperScript.SubScript;
            float ascent = font.Metrics.GetAscent(format);
            float descent = font.Metrics.GetDescent(format);
            float offset;
            if (isSubScript)
            {
                offset = lineHeight - (font.Height + descent);
            }
            else
            {
                offset = lineHeight - ascent;
            }
            // A rectangle away from the origin moves up by the offset. At the origin, Y becomes
            // +offset instead. For example, lineHeight 12 and ascent 9 give offset 3, so Y = 50
            // becomes 47, while a rectangle at (0,0) ends with Y = 3. The origin case needs X = 0
            // after the horizontal inset, so the border width must be 0 and bounds.X must be 0.
            if (rectangleF.Location != System.Drawing.PointF.Empty)
            {
                rectangleF.Y -= offset;
            }
            else
            {
                rectangleF.Y = -(rectangleF.Y - offset);
            }
        }
        // Rotation applies only when the canvas has both a layer and a page and the named entry is
        // found, either on the page dictionary itself or on the dictionary its entry resolves to.
        // entryDictionary stays null when the name is found directly on the page dictionary, and
        // only then do the manual coordinate swaps below run.
        bool hasPageEntry = false;
        PdfObjectDictionary entryDictionary = null;
        if (canvas.Layer != null && canvas.Page != null)
        {
            if (canvas.Page.Dictionary.ContainsName(LanvoDex.Actions.PdfNamedAction.DecryptString("偠偈偶偯偰偣偩偯偝偢偤偵偗偅偈橂文恾恾怹抎恾起恾檤恾远塖橂怬瑣擣恾恾恾恾恾恾恾", 18)))
            {
                hasPageEntry = true;
            }
            else
            {
                entryDictionary = (canvas.Page.Dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("偠偈偶偯偰偣偩偯偝偢偤偵偗偅偈橂文恾恾怹抎恾起恾檤恾远塖橂怬瑣擣恾恾恾恾恾恾恾", 18)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                if (entryDictionary != null && entryDictionary.ContainsName(LanvoDex.Actions.PdfNamedAction.DecryptString("偠偈偶偯偰偣偩偯偝偢偤偵偗偅偈橂文恾恾怹抎恾起恾檤恾远塖橂怬瑣擣恾恾恾恾恾恾恾", 18)))
                {
                    hasPageEntry = true;
                }
            }
        }
        // Saves the graphics state, remaps the rectangle and translates the origin for 90, 180 or
        // 270 degrees, then rotates by the negative angle. Any other positive angle gets only the
        // rotation. Example for 90 degrees on a canvas 800 high with rect (10, 20, 100, 15): X =
        // 800 − 35 = 765, Y = 10, W = 15, H = 100.
        if (context.GetRotationAngle() > 0 && hasPageEntry)
        {
            LanvoDex.Graphics.PdfGraphicsState state = canvas.Save();
            if (context.GetRotationAngle() == 90 && entryDictionary == null)
            {
                float x = rectangleF.X;
                rectangleF.X = canvas.Size.Height - (rectangleF.Y + rectangleF.Height);
                rectangleF.Y = x;
                float height = rectangleF.Height;
                rectangleF.Height = rectangleF.Width;
                rectangleF.Width = height;
                canvas.TranslateTransform(0f, canvas.Size.Height);
            }
            if (context.GetRotationAngle() == 180 && entryDictionary == null)
            {
                rectangleF.X = canvas.Size.Width - (rectangleF.X + rectangleF.Width);
                rectangleF.Y = canvas.Size.Height - (rectangleF.Y + rectangleF.Height);
                canvas.TranslateTransform(canvas.Size.Width, canvas.Size.Height);
            }
            if (context.GetRotationAngle() == 270 && entryDictionary == null)
            {
                float x = rectangleF.X;
                float y = rectangleF.Y;
                rectangleF.X = y;
                rectangleF.Y = canvas.Size.Width - (x + rectangleF.Width);
                float height = rectangleF.Height;
                rectangleF.Height = rectangleF.Width;
                rectangleF.Width = height;
                canvas.TranslateTransform(canvas.Size.Width, 0f);
            }
            canvas.RotateTransform(-context.GetRotationAngle());
            canvas.DrawString(text, font, context.GetForeBrush(), rectangleF, format);
            // Restoring the saved state keeps the translation and rotation from affecting later
            // drawing on the same canvas.
            canvas.Restore(state);
            return;
        }
        // Unrotated path: the text goes into the adjusted rectangle directly.
        canvas.DrawString(text, font, context.GetForeBrush(), rectangleF, format);
    }

    /// <summary>
    /// Draws every item as one row, stacked from the top of the field. Selected rows get a filled
    /// highlight and their text is drawn with a fixed contrasting brush instead of the fore brush.
    /// </summary>
    public static void DrawListItems(LanvoDex.Graphics.PdfCanvas canvas, FieldPaintContext context, LanvoDex.Fields.PdfListFieldItemCollection items, int[] selectedIndices, LanvoDex.Graphics.PdfFontBase font, LanvoDex.Graphics.PdfStringFormat format)
    {
        if (canvas == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("傹偵僼偵僣偊億傾偨偖偛偨偒倆偵戢奱弔怹佨偮偗傪弉怹傗弌恾怹朞恾布措恾檞恾怹傖戲怸私恾恾怹榐", 14));
        }
        if (context == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("倸偟偻倢偐倨偝偪偵偏偮偺傦傒傼偹偓偨偝怹恾暥戝佨戝佨戫斄恾橙恾恾恾昄斄戝暥戜弔寎傖傚傕傔傓佪", 14));
        }
        if (items == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("偑偸偄僪偞僸偼偼偓椔恾弲恾朞恾期恾偮檙斔恾弐恾椔恾期恾戵偛僻偠偳偩僲偛偔偠僟偠怹傖", 14));
        }
        if (font == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("偀傯偰偯偭偣傮偐傾偗偼做昀戠偲布戠布戤布戧做昄戨戝戵戧戔恾戠戚暥戤戶戝戫做昅斑恾戲戝昅斑恾戠偐偠偩偡偶偨偑偗偼怹傖", 14));
        }
        // The background is painted once before the rows; the clip is set per row further down.
        FieldAppearanceRenderer.DrawFieldBackground(canvas, context);
        int count = items.Count;
        for (int i = 0; i < count; i++)
        {
            LanvoDex.Fields.PdfListFieldItem pdfListFieldItem = items[i];
            System.Drawing.PointF point = System.Drawing.PointF.Empty;
            float num = context.GetBorderWidth();
            float num2 = 2f * num;
            bool hasBevel = context.GetBorderStyle() == LanvoDex.Fields.PdfBorderStyle.Inset || context.GetBorderStyle() == LanvoDex.Fields.PdfBorderStyle.Beveled;
            if (hasBevel)
            {
                point.X = 2f * num2;
                // Rows step by font.Size plus one border width. Example with border 1 and font
                // size 10: bevelled rows start at X = 4 with row 0 at Y = 2 and row 1 at Y = 13;
                // other styles start at X = 2 with Y = 1 and Y = 12.
                point.Y = (float)(i + 2) * num + font.Size * (float)i;
            }
            else
            {
                point.X = num2;
                point.Y = (float)(i + 1) * num + font.Size * (float)i;
            }
            LanvoDex.Graphics.PdfBrush brush = context.GetForeBrush();
            System.Drawing.RectangleF bounds = context.GetBounds();
            // num3 is the bounds width minus two border widths. It is the basis for both the
            // highlight width and the text width.
            float num3 = bounds.Width - num2;
            System.Drawing.RectangleF rectangleF = bounds;
            if (hasBevel)
            {
                rectangleF.Height -= num2;
            }
            else
            {
                rectangleF.Height -= num;
            }
            // Each row is clipped to the bounds with the bottom border height removed (two widths
            // when bevelled, one otherwise), so rows that run past the bottom are cut off.
            canvas.SetClip(rectangleF, LanvoDex.Graphics.PdfFillMode.Winding);
            bool selected = false;
            // Linear scan, so a duplicate index just sets the flag again. selectedIndices must not
            // be null, because reading Length on a null array throws.
            for (int j = 0; j < selectedIndices.Length; j++)
            {
                if (selectedIndices[j] == i)
                {
                    selected = true;
                }
            }
            if (selected)
            {
                // The highlight starts one border width inside the left edge, or two when
                // bevelled. For bevelled styles it also narrows by two more widths. Example:
                // bounds X 0, width 100, border 1 and bevelled give highlight X = 2 and width 96.
                float highlightX = bounds.X + num;
                if (hasBevel)
                {
                    highlightX += num;
                    num3 -= num2;
                }
                // The first brush fills the highlight at font.Height tall. The second replaces the
                // fore brush for this row's text only.
                brush = new LanvoDex.Graphics.PdfSolidBrush(new LanvoDex.Graphics.PdfRGBColor(255, 51, 153, 255));
                canvas.DrawRectangle(brush, highlightX, point.Y, num3, font.Height);
                brush = new LanvoDex.Graphics.PdfSolidBrush(new LanvoDex.Graphics.PdfRGBColor(255, 255, 255, 255));
            }
            string text;
            // Items without display text show their value instead.
            if (pdfListFieldItem.Text != null)
            {
                text = pdfListFieldItem.Text;
            }
            else
            {
                text = pdfListFieldItem.Value;
            }
            // The text width is num3 minus the row's X start, so text stops short of the right
            // border.
            canvas.DrawString(text, font, brush, new System.Drawing.RectangleF(point.X, point.Y, num3 - point.X, font.Height), format);
        }
    }

    /// <summary>
    /// Passing a null font makes DrawCheckFieldWithFont size a ZapfDingbats font from the field
    /// height.
    /// </summary>
    public static void DrawCheckField(LanvoDex.Graphics.PdfCanvas canvas, FieldPaintContext context, string text, LanvoDex.Fields.PdfCheckFieldState state)
    {
        FieldAppearanceRenderer.DrawCheckFieldWithFont(canvas, context, text, state, null);
    }

    /// <summary>
    /// Fills the box according to the state, draws the border and the state-dependent bevels, then
    /// draws the glyph text only when the state is checked.
    /// </summary>
    public static void DrawCheckFieldWithFont(LanvoDex.Graphics.PdfCanvas canvas, FieldPaintContext context, string text, LanvoDex.Fields.PdfCheckFieldState state, LanvoDex.Graphics.PdfFontBase font)
    {
        if (canvas == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("僜傷傏傖傼僄傲偋偞僺傾偞倎偅偳倴偛倢偟倹受慪怹恾恾戟戴戯恾恾戡戸戨戞戲恾戧戦戜戢戰戠恾怹恾偩偲倨怸戴恾怹恾戀戴戯恾恾戡戸戨戞戲恾戧戦戜戢戰戠恾怹", 19));
        }
        if (context == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("偙倵佉怹恾宪怸戟戴恾戯恾恾戡戸戨戞戲恾戧戦戜戢戰戠恾怹恾乯恾怹恾戲戫戱戺戰戝怬戴戯恾恾戡戸戨戞戲恾戧戦戜戢戰戠戯戠恾傹", 19));
        }
        if (text == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19));
        }
        // Unpressed states fill with the back brush. Pressed states fill with the shadow brush,
        // except for Beveled and Underline, which keep the back brush. A state value outside these
        // four fills nothing.
        switch (state)
        {
            case LanvoDex.Fields.PdfCheckFieldState.Unchecked:
            case LanvoDex.Fields.PdfCheckFieldState.Checked:
                canvas.DrawRectangle(context.GetBackBrush(), context.GetBounds());
                break;
            case LanvoDex.Fields.PdfCheckFieldState.PressedUnchecked:
            case LanvoDex.Fields.PdfCheckFieldState.PressedChecked:
                if (context.GetBorderStyle() == LanvoDex.Fields.PdfBorderStyle.Beveled || context.GetBorderStyle() == LanvoDex.Fields.PdfBorderStyle.Underline)
                {
                    canvas.DrawRectangle(context.GetBackBrush(), context.GetBounds());
                }
                else
                {
                    canvas.DrawRectangle(context.GetShadowBrush(), context.GetBounds());
                }
                break;
        }
        FieldAppearanceRenderer.DrawBorder(canvas, context.GetBounds(), context.GetBorderPen(), context.GetBorderStyle(), context.GetBorderWidth());
        // Pressed Beveled boxes swap the unpressed bevel colors (shadow top-left, white
        // bottom-right). Pressed Inset boxes use black and white instead of gray and silver. Other
        // styles get no bevel in any state.
        if (state == LanvoDex.Fields.PdfCheckFieldState.PressedChecked || state == LanvoDex.Fields.PdfCheckFieldState.PressedUnchecked)
        {
            switch (context.GetBorderStyle())
            {
                case LanvoDex.Fields.PdfBorderStyle.Beveled:
                    FieldAppearanceRenderer.DrawTopLeftBevel(canvas, context.GetBounds(), context.GetBorderWidth(), context.GetShadowBrush());
                    FieldAppearanceRenderer.DrawBottomRightBevel(canvas, context.GetBounds(), context.GetBorderWidth(), FieldAppearanceRenderer.GetWhiteBrush());
                    break;
                case LanvoDex.Fields.PdfBorderStyle.Inset:
                    FieldAppearanceRenderer.DrawTopLeftBevel(canvas, context.GetBounds(), context.GetBorderWidth(), FieldAppearanceRenderer.GetBlackBrush());
                    FieldAppearanceRenderer.DrawBottomRightBevel(canvas, context.GetBounds(), context.GetBorderWidth(), FieldAppearanceRenderer.GetWhiteBrush());
                    break;
            }
        }
        else
        {
            switch (context.GetBorderStyle())
            {
                case LanvoDex.Fields.PdfBorderStyle.Beveled:
                    FieldAppearanceRenderer.DrawTopLeftBevel(canvas, context.GetBounds(), context.GetBorderWidth(), FieldAppearanceRenderer.GetWhiteBrush());
                    FieldAppearanceRenderer.DrawBottomRightBevel(canvas, context.GetBounds(), context.GetBorderWidth(), context.GetShadowBrush());
                    break;
                case LanvoDex.Fields.PdfBorderStyle.Inset:
                    FieldAppearanceRenderer.DrawTopLeftBevel(canvas, context.GetBounds(), context.GetBorderWidth(), FieldAppearanceRenderer.GetGrayBrush());
                    FieldAppearanceRenderer.DrawBottomRightBevel(canvas, context.GetBounds(), context.GetBorderWidth(), FieldAppearanceRenderer.GetSilverBrush());
                    break;
            }
        }
        // Only Checked and PressedChecked draw the text, which is expected to be the glyph string
        // rendered in the given or default font.
        if (state == LanvoDex.Fields.PdfCheckFieldState.Checked || state == LanvoDex.Fields.PdfCheckFieldState.PressedChecked)
        {
            if (font == null)
            {
                // The default size is 40% of the field height, truncated to an integer. A height
                // of 20 gives 8; heights below 2.5 give 0.
                int size = (int)(context.GetBounds().Height * 0.4);
                font = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, size);
            }
            canvas.DrawString(text, font, context.GetForeBrush(), context.GetBounds(), FieldAppearanceRenderer.GetCenteredFormat());
        }
    }

    /// <summary>
    /// Paints only the background, border and bevels, with no content.
    /// </summary>
    public static void DrawFieldFrame(LanvoDex.Graphics.PdfCanvas canvas, FieldPaintContext context)
    {
        if (canvas == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("戦慛佨戣戸戲埴戤戲戠戤戚戙戩戣戶戣戲戡戰戣戙戢戣戠戶戧戠戜戤埴戲戱戣戙戣戠戤戧戥戣戩都戠戙戥戣戙戠戶戫戤戤戡戫戠埴戲戤戱戄戙戡戩戡慀", 10));
        }
        if (context == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("戦慛佨戣戸戲埴戤戲戠戤戚戙戩戣戶戣戲戡戰戣戙戢戣戠戶戧戠戜戤埴戲戱戣戙戣戠戤戧戥戣戩都戠戙戥戣戙戠戶戫戤戤戡戫戠埴戲戤戲戚戠戣戠戚戧戦戠戧戡慀", 10));
        }
        FieldAppearanceRenderer.DrawFieldBackground(canvas, context);
    }

    /// <summary>
    /// Round counterpart of DrawCheckFieldWithFont. It fills an ellipse according to the state,
    /// draws a round border and arc bevels, then draws the glyph only when checked. This method
    /// performs no argument checks.
    /// </summary>
    public static void DrawRadioField(LanvoDex.Graphics.PdfCanvas canvas, FieldPaintContext context, string text, LanvoDex.Fields.PdfCheckFieldState state)
    {
        switch (state)
        {
            case LanvoDex.Fields.PdfCheckFieldState.Unchecked:
            case LanvoDex.Fields.PdfCheckFieldState.Checked:
                canvas.DrawEllipse(context.GetBackBrush(), context.GetBounds());
                break;
            case LanvoDex.Fields.PdfCheckFieldState.PressedUnchecked:
            case LanvoDex.Fields.PdfCheckFieldState.PressedChecked:
                if (context.GetBorderStyle() == LanvoDex.Fields.PdfBorderStyle.Beveled || context.GetBorderStyle() == LanvoDex.Fields.PdfBorderStyle.Underline)
                {
                    canvas.DrawEllipse(context.GetBackBrush(), context.GetBounds());
                }
                else
                {
                    canvas.DrawEllipse(context.GetShadowBrush(), context.GetBounds());
                }
                break;
        }
        FieldAppearanceRenderer.DrawRoundBorder(canvas, context.GetBounds(), context.GetBorderPen(), context.GetBorderWidth());
        FieldAppearanceRenderer.DrawRoundBevel(canvas, context, state);
        if (state != LanvoDex.Fields.PdfCheckFieldState.Checked && state != LanvoDex.Fields.PdfCheckFieldState.PressedChecked)
        {
            return;
        }
        float num;
        LanvoDex.Fields.PdfBorderStyle pdfBorderStyle = context.GetBorderStyle();
        if (pdfBorderStyle == LanvoDex.Fields.PdfBorderStyle.Beveled || pdfBorderStyle == LanvoDex.Fields.PdfBorderStyle.Inset)
        {
            // The glyph size is the height left inside the border, divided by 1.5. Example with
            // height 20 and border 1: Beveled or Inset give (20 − 4) / 1.5 ≈ 10.67, and other
            // styles give (20 − 2) / 1.5 = 12.
            num = (context.GetBounds().Height - 4f * context.GetBorderWidth()) / 1.5f;
        }
        else
        {
            num = (context.GetBounds().Height - 2f * context.GetBorderWidth()) / 1.5f;
        }
        // Empty bounds force a zero-size font, so no visible glyph is drawn.
        if (context.GetBounds() == System.Drawing.RectangleF.Empty)
        {
            num = 0f;
        }
        LanvoDex.Graphics.PdfFontBase pdfFontBase = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.ZapfDingbats, num);
        canvas.DrawString(text, pdfFontBase, context.GetForeBrush(), context.GetBounds(), FieldAppearanceRenderer.GetCenteredFormat());
    }

    /// <summary>
    /// Paints the background, border and bevels through DrawFieldBackground.
    /// </summary>
    public static void ApplyBorderInset(LanvoDex.Graphics.PdfCanvas canvas, FieldPaintContext context)
    {
        if (canvas == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("傼偍偐偠戴儀儏偑傗僇倉偙偍偞倔償戯戙戣", 4));
        }
        if (context == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("倖僺倄偊偑椀文椀乯默祒乯椀乯僵傸倪", 4));
        }
        FieldAppearanceRenderer.DrawFieldBackground(canvas, context);
        System.Drawing.RectangleF rectangleF = context.GetBounds();
        if (context.GetBorderStyle() == LanvoDex.Fields.PdfBorderStyle.Beveled || context.GetBorderStyle() == LanvoDex.Fields.PdfBorderStyle.Inset)
        {
            rectangleF.X += 4f * context.GetBorderWidth();
            rectangleF.Width -= 8f * context.GetBorderWidth();
            return;
        }
        rectangleF.X += 2f * context.GetBorderWidth();
        rectangleF.Width -= 4f * context.GetBorderWidth();
    }

    /// <summary>
    /// Draws nothing when the pen is null, the width is not positive (the negated test also rejects
    /// NaN), or the pen color is empty.
    /// </summary>
    private static void DrawBorder(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfPen pen, LanvoDex.Fields.PdfBorderStyle style, float width)
    {
        if (pen == null || !(width > 0f))
        {
            return;
        }
        LanvoDex.Graphics.PdfRGBColor color = pen.Color;
        if (color.IsEmpty)
        {
            return;
        }
        // The stroke is centered on a rectangle inset by half the width, so its outer edge lies on
        // the bounds. Example: bounds (0, 0, 100, 20) with width 2 give (1, 1, 98, 18). Underline
        // instead draws one horizontal line across the full width, half a width above the bottom.
        if (style != LanvoDex.Fields.PdfBorderStyle.Underline)
        {
            System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(bounds.X + width / 2f, bounds.Y + width / 2f, bounds.Width - width, bounds.Height - width);
            canvas.DrawRectangle(pen, rectangleF);
            return;
        }
        canvas.DrawLine(pen, bounds.X, bounds.Y + bounds.Height - width / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height - width / 2f);
    }

    /// <summary>
    /// Strokes an ellipse inset by half the pen width, matching DrawBorder's rectangle. Empty
    /// bounds draw nothing.
    /// </summary>
    private static void DrawRoundBorder(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds, LanvoDex.Graphics.PdfPen pen, float width)
    {
        System.Drawing.RectangleF rectangleF = bounds;
        if (rectangleF != System.Drawing.RectangleF.Empty)
        {
            rectangleF = new System.Drawing.RectangleF(bounds.X + width / 2f, bounds.Y + width / 2f, bounds.Width - width, bounds.Height - width);
            canvas.DrawEllipse(pen, rectangleF);
        }
    }

    /// <summary>
    /// Shared first step for most public methods: fill with the back brush, stroke the border, then
    /// add bevels. Inset uses gray/silver, Beveled uses white/shadow, and all other styles get no
    /// bevel.
    /// </summary>
    private static void DrawFieldBackground(LanvoDex.Graphics.PdfCanvas canvas, FieldPaintContext context)
    {
        canvas.DrawRectangle(context.GetBackBrush(), context.GetBounds());
        FieldAppearanceRenderer.DrawBorder(canvas, context.GetBounds(), context.GetBorderPen(), context.GetBorderStyle(), context.GetBorderWidth());
        switch (context.GetBorderStyle())
        {
            case LanvoDex.Fields.PdfBorderStyle.Inset:
                FieldAppearanceRenderer.DrawTopLeftBevel(canvas, context.GetBounds(), context.GetBorderWidth(), FieldAppearanceRenderer.GetGrayBrush());
                FieldAppearanceRenderer.DrawBottomRightBevel(canvas, context.GetBounds(), context.GetBorderWidth(), FieldAppearanceRenderer.GetSilverBrush());
                return;
            default:
                return;
            case LanvoDex.Fields.PdfBorderStyle.Beveled:
                FieldAppearanceRenderer.DrawTopLeftBevel(canvas, context.GetBounds(), context.GetBorderWidth(), FieldAppearanceRenderer.GetWhiteBrush());
                FieldAppearanceRenderer.DrawBottomRightBevel(canvas, context.GetBounds(), context.GetBorderWidth(), context.GetShadowBrush());
                return;
        }
    }

    /// <summary>
    /// Fills an L-shaped band one border width thick, lying between 1× and 2× the width inside the
    /// left and top edges. Example with bounds (0, 0, 100, 20) and width 1: (1,1), (1,19), (2,18),
    /// (2,2), (98,2), (99,1).
    /// </summary>
    private static void DrawTopLeftBevel(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds, float width, LanvoDex.Graphics.PdfBrush brush)
    {
        LanvoDex.Graphics.PdfPath pdfPath = new LanvoDex.Graphics.PdfPath();
        System.Drawing.PointF[] points = new System.Drawing.PointF[]
        {
            new System.Drawing.PointF(bounds.X + width, bounds.Y + width),
            new System.Drawing.PointF(bounds.X + width, bounds.Bottom - width),
            new System.Drawing.PointF(bounds.X + 2f * width, bounds.Bottom - 2f * width),
            new System.Drawing.PointF(bounds.X + 2f * width, bounds.Y + 2f * width),
            new System.Drawing.PointF(bounds.Right - 2f * width, bounds.Y + 2f * width),
            new System.Drawing.PointF(bounds.Right - width, bounds.Y + width)
        };
        pdfPath.AddPolygon(points);
        canvas.DrawPath(brush, pdfPath);
    }

    /// <summary>
    /// Mirror band along the bottom and right edges, between 1× and 2× the width inside. With the
    /// same example: (1,19), (2,18), (98,18), (98,2), (99,1), (99,19).
    /// </summary>
    private static void DrawBottomRightBevel(LanvoDex.Graphics.PdfCanvas canvas, System.Drawing.RectangleF bounds, float width, LanvoDex.Graphics.PdfBrush brush)
    {
        LanvoDex.Graphics.PdfPath pdfPath = new LanvoDex.Graphics.PdfPath();
        System.Drawing.PointF[] points = new System.Drawing.PointF[]
        {
            new System.Drawing.PointF(bounds.X + width, bounds.Bottom - width),
            new System.Drawing.PointF(bounds.X + 2f * width, bounds.Bottom - 2f * width),
            new System.Drawing.PointF(bounds.Right - 2f * width, bounds.Bottom - 2f * width),
            new System.Drawing.PointF(bounds.Right - 2f * width, bounds.Y + 2f * width),
            new System.Drawing.PointF(bounds.X + bounds.Width - width, bounds.Y + width),
            new System.Drawing.PointF(bounds.Right - width, bounds.Bottom - width)
        };
        pdfPath.AddPolygon(points);
        canvas.DrawPath(brush, pdfPath);
    }

    /// <summary>
    /// The bounds are inset by 1.5 widths on each side, so arcs stroked at one border width sit
    /// just inside the round border. The shadow brush must be a PdfSolidBrush, because the explicit
    /// cast throws for any other brush type.
    /// </summary>
    private static void DrawRoundBevel(LanvoDex.Graphics.PdfCanvas canvas, FieldPaintContext context, LanvoDex.Fields.PdfCheckFieldState state)
    {
        float num = context.GetBorderWidth();
        System.Drawing.RectangleF rectangleF = context.GetBounds();
        rectangleF.Inflate(-1.5f * num, -1.5f * num);
        LanvoDex.Graphics.PdfPen pdfPen = null;
        LanvoDex.Graphics.PdfPen pdfPen2 = null;
        LanvoDex.Graphics.PdfSolidBrush pdfSolidBrush = (LanvoDex.Graphics.PdfSolidBrush)context.GetShadowBrush();
        LanvoDex.Graphics.PdfRGBColor color = pdfSolidBrush.Color;
        LanvoDex.Fields.PdfBorderStyle pdfBorderStyle = context.GetBorderStyle();
        // Beveled uses white for the first arc and the shadow color for the second, swapped when
        // pressed. Inset uses fixed colors for each state group. Any other style leaves both pens
        // null, and the method returns without drawing arcs.
        switch (pdfBorderStyle)
        {
            case LanvoDex.Fields.PdfBorderStyle.Beveled:
                switch (state)
                {
                    case LanvoDex.Fields.PdfCheckFieldState.Unchecked:
                    case LanvoDex.Fields.PdfCheckFieldState.Checked:
                        pdfPen = FieldAppearanceRenderer.GetPen(new LanvoDex.Graphics.PdfRGBColor(255, 255, 255), num);
                        pdfPen2 = FieldAppearanceRenderer.GetPen(color, num);
                        break;
                    case LanvoDex.Fields.PdfCheckFieldState.PressedUnchecked:
                    case LanvoDex.Fields.PdfCheckFieldState.PressedChecked:
                        pdfPen = FieldAppearanceRenderer.GetPen(color, num);
                        pdfPen2 = FieldAppearanceRenderer.GetPen(new LanvoDex.Graphics.PdfRGBColor(255, 255, 255), num);
                        break;
                }
                break;
            case LanvoDex.Fields.PdfBorderStyle.Inset:
                switch (state)
                {
                    case LanvoDex.Fields.PdfCheckFieldState.Unchecked:
                    case LanvoDex.Fields.PdfCheckFieldState.Checked:
                        pdfPen = FieldAppearanceRenderer.GetPen(new LanvoDex.Graphics.PdfRGBColor(255, 128, 128, 128), num);
                        pdfPen2 = FieldAppearanceRenderer.GetPen(new LanvoDex.Graphics.PdfRGBColor(255, 192, 192, 192), num);
                        break;
                    case LanvoDex.Fields.PdfCheckFieldState.PressedUnchecked:
                    case LanvoDex.Fields.PdfCheckFieldState.PressedChecked:
                        pdfPen = FieldAppearanceRenderer.GetPen(new LanvoDex.Graphics.PdfRGBColor(0, 0, 0), num);
                        pdfPen2 = FieldAppearanceRenderer.GetPen(new LanvoDex.Graphics.PdfRGBColor(0, 0, 0), num);
                        break;
                }
                break;
        }
        if (pdfPen == null || pdfPen2 == null)
        {
            return;
        }
        // Two 180-degree sweeps starting at 135 and −45 degrees cover complementary halves of the
        // ellipse, one half per pen.
        canvas.DrawArc(pdfPen, rectangleF, 135f, 180f);
        canvas.DrawArc(pdfPen2, rectangleF, -45f, 180f);
    }

    /// <summary>
    /// Returns the cached pen for this color and width, creating and storing it on first request.
    /// Later callers asking for the same pair get the same instance.
    /// </summary>
    private static LanvoDex.Graphics.PdfPen GetPen(LanvoDex.Graphics.PdfRGBColor color, float width)
    {
        LanvoDex.Graphics.PdfPen result;
        lock (FieldAppearanceRenderer.penCache)
        {
            string key = string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7), color, width);
            // Checks the key before indexing, because the Dictionary indexer throws for a missing
            // key.
            LanvoDex.Graphics.PdfPen pen = FieldAppearanceRenderer.penCache.ContainsKey(key) ? FieldAppearanceRenderer.penCache[key] : null;
            if (pen == null)
            {
                pen = new LanvoDex.Graphics.PdfPen(color, width);
                FieldAppearanceRenderer.penCache[key] = pen;
            }
            result = pen;
        }
        return result;
    }
}
