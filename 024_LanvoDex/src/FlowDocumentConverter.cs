/*
 * Builds an in-memory tree of pages from a sequence of writer calls, then turns it into a
 * WordDocument written to the output stream. CreateWriter must run first, because it creates the
 * body that EndPage fills and ConvertBody visits. Each page start sets a scale factor that later
 * coordinates, margins, font sizes and images are multiplied by. Containers, paragraphs and spans
 * nest through three stacks, so their open and close calls must pair up. SortAndGroup collects
 * transformed text elements from a page, splits them at z-index gaps, merges overlapping bounds
 * and rasterizes each group into a PNG placed through AddImage.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;

internal class FlowDocumentConverter : DocumentWriterBase
{
    /// <summary>
    /// Target of every zpo().Add in this class. AddPage and StartPage replace it, and only EndPage
    /// attaches it to the body, so a page must be started before any text, frame, container or
    /// image is added.
    /// </summary>
    private spr6271 currentPage;
    /// <summary>
    /// Element6 opened by ApplySectionFormat. A container opened while a span is open is nested
    /// through containerStack; otherwise PopContainer puts it on the page.
    /// </summary>
    private Element6 currentContainer;
    /// <summary>
    /// spr1504 opened by PushIndent and attached to currentContainer by PopStyle. PopParagraph adds
    /// closed spans to its kvn list.
    /// </summary>
    private spr1504 currentParagraph;
    /// <summary>
    /// Innermost spr905 opened by PushParagraph. While it is set, WriteText adds new lines to it
    /// instead of to the page.
    /// </summary>
    private spr905 currentSpan;
    /// <summary>
    /// Set by SetFrame and moved onto the page by FlushFrames. While it is set, ApplyFormat adds
    /// each new line format to it and WriteText appends runs straight into currentLine.
    /// </summary>
    private ShapeCollection currentFrame;
    /// <summary>
    /// Template line from SetFrameBounds or ApplyFormat. WriteText copies it for each new line, and
    /// compares it by reference to a line's ascu to decide whether text continues that line.
    /// </summary>
    private ShapeItem currentLine;
    /// <summary>
    /// Most recently created line. ApplySectionFormat writes a top margin into it when no closed
    /// paragraph is remembered.
    /// </summary>
    private ShapeItem lastLine;
    /// <summary>
    /// Paragraph closed by the last PopStyle. ApplySectionFormat adds a top margin to it.
    /// SetFrameBounds and ApplyFormat clear it when no paragraph is open.
    /// </summary>
    private spr1504 lastParagraph;
    private spr3337 body;
    private ExportOptions exportOptions;
    private bool isActive;
    private Stream outputStream;

    /// <summary>
    /// Holds the enclosing Element6 values while a nested container is open inside a span.
    /// </summary>
    private Stack containerStack = new Stack();
    private Stack spanStack = new Stack();
    private Stack paragraphStack = new Stack();
    /// <summary>
    /// Factor from the latest ScaleToFit call. It is 1 until a page larger than 1584 points is
    /// started.
    /// </summary>
    private float scale = 1.0f;

    /// <summary>
    /// Only stores the arguments; body stays null until CreateWriter runs.
    /// </summary>
    internal FlowDocumentConverter(ExportOptions options, Stream stream)
    {
        outputStream = stream;
        exportOptions = options;
    }

    internal bool IsActive
    {
        get { return this.isActive; }
        set { this.isActive = value; }
    }

    public ExportOptions Document
    {
        get { return this.exportOptions; }
        set { this.exportOptions = value; }
    }

    public Stream OutputStream
    {
        get { return this.outputStream; }
        set { this.outputStream = value; }
    }

    public void CreateWriter()
    {
        this.body = new spr3337();
    }

    /// <summary>
    /// Visits the body twice into a freshly loaded WordDocument, commits it, then writes it out
    /// either as a package or through SaveToStream. Afterwards it disposes each section's afzb.
    /// </summary>
    public void ConvertBody()
    {
        WordDocument wordDocument = new WordDocument();
        // The document is loaded from the stream returned by vpg before any visitor runs, so both
        // passes write into that loaded document.
        wordDocument.LoadFromStream((Stream)Singleton.GetInstance().vpg());

        CellContext context = new CellContext();
        context.agdl(IsActive);
        context.agdk(wordDocument);

        // The body is visited by the spr6710 pass before the ConversionContext pass. The spr6710
        // visitor is handed to the context only after both passes, just before CommitChanges.
        spr6710 tableVisitor = new spr6710();
        this.body.__n5feceb66ffc86f38d952786c((IVisitor)tableVisitor);
        ConversionContext sectionContainer = new ConversionContext(context, wordDocument, exportOptions);
        this.body.__n5feceb66ffc86f38d952786c((IVisitor)sectionContainer);

        context.agdl(tableVisitor);
        wordDocument.CommitChanges();

        if (Document.IsEnabled)
        {
            context.agdr(wordDocument);

            // The readers wrap the same base streams as the writers, so Pipeline.WritePackage can
            // read back what the conversion wrote.
            wordDocument.SecondaryReader = new BinaryReader(wordDocument.SecondaryWriter.BaseStream);
            wordDocument.MainReader = new BinaryReader(wordDocument.MainWriter.BaseStream);
            wordDocument.ExtraReader = new BinaryReader(wordDocument.ExtraWriter.BaseStream);

            Pipeline.WritePackage(context, outputStream);
        }
        else
        {
            context.agdr(wordDocument);
            wordDocument.SaveToStream(outputStream);
        }

        // Disposes each section's afzb after the output is written and nulls the field, so a
        // second pass over the same sections skips it.
        foreach (spr569 section in context.agdq().alxq.apgt().ahst())
        {
            if (section.afzb != null)
            {
                section.afzb.Dispose();
                section.afzb = null;
            }
        }
    }

    public void FlushParagraph()
    {
    }

    public void EndDocument()
    {
    }

    public void SetMetadata(string key, string value)
    {
    }

    public void FinishPage()
    {
    }

    public void ApplyBorder(BaseVisitor linePen, float interval, int type)
    {
    }

    public int GetLastPageNumber()
    {
        // Always returns 0.
        int number = 0;
        return number;
    }

    public void ClosePendingSection()
    {
    }

    /// <summary>
    /// Pages with a side over 1584 points are shrunk to fit 1584 while keeping the aspect ratio.
    /// The factor is stored in scale and applied later to margins, frames, fonts and images.
    /// Example: 3168 x 2000 becomes 1584 x 1000 with scale 0.5. A page that fits gets scale 1.
    /// </summary>
    private void ScaleToFit(ref float width, ref float height)
    {
        // Resetting the factor first keeps a page that fits from inheriting the shrink factor of a
        // previous oversized page.
        this.scale = 1.0f;
        if (height > 1584f || width > 1584f)
        {
            if (width > height)
            {
                float ratio = height / width;
                this.scale = 1584f / width;
                width = 1584f;
                height = 1584f * ratio;
            }
            else
            {
                float ratio = width / height;
                this.scale = 1584f / height;
                height = 1584f;
                width = 1584f * ratio;
            }
        }
    }

    /// <summary>
    /// Sets only the size through zpq and zpr, with no margins. The page reaches the body only when
    /// EndPage runs.
    /// </summary>
    public void AddPage(float width, float height)
    {
        ScaleToFit(ref width, ref height);

        spr6271 page = new spr6271();
        page.zpq(width);
        page.zpr(height);
        this.currentPage = page;
    }

    public void StartPage(float width, float height, FormatAttributes sep)
    {
        // The scale is computed before the margins are read, so the margins shrink by the same
        // factor as the page. For example, a 3168-point-wide page with a 72-point left margin gets
        // 36.
        ScaleToFit(ref width, ref height);

        spr6271 result = new spr6271();
        result.zpq(width);
        result.zpr(height);
        // Margins are copied only when exportOptions.Options.zox() is true; otherwise the page
        // keeps the values spr6271 starts with.
        if (exportOptions.Options.zox())
        {
            result.zpo((float)sep.anlz(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin) * this.scale);
            result.zpt((float)sep.anlz(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.RightMargin) * this.scale);
            result.zpv((float)sep.anlz(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin) * this.scale);
            result.zpp(0f);
        }
        currentPage = result;
    }

    /// <summary>
    /// Adds whatever currentPage holds at that moment. Calling it twice without a new page adds the
    /// same object twice, and it throws if CreateWriter has not run.
    /// </summary>
    public void EndPage()
    {
        body.vpj().Add(currentPage);
    }

    public void SetFrameBounds(float left, float right, float top, float bottom)
    {
        // With no paragraph open, the remembered paragraph is dropped, so a later section top
        // margin goes to lastLine instead.
        if (this.lastParagraph != null && this.currentParagraph == null)
        {
            this.lastParagraph = null;
        }

        // All four bounds are scaled. Unlike ApplyFormat, this line format is never added to
        // currentFrame.
        ShapeItem sectionStyle = new ShapeItem();
        sectionStyle.ascx(left * this.scale);
        sectionStyle.ascz(right * this.scale);
        sectionStyle.asdb(top * this.scale);
        sectionStyle.asda(bottom * this.scale);
        this.currentLine = sectionStyle;
        this.lastLine = this.currentLine;
    }

    public void ApplyParagraphFormat(FormatAttributes sep, RectangleF rect)
    {
        ApplyFormat(sep);
    }

    /// <summary>
    /// Builds a new line format from only the attributes present in sep. Absent attributes keep the
    /// defaults ShapeItem starts with, not the previous format's values.
    /// </summary>
    public void ApplyFormat(FormatAttributes sep)
    {
        if (this.lastParagraph != null && this.currentParagraph == null)
        {
            this.lastParagraph = null;
        }

        ShapeItem sectionStyle = new ShapeItem();

        if (sep.anly(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition))
        {
            sectionStyle.asdd((float)sep.anlz(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TabPosition) * this.scale);
        }
        if (sep.anly(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LineInterval))
        {
            sectionStyle.asde((float)sep.anlz(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LineInterval) * this.scale);
        }
        if (sep.anly(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.RightMargin))
        {
            sectionStyle.ascz((float)sep.anlz(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.RightMargin) * this.scale);
        }
        if (sep.anly(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin))
        {
            sectionStyle.ascx((float)sep.anlz(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.LeftMargin) * this.scale);
        }
        if (sep.anly(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin))
        {
            sectionStyle.asdb((float)sep.anlz(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin) * this.scale);
        }
        if (sep.anly(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.BottomMargin))
        {
            sectionStyle.asda((float)sep.anlz(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.BottomMargin) * this.scale);
        }
        // The alignment enum goes to an asdb overload, separate from the float asdb used for
        // TopMargin, so both can be set on one format.
        if (sep.anly(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment))
        {
            sectionStyle.asdb((LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum)sep.anlz(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment));
        }

        this.currentLine = sectionStyle;
        // Inside a frame, the format itself joins the frame's hyu list. WriteText then fills that
        // same object with runs.
        if (this.currentFrame != null)
        {
            this.currentFrame.hyu().Add(this.currentLine);
        }
        this.lastLine = this.currentLine;
    }

    /// <summary>
    /// Until SetFrameBounds or ApplyFormat runs again, WriteText has no line template to copy or
    /// append to.
    /// </summary>
    public void ClearRun()
    {
        this.currentLine = null;
    }

    /// <summary>
    /// Replaces the current frame without flushing it, so a frame set earlier and not yet flushed
    /// is discarded.
    /// </summary>
    public void SetFrame(RectangleF rect)
    {
        ShapeCollection section = new ShapeCollection(new RectangleF(rect.X * this.scale, rect.Y * this.scale, rect.Width * this.scale, rect.Height * this.scale));
        this.currentFrame = section;
    }

    /// <summary>
    /// Does nothing when no frame is pending; otherwise it attaches the frame to the current page
    /// and clears it.
    /// </summary>
    public void FlushFrames()
    {
        if (this.currentFrame != null)
        {
            this.currentPage.zpo().Add(this.currentFrame);
            this.currentFrame = null;
        }
    }

    public void AddList(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType type, string value)
    {
    }

    public void EndList()
    {
    }

    public void ApplySectionFormat(FormatAttributes sep)
    {
        // The scaled top margin is added to the remembered paragraph's kvo, or else replaces
        // lastLine's asda. Example: kvo 10, margin 20 at scale 0.5 gives kvo 20.
        if (sep.anly(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin))
        {
            float top = (float)sep.anlz(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin) * this.scale;
            if (this.lastParagraph != null)
            {
                this.lastParagraph.kvo(this.lastParagraph.kvo() + top);
            }
            else if (this.lastLine != null)
            {
                this.lastLine.asda(top);
            }
        }

        Element6 textMapping = new Element6();
        sep.anly(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.HorizontalAlignment);
        // Only inside a span is the previous container saved and the new one enabled. Outside a
        // span, a previous container that was never popped is overwritten and lost.
        if (this.currentSpan != null)
        {
            this.containerStack.Push(this.currentContainer);
            textMapping.Enabled = true;
        }
        this.currentContainer = textMapping;
    }

    /// <summary>
    /// With a saved container and an open span, the current container goes into the span and the
    /// saved one is restored. Otherwise it goes onto the page and the stack is left as it is.
    /// </summary>
    public void PopContainer()
    {
        if (this.containerStack.Count > 0 && this.currentSpan != null)
        {
            this.currentSpan.aebn().Add(this.currentContainer);
            this.currentContainer = (Element6)this.containerStack.Pop();
            return;
        }

        this.currentPage.zpo().Add(this.currentContainer);
        this.currentContainer = null;
    }

    /// <summary>
    /// Pushes the enclosing paragraph even when it is null, so at the outermost level PopStyle
    /// restores null. The sep argument is not read.
    /// </summary>
    public void PushIndent(float interval, FormatAttributes sep)
    {
        spr1504 text = new spr1504();
        if (this.paragraphStack != null)
        {
            this.paragraphStack.Push(this.currentParagraph);
        }
        text.kvo(interval * this.scale);
        this.currentParagraph = text;
    }

    /// <summary>
    /// Attaches the closed paragraph to the open container, if there is one; without a container it
    /// is kept only as lastParagraph.
    /// </summary>
    public void PopStyle()
    {
        this.lastParagraph = this.currentParagraph;
        if (this.currentContainer != null)
        {
            this.currentContainer.Items.Add(this.currentParagraph);
        }

        if (this.paragraphStack.Count > 0)
        {
            this.currentParagraph = (spr1504)this.paragraphStack.Pop();
            return;
        }

        this.currentParagraph = null;
    }

    /// <summary>
    /// Unlike PushIndent, only a non-null enclosing span is pushed. aebm receives the scaled indent
    /// and then the flag, as two overloads.
    /// </summary>
    public void PushParagraph(float indent, FormatAttributes sep, bool adjustNextLineIndent)
    {
        spr905 span = new spr905();
        if (this.currentSpan != null)
        {
            this.spanStack.Push(this.currentSpan);
        }
        span.aebm(indent * this.scale);
        span.aebm(adjustNextLineIndent);
        this.currentSpan = span;
    }

    /// <summary>
    /// A span closed while no paragraph is open is not attached anywhere.
    /// </summary>
    public void PopParagraph()
    {
        if (this.currentParagraph != null)
        {
            this.currentParagraph.kvn().Add(this.currentSpan);
        }

        if (this.spanStack.Count > 0)
        {
            this.currentSpan = (spr905)this.spanStack.Pop();
            return;
        }

        this.currentSpan = null;
    }

    public void ApplyColumns(int num, FormatAttributes sep)
    {
    }

    /// <summary>
    /// Splits the text with spr159.ngm and adds one CharacterRun per entry to line's asdb list,
    /// each carrying the color.
    /// </summary>
    private void AppendRuns(string url, BorderFlags secondStyle, string fontName, float fontSize, bool blod, bool italic, Color color, int textEffectValue, ShapeItem line)
    {
        if (this.currentSpan != null)
        {
            // Inside a span, carriage returns become spaces, so no run text keeps a line break.
            url = url.Replace('\r', ' ');
        }

        ArrayList format = spr159.ngm(url);
        foreach (spr159.dn fontformat in format)
        {
            CharacterRun text = new CharacterRun();
            text.ackq(fontformat.ngp());
            text.ackq(fontformat.ngq());

            // The same BorderFlags instance is attached to every run and then receives the scaled
            // size through yiq, so the caller's object is changed. fontName and fontSize are
            // ignored in this branch.
            if (secondStyle != null)
            {
                fontSize = secondStyle.yir() * scale;
                text.ackq(secondStyle);
                secondStyle.yiq(fontSize);
            }
            else
            {
                text.ackr().ajxc(fontName);
                text.ackr().ajxc(fontSize * this.scale);
                text.ackr().ajxc(blod);
                text.ackr().ajxe(italic);
            }

            text.ackq(color);
            line.asdb().Add(text);
        }
    }

    /// <summary>
    /// Routes text either into the current line as-is or, split at carriage returns, into new lines
    /// copied from currentLine. Each new line goes into the open span or onto the page.
    /// </summary>
    private void WriteText(string url, BorderFlags secondStyle, string fontName, float fontSize, bool blod, bool italic, Color color, int textEffectValue)
    {
        // In a frame, or when the text starts with a carriage return, nothing is split. Outside a
        // frame the template line itself is put on the page.
        if (this.currentFrame != null || url.IndexOf('\r') == 0)
        {
            this.AppendRuns(url, secondStyle, fontName, fontSize, blod, italic, color, textEffectValue, this.currentLine);
            if (this.currentFrame == null)
            {
                this.currentPage.zpo().Add(this.currentLine);
            }
            return;
        }

        // "ab\rcd" gives two pieces, "ab" and "cd"; "ab\r" gives "ab" and an empty last piece,
        // which still produces a line.
        string[] text = url.Split(new char[] { '\r' });
        for (int num = 0; num < text.Length; num++)
        {
            if (num == 0)
            {
                ShapeItem previous = null;
                if (this.currentSpan != null)
                {
                    if (this.currentSpan.aebn().Count > 0)
                    {
                        previous = this.currentSpan.aebn()[this.currentSpan.aebn().Count - 1] as ShapeItem;
                    }
                }
                else if (this.currentPage.zpo().Count > 0)
                {
                    previous = this.currentPage.zpo()[this.currentPage.zpo().Count - 1] as ShapeItem;
                }

                // When the last item already in the span or page was copied from the current
                // template (same ascu object), the first piece continues that line and no new line
                // is made.
                if (previous != null && (object)previous.ascu == (object)this.currentLine)
                {
                    this.AppendRuns(text[num], secondStyle, fontName, fontSize, blod, italic, color, textEffectValue, previous);
                    continue;
                }
            }

            ShapeItem line = new ShapeItem(this.currentLine);
            // Every line except the last gets asda 0. The first line's asda is then overwritten
            // with the spacing computed below.
            if (num != text.Length - 1)
            {
                line.asda(0f);
            }

            if (num == 0)
            {
                if (secondStyle != null)
                {
                    fontSize = secondStyle.yja();
                }
                // Example: ascx 30 and font size 12 gives 30 >= 24, so spacing is asdc + 12; with
                // ascx 20 it stays asdc. With a style, the size comes from yja.
                float spacing = line.ascx() < fontSize * 2f ? line.asdc() : line.asdc() + fontSize;
                line.asda(spacing);
                line.asde(0f);
            }

            // Lines after the first get asdb 0, so only the first piece keeps the template's asdb
            // value.
            if (num > 0 && text.Length > 1)
            {
                line.asdb(0f);
            }

            if (this.currentSpan != null)
            {
                // Non-empty pieces get a trailing carriage return, which AppendRuns turns into a
                // space because a span is open. An empty piece passes an empty string.
                string part = text[num].Length != 0 ? text[num] + '\r' : "";
                this.AppendRuns(part, secondStyle, fontName, fontSize, blod, italic, color, textEffectValue, line);
                this.currentSpan.aebn().Add(line);
            }
            else
            {
                this.AppendRuns(text[num], secondStyle, fontName, fontSize, blod, italic, color, textEffectValue, line);
                this.currentPage.zpo().Add(line);
            }

            // Updated only for newly created lines; continuing a previous line leaves it
            // unchanged.
            this.lastLine = line;
        }
    }

    public void AddText(string url, string fontName, float fontSize, bool blod, bool italic, Color color, int textEffectValue)
    {
        this.WriteText(url, null, fontName, fontSize, blod, italic, color, textEffectValue);
    }

    public void AddTextLine(string url, string fontName, float fontSize, bool blod, bool italic, Color color, int textEffectValue)
    {
        this.WriteText(url, null, fontName, fontSize, blod, italic, color, textEffectValue);
    }

    public void AddTextBlock(string url, string fontName, float fontSize, bool blod, bool italic, Color color, int textEffectValue)
    {
        this.WriteText(url, null, fontName, fontSize, blod, italic, color, textEffectValue);
    }

    /// <summary>
    /// The empty font name and zero size are never used, because a non-null style sends AppendRuns
    /// and the first-line spacing to the style's values.
    /// </summary>
    public void AddStyledText(string url, BorderFlags secondStyle, Color color, int textEffectValue)
    {
        this.WriteText(url, secondStyle, "", 0f, false, false, color, textEffectValue);
    }

    public void AddStyledLine(string url, BorderFlags secondStyle, Color color, int textEffectValue)
    {
        this.WriteText(url, secondStyle, "", 0f, false, false, color, textEffectValue);
    }

    public void AddStyledBlock(string url, BorderFlags secondStyle, Color color, int textEffectValue)
    {
        this.WriteText(url, secondStyle, "", 0f, false, false, color, textEffectValue);
    }

    /// <summary>
    /// Size and location are multiplied by the current scale. The ZId attribute is read only when
    /// sep is non-null and contains it.
    /// </summary>
    public void AddImage(PointF location, SizeF size, byte[] imgData, bool repeatX, bool repeatY, bool fit, FormatAttributes sep)
    {
        spr148 img = new spr148();
        img.tli(new SizeF(size.Width * this.scale, size.Height * this.scale));
        img.tli(imgData);
        img.tlh(repeatX);
        img.tlj(repeatY);
        img.tli(fit);

        if (sep != null && sep.anly(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ZId))
        {
            img.tlg = (int)sep.anlz(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ZId);
        }

        img.tli(new PointF(location.X * this.scale, location.Y * this.scale));
        this.currentPage.zpo().Add(img);
    }

    /// <summary>
    /// Merges each group into the first kept group whose bounds overlap it, then repeats until a
    /// pass merges nothing, since grown bounds can reach groups that were kept apart. groups must
    /// hold at least one item.
    /// </summary>
    private void MergeOverlapping(ref ArrayList groups)
    {
        ArrayList newArr = new ArrayList();
        bool flag = false;
        newArr.Add(groups[0]);

        for (int i = 1; i < groups.Count; i++)
        {
            LineGroup b = groups[i] as LineGroup;
            bool merged = false;
            for (int j = 0; j < newArr.Count; j++)
            {
                LineGroup a = newArr[j] as LineGroup;
                RectangleF intersect = a.Bounds;
                intersect.Intersect(b.Bounds);
                // RectangleF.IsEmpty is true for a zero-width or zero-height intersection, so
                // rectangles that only touch stay separate.
                if (!intersect.IsEmpty)
                {
                    a.MergeWith(b);
                    flag = true;
                    merged = true;
                    break;
                }
            }

            if (!merged)
            {
                newArr.Add(b);
            }
        }

        if (flag)
        {
            // Each pass that merges leaves at least one fewer group, so the recursion ends.
            groups = newArr;
            MergeOverlapping(ref groups);
        }
    }

    /// <summary>
    /// Bounds each element, clips them by the clip paths of its ancestors, merges overlapping
    /// bounds, and renders each merged group into one image. Groups get consecutive z-indexes from
    /// zIndex.
    /// </summary>
    private void RenderGroups(TextElement[] elements, int zIndex)
    {
        if (elements.Length == 0)
        {
            return;
        }

        ArrayList groups = new ArrayList();
        for (int i = 0; i < elements.Length; i++)
        {
            PathBuilder4 elementPath = new PathBuilder4();
            elements[i].__n454f63ac30c8322997ef025e((ElementVisitor)elementPath);
            if (TransformMatrix.akpq(elements[i].__nd4735e3a265e16eee03f5971(), (TransformMatrix)null))
            {
                elements[i].ihx(new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f));
            }

            RectangleF clip = default(RectangleF);
            bool clipped = false;
            // Walks the ihk() parent chain and intersects the bounds of every clip element with a
            // positive ihn(). The clip's own matrix, when present, wins over its ancestor's.
            for (PageObject graphic = elements[i].ihk() as PageObject; graphic != null; graphic = graphic.ihk() as PageObject)
            {
                TextElement clipElement = graphic.__n4e07408562bedb8b60ce05c1();
                if (clipElement == null || clipElement.ihn() <= 0)
                {
                    continue;
                }

                PathBuilder4 clipPath = new PathBuilder4();
                clipElement.__n454f63ac30c8322997ef025e((ElementVisitor)clipPath);
                TransformMatrix rotation = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
                if (TransformMatrix.akpo(graphic.GetTarget(), (TransformMatrix)null))
                {
                    rotation = graphic.GetTarget();
                }
                if (TransformMatrix.akpo(clipElement.__nd4735e3a265e16eee03f5971(), (TransformMatrix)null))
                {
                    rotation = clipElement.__nd4735e3a265e16eee03f5971();
                }

                RectangleF rec = clipPath.asjx().GetBounds(spr4278.wci(rotation));
                if (clipped)
                {
                    clip.Intersect(rec);
                }
                else
                {
                    clip = rec;
                    clipped = true;
                }
            }

            RectangleF bounds = elementPath.asjx().GetBounds(spr4278.wci(elements[i].__nd4735e3a265e16eee03f5971()));
            LineGroup group = new LineGroup();
            group.Items.Add(i);

            // An element lying fully outside its clip gets no group and is never drawn; a partly
            // clipped one keeps only the visible part.
            if (clipped)
            {
                if (!bounds.IntersectsWith(clip))
                {
                    continue;
                }
                bounds.Intersect(clip);
            }

            group.Bounds = bounds;
            groups.Add(group);
        }

        ArrayList merged = (ArrayList)groups.Clone();
        // The Count check is needed because MergeOverlapping reads the first group
        // unconditionally.
        if (merged.Count > 0)
        {
            MergeOverlapping(ref merged);
        }

        PageRenderer reDvs = new PageRenderer();
        foreach (LineGroup group in merged)
        {
            RectangleF bounds = group.Bounds;
            bool reDvNeedCreate = true;
            try
            {
                RenderGroupImage(elements, group, bounds, 2, reDvs, ref reDvNeedCreate, zIndex);
            }
            catch (OutOfMemoryException)
            {
                // Retries at resolution 1 only if the failure came before the PNG was saved. An
                // error after that point is rethrown, so no image is added twice.
                if (reDvNeedCreate)
                {
                    RenderGroupImage(elements, group, bounds, 1, reDvs, ref reDvNeedCreate, zIndex);
                }
                else
                {
                    throw;
                }
            }
            zIndex++;
        }
    }

    /// <summary>
    /// Splits the collected elements into ranges wherever the next element's z-index exceeds the
    /// current one by more than 1. Each range renders from its first z-index. Example: 3,4,5,9,10
    /// gives ranges starting at 3 and at 9.
    /// </summary>
    public void SortAndGroup(PageObject page, Hashtable zIndexes)
    {
        TransformCollector collector = new TransformCollector();
        page.__n454f63ac30c8322997ef025e((ElementVisitor)collector);

        int start = 0;
        TextElement[] all = collector.ToArray();
        for (int i = 0; i < all.Length; i++)
        {
            // Every element must be a key in zIndexes, because a missing key is cast from null to
            // int.
            if (i != all.Length - 1 && (int)zIndexes[all[i + 1]] - (int)zIndexes[all[i]] <= 1)
            {
                continue;
            }

            TextElement[] range = new TextElement[i - start + 1];
            Array.Copy(all, start, range, 0, range.Length);
            RenderGroups(range, (int)zIndexes[all[start]]);
            start = i + 1;
        }
    }

    private void RenderGroupImage(TextElement[] elements, LineGroup group, RectangleF bounds, int resolution, PageRenderer renderer, ref bool retry, int zIndex)
    {
        // Adds one unit on every side before sizing, and the inflated bounds are also what
        // AddImage places.
        bounds.Inflate(1f, 1f);
        using (Bitmap bitmap = new Bitmap((int)(bounds.Width * resolution), (int)(bounds.Height * resolution), PixelFormat.Format32bppArgb))
        {
            bitmap.SetResolution((float)(96 * resolution), (float)(96 * resolution));
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                // Shifts the group so its top-left corner (bounds.X, bounds.Y) lands at the bitmap
                // origin, with both axes scaled by 0.75.
                graphics.Transform = new Matrix(0.75f, 0f, 0f, 0.75f, -bounds.X * 0.75f, -bounds.Y * 0.75f);
                // Sorting the indexes draws the elements in collection order, whatever order the
                // merges appended them in.
                group.Items.Sort(new Comparer(CultureInfo.CurrentCulture));
                foreach (int index in group.Items)
                {
                    TextElement element = elements[index];
                    renderer.tyj((IElement)element, graphics);
                }

                using (MemoryStream stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Png);
                    // Set only after Save succeeds, which tells RenderGroups that a later failure
                    // must not retry at lower resolution.
                    retry = false;
                    FormatAttributes format = new FormatAttributes();
                    format.anly(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ZId, (object)zIndex);
                    AddImage(new PointF(bounds.X, bounds.Y), new SizeF(bounds.Width, bounds.Height), stream.ToArray(), true, true, true, format);
                }
            }
        }
    }

    private class LineGroup
    {
        private RectangleF bounds;
        private ArrayList items = new ArrayList();

        internal RectangleF Bounds
        {
            get { return this.bounds; }
            set { this.bounds = value; }
        }

        internal ArrayList Items
        {
            get { return items; }
        }

        /// <summary>
        /// Grows the bounds to the union of both rectangles and appends the other group's element
        /// indexes.
        /// </summary>
        internal void MergeWith(LineGroup ar)
        {
            this.bounds = RectangleF.FromLTRB(Math.Min(this.bounds.Left, ar.Bounds.Left), Math.Min(this.bounds.Top, ar.Bounds.Top), Math.Max(this.bounds.Right, ar.Bounds.Right), Math.Max(this.bounds.Bottom, ar.Bounds.Bottom));
            this.items.AddRange((ICollection)ar.items);
        }
    }

    /// <summary>
    /// Visits a page keeping one matrix per entered PageObject. The identity is used when the
    /// object has no target matrix. Each visited text element receives the combined matrix.
    /// </summary>
    internal class TransformCollector : ElementVisitor
    {
        private Stack transforms = new Stack();
        private ArrayList elements = new ArrayList();

        internal TextElement[] ToArray()
        {
            TextElement[] ret = (TextElement[])this.elements.ToArray(typeof(TextElement));
            return ret;
        }

        public override void PushTransform(PageObject state)
        {
            TransformMatrix matrix;
            if (TransformMatrix.akpo(state.GetTarget(), (TransformMatrix)null))
            {
                matrix = state.GetTarget();
            }
            else
            {
                matrix = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
            }
            this.transforms.Push(matrix);
        }

        public override void PopTransform(PageObject state)
        {
            if (this.transforms.Count > 0)
            {
                transforms.Pop();
            }
        }

        /// <summary>
        /// A Stack enumerates from the top, so the innermost matrix is appended first and the
        /// outermost last.
        /// </summary>
        private TransformMatrix CombineTransforms()
        {
            TransformMatrix result = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
            foreach (TransformMatrix matrix in this.transforms)
            {
                result.akpo(matrix, MatrixOrder.Append);
            }
            return result;
        }

        public override void ApplyTransform(TextElement graphicState)
        {
            TransformMatrix newMatrix = CombineTransforms();
            if (TransformMatrix.akpq(graphicState.__nd4735e3a265e16eee03f5971(), (TransformMatrix)null))
            {
                graphicState.ihx(new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f));
            }
            // Changes the element's own matrix in place, so visiting the same page again appends
            // the transforms a second time.
            graphicState.__nd4735e3a265e16eee03f5971().akpo(newMatrix, MatrixOrder.Append);
            elements.Add(graphicState);
        }
    }
}
