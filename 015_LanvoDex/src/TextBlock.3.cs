/*
 * Builds a text block from layout elements, keeping a main item list plus two optional side
 * sections: a trailing section whose entries become superscript runs and a leading section whose
 * entries become subscript runs. Every change to the contents recalculates the cached bounds,
 * which start from the base rectangle and are then widened by each side section. TryAdd also
 * resets the cached font style, and Style recomputes it on its next call from character counts.
 * WrapText gathers the runs of all three lists, sorts them, then joins neighbouring runs and gap
 * text into the list of output runs.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class TextBlock : sprṬ
{
    /// <summary>
    /// A style flag is set only when its share of the block's characters is strictly above this
    /// fraction.
    /// </summary>
    private static float styleThreshold;
    /// <summary>
    /// Shared comparer that CollectRuns uses to sort the runs of all three lists into a single
    /// order.
    /// </summary>
    private static IComparer runComparer;

    /// <summary>
    /// Each flag is set together with its section; the rest of the class tests the flag and only
    /// then uses the section.
    /// </summary>
    private bool hasTrailingSection;
    private bool hasLeadingSection;
    /// <summary>
    /// Entries that CollectRuns tags as Superscript; RecalculateBounds lets them raise the top edge
    /// but never lower the bottom.
    /// </summary>
    private sprṬ trailingSection;
    /// <summary>
    /// Entries that CollectRuns tags as Subscript; RecalculateBounds lets them lower the bottom
    /// edge but never raise the top.
    /// </summary>
    private sprṬ leadingSection;
    /// <summary>
    /// Cached rectangle that Bounds returns; SetLocation shifts it, and RecalculateBounds rebuilds
    /// it.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined means the style is not computed yet; Style fills it lazily, and a successful
    /// TryAdd resets it.
    /// </summary>
    private PageElement.FontStyle fontStyle;

    static TextBlock()
    {
        styleThreshold = 0.7f;
        runComparer = sprᶔ.ᜀ();
    }

    #region 构造函数
    internal TextBlock(sprṬ source)
    {
        // Copies each item of the source in turn, recalculating the bounds after every add.
        for (int i = 0; i < source.PointCount(); i++)
        {
            ((sprἅ)this).TryAdd(source.GetItem(i));
            RecalculateBounds();
        }
        fontStyle = PageElement.FontStyle.Undefined;
    }

    internal TextBlock(ElementLine line)
    {
        foreach (spr᳭ i in line)
        {
            ((sprἅ)this).TryAdd(i.ᜇ());
            // The entry's call comes after its element has been added, so it cannot affect what
            // this block receives.
            i.ᜆ();
            RecalculateBounds();
        }
        fontStyle = PageElement.FontStyle.Undefined;
    }

    internal TextBlock(ArrayList items)
        : base(items)
    {
        RecalculateBounds();
        fontStyle = PageElement.FontStyle.Undefined;
    }

    internal TextBlock(PageNode node)
        : base((LayoutElement)node)
    {
        RecalculateBounds();
        fontStyle = PageElement.FontStyle.Undefined;
    }
    #endregion

    #region 方法
    /// <summary>
    /// The block's own bounds are reported first, then each side section is visited and reported
    /// with its own marker.
    /// </summary>
    internal override void Accept(sprᴫ visitor)
    {
        base.Accept(visitor);
        sprṎ.ᜀ(visitor, Bounds(), sprṎ.mhb);

        if (hasLeadingSection)
        {
            ((LayoutElement)leadingSection).Accept(visitor);
            sprṎ.ᜀ(visitor, leadingSection.Bounds(), sprṎ.ᜁ);
        }

        if (hasTrailingSection)
        {
            ((LayoutElement)trailingSection).Accept(visitor);
            sprṎ.ᜀ(visitor, trailingSection.Bounds(), sprṎ.ᜂ);
        }
    }

    /// <summary>
    /// Plain nodes and strings go straight into the main list. A TextBlock is merged section by
    /// section, and sprṬ or sprₜ containers are unpacked entry by entry. Any other element is
    /// rejected with false, and in that case the bounds and style are left unchanged.
    /// </summary>
    internal override bool TryAdd(LayoutElement element)
    {
        bool result = true;

        if (element is PageNode || element is sprᫎ)
        {
            base.TryAdd(element);
        }
        else
        {
            TextBlock pc = element as TextBlock;
            if (pc != null)
            {
                for (int i = 0; i < pc.PointCount(); i++)
                    ((sprἅ)this).TryAdd(pc.GetItem(i));

                // The merged block's leading entries stay in the leading section and its trailing
                // entries stay in the trailing section, so their sub- and superscript roles are
                // kept.
                if (pc.hasLeadingSection)
                {
                    for (int i = 0; i < pc.leadingSection.PointCount(); i++)
                        AppendToLeading(pc.leadingSection.GetItem(i));
                }

                if (pc.hasTrailingSection)
                {
                    for (int i = 0; i < pc.trailingSection.PointCount(); i++)
                        AppendToElements(pc.trailingSection.GetItem(i));
                }
            }
            else
            {
                sprṬ separa = element as sprṬ;

                if (separa != null)
                {
                    foreach (spr᳭ i in separa)
                    {
                        ((sprἅ)this).TryAdd(i.ᜇ());
                    }
                }
                else
                {
                    sprₜ row = element as sprₜ;
                    if (row != null)
                    {
                        foreach (spr᳭ i in row)
                        {
                            ((sprἅ)this).TryAdd(i.ᜇ());
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
        }

        // Only a successful add invalidates the cached style, so the next Style call recounts
        // characters over the new contents.
        if (result)
        {
            RecalculateBounds();
            fontStyle = PageElement.FontStyle.Undefined;
        }

        return result;
    }

    /// <summary>
    /// Adds a node or flattens a TextBlock (main, leading and trailing items alike) into the
    /// trailing section, creating the section on first use. Any other element type throws.
    /// </summary>
    internal void AppendToElements(LayoutElement element)
    {
        hasTrailingSection = true;

        if (trailingSection == null)
        {
            trailingSection = new sprṬ();
        }

        TextBlock sprcel;
        if (element is PageNode)
        {
            ((sprἅ)trailingSection).TryAdd(element);
        }
        else if (element is TextBlock)
        {
            sprcel = (TextBlock)element;
            for (int i = 0; i < sprcel.PointCount(); i++)
                ((sprἅ)trailingSection).TryAdd(sprcel.GetItem(i));

            if (sprcel.hasLeadingSection)
            {
                for (int i = 0; i < sprcel.leadingSection.PointCount(); i++)
                    ((sprἅ)trailingSection).TryAdd(sprcel.leadingSection.GetItem(i));
            }

            if (sprcel.hasTrailingSection)
            {
                for (int i = 0; i < sprcel.trailingSection.PointCount(); i++)
                    ((sprἅ)trailingSection).TryAdd(sprcel.trailingSection.GetItem(i));
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b(
                "퓊掭݈⽪헰⩿㩽骉쬲迵眾ם뻙䰛㹝⿟쿡䇣೥텧骩䚫넽ؿ䗱ﳳ裵뙷뵹愻朽整翿″괇쿉뻋玍በ㮏騑鶓鳕绗㕙ᯋ鷝쫟ﬡ䇣⯥ܧ䳩雫䢭㱯릱뭳緵堷㍹覻", 12));
        }

        // Bounds are rebuilt here, but the cached font style is left as it was.
        RecalculateBounds();
    }

    /// <summary>
    /// Mirror of AppendToElements for the leading section: all items of a TextBlock argument end up
    /// as leading entries regardless of which list they came from.
    /// </summary>
    internal void AppendToLeading(LayoutElement element)
    {
        hasLeadingSection = true;

        if (leadingSection == null)
        {
            leadingSection = new sprṬ();
        }

        TextBlock sprcel;

        if (element is PageNode)
        {
            ((sprἅ)leadingSection).TryAdd(element);
        }
        else if (element is TextBlock)
        {
            sprcel = (TextBlock)element;
            for (int i = 0; i < sprcel.PointCount(); i++)
                ((sprἅ)leadingSection).TryAdd(sprcel.GetItem(i));

            if (sprcel.hasLeadingSection)
            {
                for (int i = 0; i < sprcel.leadingSection.PointCount(); i++)
                    ((sprἅ)leadingSection).TryAdd(sprcel.leadingSection.GetItem(i));
            }

            if (sprcel.hasTrailingSection)
            {
                for (int i = 0; i < sprcel.trailingSection.PointCount(); i++)
                    ((sprἅ)leadingSection).TryAdd(sprcel.trailingSection.GetItem(i));
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.b(
                "퓊掭݈⽪헰⩿㩽骉쬲迵眾ם뻙䰛㹝⿟쿡䇣೥텧骩䚫넽ؿ䗱ﳳ裵뙷뵹愻朽整翿‽괅쿋뺉玍⌏㮍魓鶑鳉绋㕝ᯏ鷚쫜獞䈠த骩䲫밭鶏᳘ք㯾面☤⡦ㅨ辪独壮췰똲絴ԕ㭷", 1));
        }

        RecalculateBounds();
    }
    #endregion

    #region 私有方法
    /// <summary>
    /// Trailing entries can extend the top, left and right edges; leading entries can extend the
    /// bottom, left and right edges. For example, with the rectangle at Y 100, height 20, a
    /// trailing entry whose top is 90 gives Y 90 and height 30, so the bottom stays at 120.
    /// </summary>
    private void RecalculateBounds()
    {
        base.Invalidate();
        bounds = CommandWriter.ᜌ();

        if (hasTrailingSection)
        {
            for (int i = 0; i < trailingSection.PointCount(); i++)
            {
                if (bounds.Top > trailingSection.GetItem(i).Bounds().Top)
                {
                    // Height grows by exactly the amount the top moves up, which keeps the bottom
                    // edge fixed.
                    bounds.Height += (bounds.Top - trailingSection.GetItem(i).Bounds().Top);
                    bounds.Y = trailingSection.GetItem(i).Bounds().Y;
                }

                if (bounds.Left > trailingSection.GetItem(i).Bounds().Left)
                {
                    // Same idea on the left edge: width grows by the shift, so the right edge
                    // stays where it was.
                    bounds.Width += (bounds.Left - trailingSection.GetItem(i).Bounds().Left);
                    bounds.X = trailingSection.GetItem(i).Bounds().X;
                }

                if (bounds.Right < trailingSection.GetItem(i).Bounds().Right)
                {
                    bounds.Width += (trailingSection.GetItem(i).Bounds().Right - bounds.Right);
                }
            }
        }

        if (hasLeadingSection)
        {
            for (int j = 0; j < leadingSection.PointCount(); j++)
            {
                if (bounds.Bottom < leadingSection.GetItem(j).Bounds().Bottom)
                {
                    bounds.Height += (leadingSection.GetItem(j).Bounds().Bottom - bounds.Bottom);
                }

                if (bounds.Left > leadingSection.GetItem(j).Bounds().Left)
                {
                    bounds.Width += (bounds.Left - leadingSection.GetItem(j).Bounds().Left);
                    bounds.X = leadingSection.GetItem(j).Bounds().X;
                }

                if (bounds.Right < leadingSection.GetItem(j).Bounds().Right)
                {
                    bounds.Width += (leadingSection.GetItem(j).Bounds().Right - bounds.Right);
                }
            }
        }
    }

    /// <summary>
    /// Sums the text length of the main items that carry each of Regular, Bold and Italic, then
    /// divides each sum by the total length. Each flag whose share is above styleThreshold is ORed
    /// in. For example, with 8 of 10 characters bold, the bold share is 0.8 and Bold is set. More
    /// than one flag can pass, and if none passes the style becomes Mixed.
    /// </summary>
    private void ComputeFontStyle()
    {
        float[] arrayFontProperty = new float[3];

        int all_chars_length = 0;
        bool known_font_style = false;

        for (int i = 0; i < PointCount(); i++)
        {
            if ((GetItem(i).Style() & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
            {
                arrayFontProperty[0] += GetItem(i).TextContent().Length;
            }

            if ((GetItem(i).Style() & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
            {
                arrayFontProperty[1] += GetItem(i).TextContent().Length;
            }

            if ((GetItem(i).Style() & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
            {
                arrayFontProperty[2] += GetItem(i).TextContent().Length;
            }

            all_chars_length += GetItem(i).TextContent().Length;
        }

        // With no characters at all, each share is 0 divided by 0, which gives NaN. NaN fails
        // every comparison below, so the result is Mixed.
        for (int i = 0; i < 3; i++)
        {
            arrayFontProperty[i] /= all_chars_length;
        }

        for (int i = 0; i < 3; i++)
        {
            if (arrayFontProperty[i] > styleThreshold)
            {
                switch (i)
                {
                    case 0:
                        fontStyle |= PageElement.FontStyle.Regular;
                        known_font_style = true;
                        break;
                    case 1:
                        fontStyle |= PageElement.FontStyle.Bold;
                        known_font_style = true;
                        break;
                    case 2:
                        fontStyle |= PageElement.FontStyle.Italic;
                        known_font_style = true;
                        break;
                }
            }
        }

        if (!known_font_style)
        {
            fontStyle = PageElement.FontStyle.Mixed;
        }
    }
    #endregion

    #region 属性
    internal override RectangleF Bounds()
    {
        return bounds;
    }

    /// <summary>
    /// Returns an empty list for an empty block. Otherwise it walks the sorted runs, keeping in
    /// sb_complex_process_data the text of the previous run plus any gap string computed against
    /// it, and in i_prev_complex_process_length the total gap-string length. When the current run
    /// fails its check against the previous one, the buffer is written into the previous run, which
    /// is then emitted. String items flush any pending run and are emitted unchanged.
    /// </summary>
    internal ArrayList WrapText(bool keepLayout, RecognitionMode recognitionMode, float textAlign, float textPosScale)
    {
        ArrayList al = new ArrayList();

        if (AllChildrenEmpty())
            return al;

        ArrayList sepNode_children = CollectRuns(keepLayout);

        StringBuilder sb_complex_process_data = new StringBuilder(PointCount());

        sprᶔ sprce_prev = null, sprce_before = null;

        int i_prev_complex_process_length = 0;

        float this_font_scale = 0f;

        for (int i = 0; i < sepNode_children.Count; i++)
        {
            sprᶔ sprce_current = sepNode_children[i] as sprᶔ;

            if (sprce_current != null)
            {
                // Only when the first sorted entry is a run does it get a prefix computed from
                // textAlign and textPosScale.
                if (i == 0)
                {
                    string leading_text = sprce_current.ᜀ(textAlign, textPosScale, ref this_font_scale);
                    if (leading_text.Length > 0)
                        sprce_current.ᜀ(String.Concat(leading_text, sprce_current.ᜊ()));
                }

                if (sprce_prev != null)
                {
                    sb_complex_process_data.Append(sprce_prev.ᜊ());

                    string complex_process_data = sprce_current.ᜀ(sprce_prev.ᜌ() + sprce_prev.ᜄ().Width, textPosScale, ref this_font_scale);
                    i_prev_complex_process_length += complex_process_data.Length;

                    if (complex_process_data.Length > 0)
                        sb_complex_process_data.Append(complex_process_data);

                    // A false result here closes the chain: the previous run takes the accumulated
                    // text and length and is output, and the buffer starts empty for the next
                    // chain.
                    if (!sprce_current.ᜀ((object)sprce_prev))
                    {
                        sprce_prev.ᜀ(sb_complex_process_data.ToString());
                        sprce_prev.ᜀ(sprce_prev.ᜅ() + i_prev_complex_process_length);

                        sb_complex_process_data.Length = 0;
                        i_prev_complex_process_length = 0;

                        if (sprce_prev.ᜃ() != PageElement.SuperscriptStateEnum.Regular)
                            sprce_prev.ᜀ(sprce_current.ᜁ());

                        al.Add(sprce_prev);
                    }
                }
            }
            else
            {
                sprᫎ this_str = sepNode_children[i] as sprᫎ;

                if (this_str != null)
                {
                    if (sprce_prev != null)
                    {
                        sb_complex_process_data.Append(sprce_prev.ᜊ());

                        // In DataText mode the gap before the string is padded with spaces. rate
                        // is the gap divided by the previous run's width. Nothing is added unless
                        // rate exceeds 0.6; then the count is the whole part, plus one when the
                        // fractional part exceeds 0.6. For example, 2.5 gives 2 spaces, 2.7 gives
                        // 3 and 0.8 gives 1.
                        if (recognitionMode == RecognitionMode.DataText)
                        {
                            StringBuilder sb_next_text_absolute_position = new StringBuilder();

                            float textgap = this_str.Bounds().Right - sprce_prev.ᜋ().Right;
                            float textwidth = sprce_prev.ᜆ();
                            double rate = textgap / textwidth;

                            if (rate > 0.6f)
                            {
                                int round = (int)Math.Floor(rate);

                                int i_sb_next_text_absolute_position = rate - round > 0.6f ? round + 1 : round;

                                for (int j = 0; j < i_sb_next_text_absolute_position; j++)
                                {
                                    sb_next_text_absolute_position.Append(' ');
                                }
                            }

                            sb_complex_process_data.Append(sb_next_text_absolute_position.ToString());
                        }

                        sprce_prev.ᜀ(sb_complex_process_data.ToString());
                        sprce_prev.ᜀ(sprce_prev.ᜅ() + i_prev_complex_process_length);

                        if (sprce_prev.ᜃ() != PageElement.SuperscriptStateEnum.Regular)
                            sprce_prev.ᜀ(sprce_current.ᜁ());

                        al.Add(sprce_prev);
                    }

                    // A string item breaks the chain, so the next run starts with no previous run
                    // and an empty buffer.
                    sprce_before = null;
                    sprce_prev = null;

                    al.Add(this_str);

                    sb_complex_process_data.Length = 0;
                    i_prev_complex_process_length = 0;
                }
            }

            // sprce_before keeps the run preceding sprce_prev, and the tail handling after the
            // loop computes its gap string from it.
            if (sprce_prev != null)
                sprce_before = sprce_prev;

            sprce_prev = sprce_current;
        }

        // If the last sorted entry was a string, it has already been emitted and there is no
        // pending run.
        if (sprce_prev == null)
            return al;

        // Pending buffered text is put in front of the last run's own text, with the tail gap
        // string between them, before that run is emitted.
        if (sb_complex_process_data.Length != 0 && sprce_before != null)
        {
            string tail_process_data = sprce_before.ᜀ(sprce_prev.ᜌ() + sprce_prev.ᜄ().Width, textPosScale, ref this_font_scale);

            if (tail_process_data == PdfNamedAction.b("", 9))
                i_prev_complex_process_length++;

            sprce_prev.ᜀ(sprce_prev.ᜅ() + i_prev_complex_process_length);

            sprce_prev.ᜀ(
                            String.Concat(
                                            sb_complex_process_data.ToString(),
                                            tail_process_data,
                                            sprce_prev.ᜊ()
                                         )
                         );
        }

        al.Add(sprce_prev);

        return al;
    }

    /// <summary>
    /// Builds one list from the trailing, leading and main entries, tagging nodes as Superscript,
    /// Subscript or Regular by the list they came from. Strings from the main list are kept as they
    /// are. Entries that are neither type are dropped, and then everything is sorted with
    /// runComparer.
    /// </summary>
    private ArrayList CollectRuns(bool keepLayout)
    {
        ArrayList al = new ArrayList();

        if (hasTrailingSection)
        {
            foreach (spr᳭ i in trailingSection)
            {
                PageNode temp_fon = i.ᜇ() as PageNode;

                if (temp_fon != null)
                {
                    al.Add(new sprᶔ(temp_fon, keepLayout, PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (hasLeadingSection)
        {
            foreach (spr᳭ i in leadingSection)
            {
                PageNode temp_fon = i.ᜇ() as PageNode;

                if (temp_fon != null)
                {
                    al.Add(new sprᶔ(temp_fon, keepLayout, PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (spr᳭ i in this)
        {
            PageNode temp_fon = i.ᜇ() as PageNode;
            if (temp_fon != null)
            {
                al.Add(new sprᶔ(temp_fon, keepLayout, PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                sprᫎ sprce_string = i.ᜇ() as sprᫎ;
                if (sprce_string != null)
                {
                    al.Add(sprce_string);
                }
            }
        }

        al.Sort(runComparer);

        return al;
    }

    /// <summary>
    /// Lists only the side-section entries, leading first and then trailing; main items are not
    /// included.
    /// </summary>
    internal ElementLine Entries()
    {
        ElementLine result = new ElementLine();

        if (hasLeadingSection)
        {
            foreach (spr᳭ i in leadingSection)
                result.ᜄ(i);
        }

        if (hasTrailingSection)
        {
            foreach (spr᳭ i in trailingSection)
                result.ᜄ(i);
        }

        return result;
    }

    #endregion

    #region 属性重载
    /// <summary>
    /// With no side sections this is the base text. Otherwise the items of all three lists are
    /// gathered, passed to sprẳ.ᜁ, and their texts are concatenated in list order, followed by a
    /// fixed suffix.
    /// </summary>
    internal override String TextContent()
    {
        String result = null;
        if (!hasLeadingSection && !hasTrailingSection)
        {
            result = base.TextContent();
        }
        else
        {
            ArrayList list = new ArrayList();
            for (int i = 0; i < PointCount(); i++)
            {
                list.Add(GetItem(i));
            }
            if (hasLeadingSection)
            {
                for (int i = 0; i < leadingSection.PointCount(); i++)
                {
                    list.Add(leadingSection.GetItem(i));
                }
            }
            if (hasTrailingSection)
            {
                for (int i = 0; i < trailingSection.PointCount(); i++)
                {
                    list.Add(trailingSection.GetItem(i));
                }
            }
            sprẳ.ᜁ(list);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                sb.Append(((LayoutElement)list[i]).TextContent());
            }
            sb.Append(PdfNamedAction.b("쿑㽓", 15));
            result = sb.ToString();
        }

        return result;
    }

    internal new RectangleF FirstChildBounds()
    {
        RectangleF result = base.FirstChildBounds();
        return result;
    }

    /// <summary>
    /// Computed lazily on the first call and cached until a successful TryAdd resets it.
    /// </summary>
    internal override PageElement.FontStyle Style()
    {
        if (fontStyle == PageElement.FontStyle.Undefined)
            ComputeFontStyle();

        return fontStyle;
    }

    /// <summary>
    /// When the main list is empty, the location is taken from the first entry of the leading
    /// section, or else of the trailing section. With no items anywhere it throws.
    /// </summary>
    internal override PointF Location()
    {
        PointF result = new PointF();
        if (PointCount() > 0)
            result = base.Location();
        else
        {
            if (hasLeadingSection)
                result = leadingSection.GetItem(0).Location();
            else if (hasTrailingSection)
                result = trailingSection.GetItem(0).Location();
            else
                throw new InvalidOperationException(PdfNamedAction.b(
                    "퓊掭݈⽪헰⩿㩽骉쬲迵眾ם뻙䰛㹝⿟쿡䇣೥텧骩䚫넽ؿ䗱ﳳ裵뙷뵹愻朽整翿ℽ甅쿋뺉಍녏関鶑鳉绋ᩝᯏ鷚쫜獞䈠ķ骩䲫밭쮯᳘क़ᯏ面☤⡦㭨くญ赯碱驳蝵挷", 2));
        }
        return result;
    }

    /// <summary>
    /// The move is measured from the base location and applied to all three lists. For example,
    /// moving from (10, 20) to (15, 18) offsets everything by (5, -2). The cached bounds are
    /// shifted by the same amount rather than recalculated.
    /// </summary>
    internal override void SetLocation(PointF location)
    {
        PointF needMove;
        needMove = new PointF(location.X - base.Location().X, location.Y - base.Location().Y);

        Offset(needMove);

        if (hasLeadingSection)
        {
            leadingSection.Offset(needMove);
        }

        if (hasTrailingSection)
        {
            trailingSection.Offset(needMove);
        }

        bounds.X += needMove.X;
        bounds.Y += needMove.Y;
    }

    internal bool HasLeadingSection()
    {
        return this.hasLeadingSection;
    }

    internal bool HasTrailingSection()
    {
        return this.hasTrailingSection;
    }
    #endregion
}
