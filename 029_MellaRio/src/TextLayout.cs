/*
 * Lays out a list of styled text elements inside a rectangle and draws them on a Canvas. Render
 * runs a fixed pipeline over the shared element list: DetectOverflow splits the elements into
 * smaller pieces and measures them, RenderTextByTail assigns each piece a position with wrapping,
 * the alignment passes shift those positions horizontally and vertically, RenderConformly lines up
 * baselines, and the Normal pieces are drawn last. Every pass edits the caller's ArrayList in
 * place, inserting, removing and moving elements, so the list no longer holds the original
 * elements afterwards. RenderLines draws positions already in the list without running any layout.
 * Measuring needs the graph field, so it must be set before any measuring helper runs.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Text.RegularExpressions;

/// <summary>
/// Deal with the text display
/// </summary>
internal partial class TextLayout
{
    /// <summary>
    /// Canvas used for measuring and drawing; it is set at the start of Render or RenderLines, and
    /// getTextSize and GetOriFont read it.
    /// </summary>
    private Canvas graph;
    /// <summary>
    /// Layout area; every line starts at its X and is aligned within its Width and Height.
    /// </summary>
    private RectangleF _container;
    private TextFormat2 _format;
    private Font _font;
    /// <summary>
    /// Fallback line advance in pixels, scaled by _yratio; a wrap uses it when no element on the
    /// current line has recorded a height.
    /// </summary>
    private float textheight;
    /// <summary>
    /// Scale factors applied to measured widths (x) and heights (y) and to the baseline shift in
    /// RenderConformly.
    /// </summary>
    private float _xratio;
    private float _yratio;
    /// <summary>
    /// Caller's element list, which the layout passes rewrite in place.
    /// </summary>
    private ArrayList _texts;

    /// <summary>
    /// Chains to the full constructor with both scale ratios set to 1, so measured sizes are used
    /// unscaled.
    /// </summary>
    public TextLayout(RectangleF container, TextFormat2 format, ArrayList texts, Font font) : this (container, format, texts, font,1.0f,1.0f){}

    public TextLayout(RectangleF container, TextFormat2 format, ArrayList texts, Font font,float x,float y)
    {
        this._container = container;
        this._format = format;
        this._texts = texts;
        this._font = font;
        this._xratio =x;
        this._yratio = y;
    }
    /// <summary>
    /// Lay out and draw the text
    /// </summary>
    /// <param name="graph">Graph</param>
    public void Render(Canvas graph)
    {
        //begin to judge
        if (!IsUsable())
        {
            // A container with zero or negative width or height is skipped before any measuring or
            // drawing.
            return;
        }
        // Must be assigned before the measuring below, because getTextSize and GetOriFont read
        // this field.
        this.graph = graph;
        //Get the average height of the text by the orial font
        SizeF size = this.graph.MeasureString("" + StringProvider.getCodeString(0x25b2), _font);
        // The height of the reference string, times _yratio, becomes the default line advance for
        // the wrapping and vertical alignment passes.
        textheight = size.Height * this._yratio;
        if (_texts == null || !(_texts.Count > 0))
        {
            // The reference height is still measured before this empty-list check, so textheight
            // is set even when nothing is drawn.
            return;
        }
        // The order of these passes matters: positions exist only after the first RenderTextByTail
        // call, alignment offsets are added to those positions, and the baseline shift is applied
        // last.
        DetectOverflow(_texts);
        RenderTextByTail(this._texts);
        if (_format.HorizontalAlignment != StringAlignment.Near)
        {
            RenderTextByTail(this._texts, _format.HorizontalAlignment == StringAlignment.Center);
        }
        if (_format.VerticalAlignment != StringAlignment.Near)
        {
            // Center passes true (middle) and Far passes false (bottom); Near leaves the text at
            // the top.
            RenderTextByDefault(this._texts, _format.VerticalAlignment != StringAlignment.Far);
        }
        RenderConformly(this._texts);
        //Judge one by one
        foreach (TextElement sentence in _texts)
        {
            // NewLine and Space elements take part in layout only; only Normal pieces are drawn.
            if (sentence.Mode != TextAlignment2.Normal)
            {
                continue;
            }
            Font textFont = sentence.GetTextFont();
            //turn to the textline
            float defHeight = (GetOriFont(textFont) * textFont.FontFamily.GetCellAscent(textFont.Style) / textFont.FontFamily.GetEmHeight(textFont.Style));
            float b = (GetOriFont(textFont) * textFont.FontFamily.GetCellDescent(textFont.Style) / textFont.FontFamily.GetEmHeight(textFont.Style));
            float s = (GetOriFont(textFont) * textFont.FontFamily.GetLineSpacing(textFont.Style) / textFont.FontFamily.GetEmHeight(textFont.Style));
            // X is reduced by the leftover line gap (line spacing minus ascent minus descent)
            // before drawing.
            sentence.Bounds.X -= s - defHeight - b;
            // GenericTypographic draws without the default padding that GDI+ adds, so the text
            // starts at the laid-out location.
            StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
            this.graph.DrawString(sentence.GetText(), sentence.GetTextFont(), new SolidBrush(sentence.GetTextColor()), sentence.Bounds.Location, sf);
        }
    }
    /// <summary>
    /// Draw the Text at the places already laid out
    /// </summary>
    /// <param name="graph">Graph</param>
    /// <param name="isParentV">Not used</param>
    public void RenderLines(Canvas graph, bool isParentV)
    {
        //begin to judge
        if (!IsUsable())
        {
            // RenderLines only draws; it relies on Bounds set by an earlier Render on the same
            // list, and the list is left unchanged.
            return;
        }
        this.graph = graph;
        if (_texts == null || !(_texts.Count > 0))
        {
            return;
        }
        foreach (TextElement sentence in _texts)
        {
            if (sentence.Mode != TextAlignment2.Normal)
            {
                continue;
            }
            StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
            this.graph.DrawString(sentence.GetText(), sentence.GetTextFont(), new SolidBrush(sentence.GetTextColor()), sentence.Bounds.Location, sf);
        }
    }
    /// <summary>
    /// whether can draw the text
    /// </summary>
    /// <returns></returns>
    private bool IsUsable()
    {
        // Only the container size is checked; the element list is checked separately by each
        // caller.
        if (this._container.Width <= 0 || this._container.Height <= 0)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Split the texts into lines, words and spaces and measure every part
    /// </summary>
    /// <param name="texts">texts</param>
    private void DetectOverflow(ArrayList texts)
    {
        // The first pass splits each element's text with this pattern. Each non-empty piece
        // becomes a Normal element, and a NewLine element is inserted between neighbouring pieces.
        Regex strReg = new Regex(@"(\S)");

        for (int i = 0; i < texts.Count; i++)
        {
            TextElement txt1 = (TextElement)texts[i];
            // A split that returns one piece or none leaves the element untouched.
            String[] str = strReg.Split(txt1.GetText());
            if (str.Length <= 1)
            {
                continue;
            }
            for (int j = 0; j < str.Length; j++)
            {
                if (str[j] != "")
                {
                    TextElement txt_ss = new TextElement(str[j], txt1.GetTextFont(), txt1.GetTextColor(), TextAlignment2.Normal);
                    // Inserting at i pushes the original forward, and i++ keeps i on the original,
                    // so the new pieces end up before it in order.
                    texts.Insert(i, txt_ss);
                    i++;
                }
                if (j != str.Length - 1)
                {
                    TextElement txt_s = new TextElement("", txt1.GetTextFont(), txt1.GetTextColor(), TextAlignment2.NewLine);
                    texts.Insert(i, txt_s);
                    i++;
                }
            }
            // This removes the original once its pieces are in place. The i-- cancels the loop's
            // i++, so the next original element is read next and the new pieces are not split
            // again.
            texts.RemoveAt(i);
            i--;
        }

        // The second pass turns each match of wordReg into a Space element, text between matches
        // into Normal elements, and any text after the last match into a trailing Normal element.
        // It removes the original the same way as the first pass.
        Regex wordReg = new Regex("");

        for (int i = 0; i < texts.Count; i++)
        {
            TextElement txt = (TextElement)texts[i];
            MatchCollection matches = wordReg.Matches(txt.GetText());
            if (matches.Count <= 0)
            {
                continue;
            }
            int start = 0;
            for (int k = 0; k < matches.Count; k++)
            {
                if (matches[k].Index > start)
                {
                    TextElement word = new TextElement(txt.GetText().Substring(start, matches[k].Index - start), txt.GetTextFont(), txt.GetTextColor(), TextAlignment2.Normal);
                    texts.Insert(i, word);
                    i++;
                }
                TextElement space = new TextElement(matches[k].Value, txt.GetTextFont(), txt.GetTextColor(), TextAlignment2.Space);
                texts.Insert(i, space);
                i++;
                start = matches[k].Index + matches[k].Value.Length;
                // The tail is added only when characters remain after the last match, that is,
                // when start is still within the text.
                if (k == matches.Count - 1 && start <= txt.GetText().Length - 1)
                {
                    TextElement tail = new TextElement(txt.GetText().Substring(start), txt.GetTextFont(), txt.GetTextColor(), TextAlignment2.Normal);
                    texts.Insert(i, tail);
                    i++;
                }
            }
            texts.RemoveAt(i);
            i--;
        }

        // The final pass measures every element and scales it by the ratios. NewLine elements are
        // measured as an empty string, so they carry a height but their text is ignored.
        for (int i = 0; i < texts.Count; i++)
        {
            TextElement txt = (TextElement)texts[i];
            SizeF size;
            if (txt.Mode == TextAlignment2.NewLine)
            {
                size = getTextSize("", txt.GetTextFont());
            }
            else
            {
                size = getTextSize(txt.GetText(), txt.GetTextFont());
            }
            size.Width *= _xratio;
            size.Height *= _yratio;
            txt.Size = size;
        }
    }
    /// <summary>
    /// Analyse the description with midway
    /// </summary>
    /// <param name="st">Yield it by st</param>
    /// <param name="description">Phrase that deserves to be analysed</param>
    private void AnalyseDescription(FontInfo2 st, String description)
    {
        // The text before the first comma is taken as the name, and the space-separated tokens
        // after it set style flags on st. Without a comma the whole description is the name.
        int edgeComma = description.IndexOf(',');
        if (edgeComma != -1)
        {
            st.SetName(description.Substring(0, edgeComma));
            description = description.Substring(edgeComma + 1);
            String[] splits = description.Split(new char[] { ' ' });

            for (int i = 0; i < splits.Length; i++)
            {
                // The tokens ltr and rtl set bold, and eastasian sets italic.
                if (splits[i] == "ltr" || splits[i] == "rtl")
                {
                    st.SetIsBold(true);
                    continue;
                }
                if (splits[i] == "eastasian" || splits[i] == "")
                {
                    st.SetIsItalic(true);
                    continue;
                }
                if (splits[i] == "" || splits[i] == "")
                {
                    st.SetIsItalic(false);
                    st.SetIsBold(false);
                    continue;
                }
            }
            return;
        }
        st.SetName(description);
    }
    /// <summary>
    /// Split the string at the given width
    /// </summary>
    /// <param name="text">Analysed string</param>
    /// <param name="width">Width of the string,which is the max size of a row under normal situation</param>
    /// <param name="font">Font used to analyse</param>
    /// <returns>Array that contains two strings,which are the front part of string and the later part of string</returns>
    private String[] AnalyseString(String text, float width, Font font)
    {
        // A null or empty text gives two empty strings, and a one-character text is returned whole
        // even if it is wider than width.
        if (text == null || text.Length < 1)
        {
            return new String[] { "", "" };
        }
        if (text.Length == 1)
        {
            return new String[] { text, "" };
        }
        String[] stg = new String[2];
        // The prefix grows one character at a time until its measured width exceeds width. The
        // head is the prefix before that character; the tail starts at breakAt-2 when that is
        // positive, otherwise at breakAt-1. Example: if "abcd" is the first prefix over the limit,
        // breakAt is 4, the head is "abc" and the tail starts at index 2.
        int breakAt = 1;
        while (breakAt <= text.Length)
        {
            string str = text.Substring(0, breakAt);
            SizeF size = getTextSize(str,font);
            if (size.Width > width)
            {
                stg[0] = text.Substring(0, breakAt - 1);
                stg[1] = text.Substring(breakAt - 2 > 0 ? breakAt - 2 : breakAt - 1);
                return stg;
            }
            breakAt++;
        }
        // This is reached only if the whole text fits, in which case both entries are still null.
        return stg;
    }
    /// <summary>
    /// Measure the string
    /// </summary>
    /// <param name="source">string to analyse</param>
    /// <param name="font">font to be used</param>
    /// <returns>string size</returns>
    private SizeF getTextSize(string source, Font font) 
    {
        // Measures with an effectively unbounded layout size so that no wrapping happens during
        // measuring. It needs graph to be set.
        return GraphicsHelper.MeasureTextSize(graph,source, font,new SizeF(Int32.MaxValue,Int32.MaxValue));
    }
    /// <summary>
    /// Detect whether the first char of StrDetect is within the range of double bytes characters
    /// </summary>
    /// <param name="StrDetect">String to be detected</param>
    /// <returns></returns>
    private bool IsDblByteChar(String StrDetect)
    {
        // Reads the first character without checking length, so the string needs at least one
        // character. The result is true only when that code is strictly between the two bounds.
        if (StrDetect[0] <= 0x4E00)
        {
            return false;
        }
        if (StrDetect[0] >= 0x9FA5)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Lay out the texts line by line in the container
    /// </summary>
    /// <param name="texts"></param>
    private void RenderTextByTail(ArrayList texts)
    {
        // The origin is the pen position. tempHeight is the tallest element on the current line,
        // with float.MinValue meaning nothing on the line has set a height yet. Each wrap sets X
        // back to the container's left edge and adds tempHeight, or textheight as a fallback, to
        // Y.
        PointF origin = this._container.Location;
        float tempHeight = float.MinValue;
        for (int i = 0; i < texts.Count; i++)
        {
            TextElement currentSentence = (TextElement)texts[i];
            float rest = this._container.Right - origin.X;
            if (currentSentence.Mode == TextAlignment2.NewLine)
            {
                // A NewLine spans the full container width. If the line is empty, Y advances by
                // the NewLine's own measured height instead of textheight.
                currentSentence.Bounds = new RectangleF(this._container.X, origin.Y, this._container.Width, currentSentence.Size.Height);
                origin.X = this._container.X;
                origin.Y += tempHeight == float.MinValue ? currentSentence.Size.Height : tempHeight;
                tempHeight = float.MinValue;
                continue;
            }
            if (currentSentence.Mode == TextAlignment2.Space)
            {
                if (currentSentence.Size.Width < rest)
                {
                    currentSentence.Bounds.Location = origin;
                    currentSentence.Bounds.Size = currentSentence.Size;
                    origin.X += currentSentence.Size.Width;
                    continue;
                }
                // A Space that does not fit is stretched to the remaining width and ends the line,
                // so the next piece starts at the left edge.
                currentSentence.Size.Width = rest;
                currentSentence.Bounds.Location = origin;
                currentSentence.Bounds.Size = currentSentence.Size;
                origin.X = this._container.X;
                origin.Y += tempHeight == float.MinValue ? textheight : tempHeight;
                tempHeight = float.MinValue;
                continue;
            }
            if (currentSentence.Mode != TextAlignment2.Normal)
            {
                continue;
            }

            TextElement last = i > 0 ? (TextElement)texts[i - 1] : null;
            if (last != null && last.Mode == TextAlignment2.Space)
            {
                // A word after a space that is wider than the rest of the line starts a new line.
                // If it is still wider than the container it fills that line and the line wraps
                // again.
                if (currentSentence.Size.Width > rest)
                {
                    // move down to another line
                    origin.X = this._container.X;
                    origin.Y += tempHeight == float.MinValue ? textheight : tempHeight;
                    tempHeight = currentSentence.Size.Height;
                    rest = this._container.Right - origin.X;
                    currentSentence.Bounds.Location = origin;
                    currentSentence.Bounds.Size = currentSentence.Size;
                    if (currentSentence.Size.Width < rest)
                    {
                        origin.X += currentSentence.Size.Width;
                        continue;
                    }
                    origin.X = this._container.X;
                    origin.Y += tempHeight == float.MinValue ? textheight : tempHeight;
                    tempHeight = float.MinValue;
                    continue;
                }

                // union the word that follows
                float wordwidthsum = currentSentence.Size.Width;
                // The scan collects the Normal pieces that follow, stopping at a double-byte
                // piece, a non-Normal element, or once the total width exceeds rest. This keeps a
                // word made of several pieces on one line where possible.
                int end = i + 1;
                for (; end < texts.Count; end++)
                {
                    TextElement t = (TextElement)texts[end];
                    if (t.Mode != TextAlignment2.Normal || IsDblByteChar(t.GetText()))
                    {
                        break;
                    }
                    wordwidthsum += t.Size.Width;
                    if (wordwidthsum > rest)
                    {
                        break;
                    }
                }
                if (wordwidthsum <= rest)
                {
                    // If the whole run fits, all its pieces are placed side by side. The i--
                    // undoes the extra increment, because the inner loop leaves i at end and the
                    // outer loop also increments it.
                    for (; i < end; i++)
                    {
                        TextElement ts = (TextElement)texts[i];
                        ts.Bounds.Location = origin;
                        ts.Bounds.Size = ts.Size;
                        if (tempHeight < ts.Size.Height)
                        {
                            tempHeight = ts.Size.Height;
                        }
                        origin.X += ts.Size.Width;
                    }
                    i--;
                    continue;
                }
                // If the run does not fit and the line already has content, the line wraps and i--
                // retries the same element on the fresh line.
                if (origin.X != this._container.X)
                {
                    origin.X = this._container.X;
                    origin.Y += tempHeight == float.MinValue ? textheight : tempHeight;
                    tempHeight = float.MinValue;
                    i--;
                    continue;
                }
                // At the start of a line the run is wider than the container, so pieces are placed
                // one by one, and the piece that overflows is split at the container width.
                for (; i < end; i++)
                {
                    TextElement ts = (TextElement)texts[i];
                    rest -= ts.Size.Width;
                    if (rest < 0f)
                    {
                        // This check is true only after an earlier piece in the run has advanced
                        // X. In that case the line wraps and the outer loop continues with the
                        // overflowing piece.
                        if (origin.X != this._container.X)
                        {
                            origin.X = this._container.X;
                            origin.Y += tempHeight == float.MinValue ? textheight : tempHeight;
                            tempHeight = float.MinValue;
                            break;
                        }
                        String[] parts = AnalyseString(ts.GetText(), this._container.Width, ts.GetTextFont());
                        TextElement head = new TextElement(parts[0], ts.GetTextFont(), ts.GetTextColor(), TextAlignment2.Normal);
                        head.Bounds = new RectangleF(origin, new SizeF(rest, ts.Size.Height));
                        head.Size = head.Bounds.Size;
                        // The head is inserted before ts at index i and keeps the remaining width.
                        // ts keeps the tail and is re-measured, and the tail goes onto the next
                        // line at the new origin.
                        texts.Insert(i, head);
                        ts.SetText(parts[1]);
                        ts.Size = getTextSize(ts.GetText(), ts.GetTextFont());
                        if (tempHeight < ts.Size.Height)
                        {
                            tempHeight = ts.Size.Height;
                        }
                        origin.X = this._container.X;
                        origin.Y += tempHeight == float.MinValue ? textheight : tempHeight;
                        tempHeight = float.MinValue;
                    }
                    ts.Bounds.Location = origin;
                    ts.Bounds.Size = ts.Size;
                    if (tempHeight < ts.Size.Height)
                    {
                        tempHeight = ts.Size.Height;
                    }
                    origin.X += ts.Size.Width;
                }
                continue;
            }

            // A piece narrower than the space left is placed and the pen advances; a piece exactly
            // as wide as the space left is placed and the line ends.
            if (currentSentence.Size.Width < rest)
            {
                currentSentence.Bounds.Location = origin;
                currentSentence.Bounds.Size = currentSentence.Size;
                if (tempHeight < currentSentence.Size.Height)
                {
                    tempHeight = currentSentence.Size.Height;
                }
                origin.X += currentSentence.Size.Width;
                continue;
            }
            if (currentSentence.Size.Width == rest)
            {
                currentSentence.Bounds.Location = origin;
                currentSentence.Bounds.Size = currentSentence.Size;
                if (tempHeight < currentSentence.Size.Height)
                {
                    tempHeight = currentSentence.Size.Height;
                }
                origin.X = this._container.X;
                origin.Y += tempHeight == float.MinValue ? textheight : tempHeight;
                tempHeight = float.MinValue;
                continue;
            }

            // A wider piece is split at the remaining width. The head is inserted at index i and
            // fills the line, and the element itself keeps the tail. Because the element has moved
            // to index i+1, the next iteration lays out the tail on the new line.
            String[] splitstr = AnalyseString(currentSentence.GetText(), rest, currentSentence.GetTextFont());
            TextElement txtsp = new TextElement(splitstr[0], currentSentence.GetTextFont(), currentSentence.GetTextColor(), TextAlignment2.Normal);
            txtsp.Bounds = new RectangleF(origin, new SizeF(rest, currentSentence.Size.Height));
            txtsp.Size = txtsp.Bounds.Size;
            texts.Insert(i, txtsp);
            currentSentence.SetText(splitstr[1]);
            currentSentence.Size = getTextSize(currentSentence.GetText(), currentSentence.GetTextFont());
            if (tempHeight < currentSentence.Size.Height)
            {
                tempHeight = currentSentence.Size.Height;
            }
            origin.X = this._container.X;
            origin.Y += tempHeight == float.MinValue ? textheight : tempHeight;
            tempHeight = float.MinValue;
        }
    }

    /// <summary>
    /// Align each line in the base line of its highest text
    /// </summary>
    /// <param name="texts"></param>
    private void RenderConformly(ArrayList texts)
    {
        // Lines are found by a rise in Bounds.Y between consecutive Normal elements. For each
        // line, highest is the element with the greatest height, and minHeight and maxHeight show
        // whether the heights differ.
        int lineStart = 0;
        float minHeight = float.MaxValue;
        float maxHeight = float.MinValue;
        float lastY = float.MaxValue;
        TextElement highest = null;
        for (int i = 0; i < texts.Count; i++)
        {
            TextElement txt = (TextElement)texts[i];
            if (txt.Mode != TextAlignment2.Normal)
            {
                continue;
            }
            if (txt.Bounds.Y > lastY)
            {
                // A line is adjusted only when its heights differ. Each other Normal element moves
                // down by the highest element's ascent minus its own ascent minus the highest
                // font's line gap, scaled by _yratio. This lines smaller text up with the tallest
                // text's baseline.
                if (minHeight != maxHeight)
                {
                    Font f = highest.GetTextFont();
                    float d1 = GetOriFont(f) * f.FontFamily.GetCellAscent(f.Style) / f.FontFamily.GetEmHeight(f.Style);
                    float d2 = GetOriFont(f) * f.FontFamily.GetCellDescent(f.Style) / f.FontFamily.GetEmHeight(f.Style);
                    float lineSpace = GetOriFont(f) * f.FontFamily.GetLineSpacing(f.Style) / f.FontFamily.GetEmHeight(f.Style);
                    float gap = lineSpace - d1 - d2;
                    for (int k = lineStart; k < i; k++)
                    {
                        TextElement ts = (TextElement)texts[k];
                        if (ts.Mode != TextAlignment2.Normal || ts == highest)
                        {
                            continue;
                        }
                        Font tf = ts.GetTextFont();
                        float ascent = GetOriFont(tf) * tf.FontFamily.GetCellAscent(tf.Style) / tf.FontFamily.GetEmHeight(tf.Style);
                        ts.Bounds.Y += (d1 - ascent - gap) * this._yratio;
                    }
                }
                lineStart = i;
                minHeight = float.MaxValue;
                maxHeight = float.MinValue;
            }
            lastY = txt.Bounds.Y;
            if (txt.Size.Height < minHeight)
            {
                minHeight = txt.Size.Height;
            }
            if (txt.Size.Height > maxHeight)
            {
                maxHeight = txt.Size.Height;
                highest = txt;
            }
        }
        // The last line has no following Y change to close it, so it is adjusted here with the
        // same formula, unless its heights are all equal or no Normal element was seen.
        if (minHeight == maxHeight || minHeight == float.MaxValue || maxHeight == float.MinValue || highest == null)
        {
            return;
        }
        Font lf = highest.GetTextFont();
        float l1 = GetOriFont(lf) * lf.FontFamily.GetCellAscent(lf.Style) / lf.FontFamily.GetEmHeight(lf.Style);
        float l2 = GetOriFont(lf) * lf.FontFamily.GetCellDescent(lf.Style) / lf.FontFamily.GetEmHeight(lf.Style);
        float lastLineSpace = GetOriFont(lf) * lf.FontFamily.GetLineSpacing(lf.Style) / lf.FontFamily.GetEmHeight(lf.Style);
        float lastGap = lastLineSpace - l1 - l2;
        for (int k = lineStart; k < texts.Count; k++)
        {
            TextElement ts = (TextElement)texts[k];
            if (ts.Mode != TextAlignment2.Normal || ts == highest)
            {
                continue;
            }
            Font tf = ts.GetTextFont();
            float ascent = GetOriFont(tf) * tf.FontFamily.GetCellAscent(tf.Style) / tf.FontFamily.GetEmHeight(tf.Style);
            ts.Bounds.Y += (l1 - ascent - lastGap) * this._yratio;
        }
    }

    /// <summary>
    /// Align every line in the center or in the right of the container
    /// </summary>
    /// <param name="texts"></param>
    /// <param name="isCenter">align in the center if true, else in the right</param>
    private void RenderTextByTail(ArrayList texts, bool isCenter)
    {
        // Lines are found by a rise in Bounds.Y. lineWidth sums the widths of all non-NewLine
        // elements on the line, including Space elements.
        int lineStart = 0;
        float lineY = float.MaxValue;
        float lineWidth = 0f;
        for (int i = 0; i < texts.Count; i++)
        {
            TextElement txt = (TextElement)texts[i];
            if (txt.Mode == TextAlignment2.NewLine)
            {
                continue;
            }
            if (txt.Bounds.Y > lineY)
            {
                // spaces in the end of the line do not count
                for (int k = i - 1; k > lineStart; k--)
                {
                    TextElement t = (TextElement)texts[k];
                    if (t.Mode == TextAlignment2.Normal)
                    {
                        break;
                    }
                    if (t.Mode == TextAlignment2.Space)
                    {
                        lineWidth -= t.Size.Width;
                    }
                }
                // Example: with a container width of 200 and a line width of 120, center shifts by
                // 40 and right shifts by 80. Only Normal elements move, because they are the only
                // ones drawn.
                float offset = isCenter ? (this._container.Width - lineWidth) / 2f : this._container.Width - lineWidth;
                for (int k = lineStart; k < i; k++)
                {
                    TextElement t = (TextElement)texts[k];
                    if (t.Mode == TextAlignment2.Normal)
                    {
                        t.Bounds.X += offset;
                    }
                }
                lineWidth = 0f;
                lineStart = i;
            }
            lineWidth += txt.Size.Width;
            lineY = txt.Bounds.Y;
        }
        // The last line is closed here, after the loop, the same way as the others.
        for (int k = texts.Count - 1; k > lineStart; k--)
        {
            TextElement t = (TextElement)texts[k];
            if (t.Mode == TextAlignment2.Normal)
            {
                break;
            }
            if (t.Mode == TextAlignment2.Space)
            {
                lineWidth -= t.Size.Width;
            }
        }
        float lastOffset = isCenter ? (this._container.Width - lineWidth) / 2f : this._container.Width - lineWidth;
        for (int k = lineStart; k < texts.Count; k++)
        {
            TextElement t = (TextElement)texts[k];
            if (t.Mode == TextAlignment2.Normal)
            {
                t.Bounds.X += lastOffset;
            }
        }
    }

    /// <summary>
    /// Align the texts in the middle or in the bottom of the container
    /// </summary>
    /// <param name="texts"></param>
    /// <param name="isCenter">align in the middle if true, else in the bottom</param>
    private void RenderTextByDefault(ArrayList texts, bool isCenter)
    {
        // Walks the list backward and adds up line heights. A line's height is its tallest Normal
        // element, and a new line is detected when Y drops while going backward.
        float lineHeight = float.MinValue;
        float lineY = float.MinValue;
        float totalHeight = 0f;
        for (int i = texts.Count - 1; i >= 0; i--)
        {
            TextElement txt = (TextElement)texts[i];
            if (txt.Mode == TextAlignment2.NewLine)
            {
                // A NewLine closes a line. If the next element is not Normal, that line was empty
                // and counts as textheight; otherwise it counts as the line's own height.
                if (i < texts.Count - 1)
                {
                    if (((TextElement)texts[i + 1]).Mode != TextAlignment2.Normal)
                    {
                        totalHeight += textheight;
                    }
                    else
                    {
                        totalHeight += lineHeight;
                    }
                }
                lineHeight = float.MinValue;
                lineY = float.MinValue;
                continue;
            }
            if (txt.Mode != TextAlignment2.Normal)
            {
                continue;
            }
            if (txt.Bounds.Y < lineY)
            {
                totalHeight += lineHeight;
                lineHeight = float.MinValue;
            }
            lineY = txt.Bounds.Y;
            if (txt.Size.Height > lineHeight)
            {
                lineHeight = txt.Size.Height;
            }
        }
        if (lineHeight != float.MinValue)
        {
            totalHeight += lineHeight;
        }
        // Example: with a container height of 300 and a total height of 120, middle shifts by 90
        // and bottom shifts by 180; a total taller than the container gives a negative shift.
        float offset = isCenter ? (this._container.Height - totalHeight) / 2f : this._container.Height - totalHeight;
        for (int i = texts.Count - 1; i >= 0; i--)
        {
            TextElement txt = (TextElement)texts[i];
            if (txt.Mode == TextAlignment2.Normal)
            {
                txt.Bounds.Y += offset;
            }
        }
    }
    /// <summary>
    /// get the ori size
    /// </summary>
    /// <returns></returns>
    private float GetOriFont(Font font)
    {
        // The font height in the graph context's units, rounded up to an integer. It is used above
        // to scale font design metrics, so it needs graph to be set.
        return GraphicsHelper.CeilToInt(graph.Context().GetFontHeight(font));
    }
}
