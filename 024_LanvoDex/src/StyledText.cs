/*
 * Gathers page elements into one styled text block that keeps its main elements in the base list
 * and keeps superscript and subscript elements in two separate lists, each paired with a flag that
 * records whether it is in use. The constructors and TryAdd fill the main list, and
 * AppendSuperscript and AppendSubscript fill the side lists. Each of these recomputes the cached
 * bounds rectangle; the constructors and a successful TryAdd also reset the cached font style to
 * Undefined so Style recomputes it on demand. LayoutRuns has CollectRuns turn the superscript,
 * subscript and main source elements and any table cells into a sorted list, then merges
 * consecutive TextRun objects into output runs split at table cells. WriteTo, Text, Origin and
 * Move handle the main list and both side lists together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;
using RecognitionMode = LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode;

internal partial class StyledText : ElementList
{
    /// <summary>
    /// Adds every element of the given list to the main list, and leaves the style Undefined so the
    /// first Style call computes it.
    /// </summary>
    internal StyledText(ElementList text) : base()
    {
        for (int i = 0; i < text.ᜍ(); i++)
        {
            base.ᜀ(text.ᜀ(i));
            // Bounds are recomputed after each element, so the rectangle left after the last pass
            // covers all of them.
            this.UpdateBounds();
        }
        this.qxj = FontStyle.Undefined;
    }

    internal StyledText(ElementSet textParts) : base()
    {
        // Each container's held element goes into the main list, and the container's own method is
        // called on it before the next one.
        foreach (ElementContainer aFDoku in textParts)
        {
            base.ᜀ(aFDoku.ᜇ());
            aFDoku.ᜆ();
            this.UpdateBounds();
        }
        this.qxj = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the whole list, so bounds are computed once afterwards.
    /// </summary>
    internal StyledText(ArrayList textArray) : base(textArray)
    {
        this.UpdateBounds();
        this.qxj = FontStyle.Undefined;
    }

    internal StyledText(SourceDocument paraItem) : base(paraItem)
    {
        this.UpdateBounds();
        this.qxj = FontStyle.Undefined;
    }

    /// <summary>
    /// Writes the base content and outlines the block's full bounds, then writes each side list in
    /// use and outlines it with its own Painter value, subscripts before superscripts.
    /// </summary>
    internal override void WriteTo(sprỌ writer)
    {
        base.WriteTo(writer);

        // Write lines
        Painter.ᜀ(writer, this.Bounds(), Painter.qhj);

        if (this.qxg)
        {
            this.qxh.WriteTo(writer);
            Painter.ᜀ(writer, this.qxh.Bounds(), Painter.ᜁ);
        }

        if (this.qxf)
        {
            this.ᜆ.WriteTo(writer);
            Painter.ᜀ(writer, this.ᜆ.Bounds(), Painter.ᜂ);
        }
    }

    /// <summary>
    /// Source documents and table cells go to the base TryAdd, whose result is ignored, so these
    /// types always report success. Another StyledText keeps its roles: its main elements join this
    /// main list and its side lists go through AppendSubscript and AppendSuperscript. Element lists
    /// and paragraph elements are flattened into the main list. Any other type returns false and
    /// leaves bounds and style as they were.
    /// </summary>
    internal override bool TryAdd(PageElement2 newBase)
    {
        bool added = true;

        if (newBase is SourceDocument || newBase is TableCell)
        {
            base.TryAdd(newBase);
        }
        else
        {
            StyledText para = newBase as StyledText;
            if (para != null)
            {
                for (int i = 0; i < para.ᜍ(); i++)
                {
                    base.ᜀ(para.ᜀ(i));
                }

                if (para.qxg)
                {
                    for (int i = 0; i < para.qxh.ᜍ(); i++)
                    {
                        this.AppendSubscript(para.qxh.ᜀ(i));
                    }
                }

                if (para.qxf)
                {
                    for (int i = 0; i < para.ᜆ.ᜍ(); i++)
                    {
                        this.AppendSuperscript(para.ᜆ.ᜀ(i));
                    }
                }
            }
            else if (newBase is ElementList)
            {
                foreach (ElementContainer paraItem in (ElementList)newBase)
                {
                    base.ᜀ(paraItem.ᜇ());
                }
            }
            else if (newBase is ParagraphElement)
            {
                foreach (ElementContainer paraItem in (ParagraphElement)newBase)
                {
                    base.ᜀ(paraItem.ᜇ());
                }
            }
            else
            {
                added = false;
            }
        }

        if (added)
        {
            this.UpdateBounds();
            this.qxj = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// The superscript list is created the first time it is needed. A StyledText argument is
    /// flattened: its main, subscript and superscript elements all land in this superscript list,
    /// so their own sub or super roles are lost. Bounds are updated, but the cached style is not
    /// reset.
    /// </summary>
    internal void AppendSuperscript(PageElement2 newBase)
    {
        this.qxf = true;
        if (this.ᜆ == null)
        {
            this.ᜆ = new ElementList();
        }

        if (newBase is StyledText)
        {
            // Get para out
            StyledText para = (StyledText)newBase;

            for (int i = 0; i < para.ᜍ(); i++)
            {
                this.ᜆ.ᜀ(para.ᜀ(i));
            }

            if (para.qxg)
            {
                for (int paraItem = 0; paraItem < para.qxh.ᜍ(); paraItem++)
                {
                    this.ᜆ.ᜀ(para.qxh.ᜀ(paraItem));
                }
            }

            if (para.qxf)
            {
                for (int paraItem = 0; paraItem < para.ᜆ.ᜍ(); paraItem++)
                {
                    this.ᜆ.ᜀ(para.ᜆ.ᜀ(paraItem));
                }
            }
        }
        else if (newBase is SourceDocument)
        {
            // A single source document is added directly. Every other type besides StyledText is
            // rejected with an exception.
            this.ᜆ.ᜀ(newBase);
        }
        else
        {
            throw new InvalidOperationException("Invalid type conversion");
        }

        this.UpdateBounds();
    }

    /// <summary>
    /// Mirror of AppendSuperscript for the subscript list: a StyledText argument is flattened into
    /// it, a source document is added as is, and other types throw.
    /// </summary>
    internal void AppendSubscript(PageElement2 newBase)
    {
        this.qxg = true;
        if (this.qxh == null)
        {
            this.qxh = new ElementList();
        }

        if (newBase is StyledText)
        {
            // Get para out
            StyledText para = (StyledText)newBase;

            for (int i = 0; i < para.ᜍ(); i++)
            {
                this.qxh.ᜀ(para.ᜀ(i));
            }

            if (para.qxg)
            {
                for (int paraItem = 0; paraItem < para.qxh.ᜍ(); paraItem++)
                {
                    this.qxh.ᜀ(para.qxh.ᜀ(paraItem));
                }
            }

            if (para.qxf)
            {
                for (int paraItem = 0; paraItem < para.ᜆ.ᜍ(); paraItem++)
                {
                    this.qxh.ᜀ(para.ᜆ.ᜀ(paraItem));
                }
            }
        }
        else if (newBase is SourceDocument)
        {
            this.qxh.ᜀ(newBase);
        }
        else
        {
            throw new InvalidOperationException("Invalid type conversion");
        }

        this.UpdateBounds();
    }

    /// <summary>
    /// Starts from the base method's rectangle and then widens it to the side lists. Superscripts
    /// can move the top, left and right edges, and subscripts can move the bottom, left and right
    /// edges. For example, a base rectangle with Y 100 and Height 20 and a superscript whose Top is
    /// 94 becomes Height 26 and Y 94, so the bottom stays at 120.
    /// </summary>
    private void UpdateBounds()
    {
        base.__n8e460346e8391531988bbcb9();
        this.qxi = RectangleProvider.ᜌ();

        if (this.qxf)
        {
            for (int i = 0; i < this.ᜆ.ᜍ(); i++)
            {
                if (qxi.Top > this.ᜆ.ᜀ(i).Bounds().Top)
                {
                    // Height grows by the amount the top moves up, so the bottom edge stays where
                    // it was.
                    qxi.Height += this.qxi.Top - this.ᜆ.ᜀ(i).Bounds().Top;
                    qxi.Y = this.ᜆ.ᜀ(i).Bounds().Y;
                }
                if (qxi.Left > this.ᜆ.ᜀ(i).Bounds().Left)
                {
                    // Width grows before X moves left, which keeps the right edge fixed.
                    qxi.Width += this.qxi.Left - this.ᜆ.ᜀ(i).Bounds().Left;
                    qxi.X = this.ᜆ.ᜀ(i).Bounds().X;
                }
                if (qxi.Right < this.ᜆ.ᜀ(i).Bounds().Right)
                {
                    qxi.Width += this.ᜆ.ᜀ(i).Bounds().Right - qxi.Right;
                }
            }
        }

        if (this.qxg)
        {
            for (int i = 0; i < this.qxh.ᜍ(); i++)
            {
                // Only the bottom is compared for subscripts; Bottom is Y plus Height, so growing
                // Height lowers it without moving the top.
                if (qxi.Bottom < this.qxh.ᜀ(i).Bounds().Bottom)
                {
                    qxi.Height += this.qxh.ᜀ(i).Bounds().Bottom - qxi.Bottom;
                }
                if (qxi.Left > this.qxh.ᜀ(i).Bounds().Left)
                {
                    qxi.Width += this.qxi.Left - this.qxh.ᜀ(i).Bounds().Left;
                    qxi.X = this.qxh.ᜀ(i).Bounds().X;
                }
                if (qxi.Right < this.qxh.ᜀ(i).Bounds().Right)
                {
                    qxi.Width += this.qxh.ᜀ(i).Bounds().Right - qxi.Right;
                }
            }
        }
    }

    /// <summary>
    /// Weights each main element's flags by its text length and ignores the side lists. Each share
    /// of the total length is compared with the 0.7 threshold set in the static constructor. For
    /// example, a regular run of 8 characters and a bold run of 2 give shares of 0.8 and 0.2, so
    /// only Regular is set. Runs of 6 and 4 give 0.6 and 0.4, so the result is Mixed. An element
    /// that is both bold and italic counts toward both shares.
    /// </summary>
    private void DetermineStyle()
    {
        float[] newfonts = new float[3];
        int smallerLength = 0;

        // fonts occurence
        for (int i = 0; i < this.ᜍ(); i++)
        {
            if ((base.ᜀ(i).Style() & FontStyle.Regular) == FontStyle.Regular)
            {
                newfonts[0] += base.ᜀ(i).Text().Length;
            }
            if ((base.ᜀ(i).Style() & FontStyle.Bold) == FontStyle.Bold)
            {
                newfonts[1] += base.ᜀ(i).Text().Length;
            }
            if ((base.ᜀ(i).Style() & FontStyle.Italic) == FontStyle.Italic)
            {
                newfonts[2] += base.ᜀ(i).Text().Length;
            }
            smallerLength += base.ᜀ(i).Text().Length;
        }

        // With zero total length, each float division gives NaN, no comparison succeeds, and the
        // result is Mixed.
        for (int a = 0; a < 3; a++)
        {
            newfonts[a] /= smallerLength;
        }

        bool sameFont = false;
        for (int fontnum = 0; fontnum < 3; fontnum++)
        {
            // More than one share can pass only when elements carry several flags at once, and in
            // that case the flags are combined with OR.
            if (newfonts[fontnum] > ᜊ)
            {
                switch (fontnum)
                {
                    case 0:
                        qxj |= FontStyle.Regular;
                        sameFont = true;
                        break;
                    case 1:
                        qxj |= FontStyle.Bold;
                        sameFont = true;
                        break;
                    case 2:
                        qxj |= FontStyle.Italic;
                        sameFont = true;
                        break;
                }
            }
        }
        if (!sameFont)
        {
            qxj = FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the cached rectangle, which includes superscripts and subscripts, unlike
    /// ContentBounds.
    /// </summary>
    internal override RectangleF Bounds()
    {
        return this.qxi;
    }

    // Split contained parts from object
    internal ArrayList LayoutRuns(bool isJustified, RecognitionMode hyphMode, float minWidth, float maxWidth)
    {
        // Prepare list for values
        ArrayList values = new ArrayList();
        // When the base check holds, nothing is laid out and the result is an empty list.
        if (this.ᜡ())
        {
            return values;
        }

        // Prepare list of members
        ArrayList members = this.CollectRuns(isJustified);

        // Prepare variables
        StringBuilder heyTemp = new StringBuilder(this.ᜍ());
        TextRun valoo = null;
        TextRun checkLittle = null;
        int width = 0;
        // The vertical position is passed by reference to every TextRun call, so each call sees
        // the value left by the previous one.
        float subVerticalPos = 0;

        // Scan members
        for (int go = 0; go < members.Count; go++)
        {
            // Any item that is not a TextRun is either a table cell or nothing added by
            // CollectRuns.
            TextRun current = members[go] as TextRun;
            if (current == null)
            {
                TableCell lineBreak = members[go] as TableCell;
                if (lineBreak != null)
                {
                    if (valoo != null)
                    {
                        // A table cell ends the current line: the pending run receives the
                        // accumulated text, optionally padded, and is emitted before the cell.
                        heyTemp.Append(valoo.ᜊ());

                        // Fill the rest of the line with spaces
                        if (hyphMode == default(RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            float gap = lineBreak.Bounds().Right - valoo.ᜋ().Right;
                            float spaceWidth = valoo.ᜆ();
                            // Converts the gap to the cell's right edge into a number of spaces,
                            // rounding up only when the fraction exceeds 0.6. For example, a gap
                            // of 25 with a space width of 10 gives 2.5 and two spaces, 27 gives
                            // 2.7 and three spaces, and anything up to 0.6 adds none.
                            double spaceCount = gap / spaceWidth;
                            if (spaceCount > 0.6f)
                            {
                                int whole = (int)Math.Floor(spaceCount);
                                int count = spaceCount - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < count; i++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            heyTemp.Append(spaces.ToString());
                        }

                        valoo.ᜀ(heyTemp.ToString());
                        valoo.ᜀ(valoo.ᜅ() + width);
                        if (valoo.ᜃ() != SuperscriptStateEnum.Regular)
                        {
                            valoo.ᜀ(current.ᜁ());
                        }
                        values.Add(valoo);
                    }

                    // Every buffer is cleared at the cell, so text never carries across a table
                    // cell.
                    checkLittle = null;
                    valoo = null;
                    values.Add(lineBreak);
                    heyTemp.Length = 0;
                    width = 0;
                }
            }
            else
            {
                // Only the very first member gets the string computed from minWidth and maxWidth
                // placed in front of its text.
                if (go == 0)
                {
                    string first = current.ᜀ(minWidth, maxWidth, ref subVerticalPos);
                    if (first.Length > 0)
                    {
                        current.ᜀ(first + current.ᜊ());
                    }
                }

                if (valoo != null)
                {
                    heyTemp.Append(valoo.ᜊ());
                    // The string computed from the previous run's position plus width is appended
                    // to the buffer, and its length adds to the width adjustment.
                    string tempo = current.ᜀ(valoo.ᜌ() + valoo.ᜄ().Width, maxWidth, ref subVerticalPos);
                    width += tempo.Length;
                    if (tempo.Length > 0)
                    {
                        heyTemp.Append(tempo);
                    }

                    // When this test passes, the previous run is not emitted, and its text stays
                    // in the buffer to be merged into a later run.
                    if (!current.ᜀ((object)valoo))
                    {
                        valoo.ᜀ(heyTemp.ToString());
                        valoo.ᜀ(valoo.ᜅ() + width);
                        heyTemp.Length = 0;
                        width = 0;
                        if (valoo.ᜃ() != SuperscriptStateEnum.Regular)
                        {
                            valoo.ᜀ(current.ᜁ());
                        }
                        values.Add(valoo);
                    }
                }
            }

            if (valoo != null)
            {
                checkLittle = valoo;
            }
            // valoo always ends up as the item just handled, and it is null after a table cell;
            // checkLittle keeps the last non-null valoo from before it.
            valoo = current;
        }

        if (valoo != null)
        {
            // The last run gets any text still buffered. The literal separator string counts as
            // one extra unit of width.
            if (heyTemp.Length != 0 && checkLittle != null)
            {
                string tempo = checkLittle.ᜀ(valoo.ᜌ() + valoo.ᜄ().Width, maxWidth, ref subVerticalPos);
                if (tempo == "<separator>")
                {
                    width++;
                }
                valoo.ᜀ(valoo.ᜅ() + width);
                valoo.ᜀ(heyTemp.ToString() + tempo + valoo.ᜊ());
            }
            values.Add(valoo);
        }
        return values;
    }

    /// <summary>
    /// Superscript and subscript source documents become TextRun objects tagged with their role,
    /// and main source documents become Regular runs. Table cells are passed through, and other
    /// elements are dropped. The final sort with the static comparer decides the order, not the
    /// insertion order.
    /// </summary>
    private ArrayList CollectRuns(bool forSplit)
    {
        ArrayList tempArray = new ArrayList();
        SourceDocument lineTemp;
        SourceDocument tempWatermake;
        TableCell tempi;

        if (this.qxf)
        {
            foreach (ElementContainer templ in this.ᜆ)
            {
                lineTemp = templ.ᜇ() as SourceDocument;
                if (lineTemp != null)
                {
                    tempArray.Add(new TextRun(lineTemp, forSplit, SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (this.qxg)
        {
            foreach (ElementContainer tempol in this.qxh)
            {
                lineTemp = tempol.ᜇ() as SourceDocument;
                if (lineTemp != null)
                {
                    tempArray.Add(new TextRun(lineTemp, forSplit, SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (ElementContainer line in this)
        {
            tempWatermake = line.ᜇ() as SourceDocument;
            if (tempWatermake != null)
            {
                tempArray.Add(new TextRun(tempWatermake, forSplit, SuperscriptStateEnum.Regular));
            }
            else
            {
                tempi = line.ᜇ() as TableCell;
                if (tempi != null)
                {
                    tempArray.Add(tempi);
                }
            }
        }
        // sort
        tempArray.Sort(StyledText.ᜋ);

        return tempArray;
    }

    /// <summary>
    /// Gathers the containers of the subscript list, then of the superscript list, and leaves out
    /// the main list; the set is empty when neither is in use.
    /// </summary>
    internal ElementSet FlattenedElements()
    {
        ElementSet textparts = new ElementSet();
        if (this.qxg)
            foreach (ElementContainer litem in this.qxh)
                textparts.ᜄ(litem);
        if (this.qxf)
            foreach (ElementContainer litem in this.ᜆ)
                textparts.ᜄ(litem);
        return textparts;
    }

    /// <summary>
    /// With no side lists, the base text is returned unchanged. Otherwise all main, subscript and
    /// superscript elements are passed through LineUtility before their texts are joined, and a
    /// trailing space is added only in this branch.
    /// </summary>
    internal override string Text()
    {
        string retrievedText;

        if (!this.qxf && !this.qxg)
            retrievedText = base.Text();
        else
        {
            // Prepare a list for all connected strings
            ArrayList strings = new ArrayList();

            for (int i = 0; i < this.ᜍ(); i++)
            {
                strings.Add(base.ᜀ(i));
            }

            if (this.qxg)
                for (int i = 0; i < this.qxh.ᜍ(); i++)
                    strings.Add(this.qxh.ᜀ(i));

            if (this.qxf)
                for (int i = 0; i < this.ᜆ.ᜍ(); i++)
                    strings.Add(this.ᜆ.ᜀ(i));

            LineUtility.ᜁ(strings);

            StringBuilder ArlyText = new StringBuilder();

            foreach (PageElement2 textpart in strings)
            {
                ArlyText.Append(textpart.Text());
            }

            // Put a space
            ArlyText.Append(" ");

            retrievedText = ArlyText.ToString();
        }
        return retrievedText;
    }

    /// <summary>
    /// Comes from the base class, unlike Bounds, which returns the rectangle widened to the side
    /// lists.
    /// </summary>
    internal RectangleF ContentBounds()
    {
        return base.ᜃ();
    }

    /// <summary>
    /// The style is computed lazily and cached until the main content changes again.
    /// </summary>
    internal override FontStyle Style()
    {
        if (this.qxj == FontStyle.Undefined)
            this.DetermineStyle();
        return this.qxj;
    }

    /// <summary>
    /// Uses the main content's origin when there is any, then the first subscript, then the first
    /// superscript. With none of these, it throws.
    /// </summary>
    internal override PointF Origin()
    {
        PointF retVal;
        if (this.ᜍ() != 0)
        {
            retVal = base.Origin();
        }
        else if (this.qxg)
        {
            retVal = this.qxh.ᜀ(0).Origin();
        }
        else if (this.qxf)
        {
            retVal = this.ᜆ.ᜀ(0).Origin();
        }
        else
        {
            this.ᜍ();
            throw new InvalidOperationException("Undefined base points");
        }
        return retVal;
    }

    /// <summary>
    /// The offset is the target minus the main content's origin. For example, an origin of (10, 20)
    /// moved to (15, 18) gives (5, -2). Every list and the cached rectangle are shifted by that
    /// same offset, so bounds need no recomputation.
    /// </summary>
    internal override void Move(PointF point)
    {
        // Change pos of first part to set to point, and secondary parts
        // set on same distance with the first part
        PointF basePoint = new PointF(point.X - base.Origin().X, point.Y - base.Origin().Y);
        this.ᜁ(basePoint);

        if (this.qxg)
            this.qxh.ᜁ(basePoint);
        if (this.qxf)
            this.ᜆ.ᜁ(basePoint);
        this.qxi.X += basePoint.X;
        this.qxi.Y += basePoint.Y;
    }

    internal bool HasSubscript()
    {
        return this.qxg;
    }

    internal bool HasSuperscript()
    {
        return this.qxf;
    }

    /// <summary>
    /// Sets the 0.7 share threshold used by DetermineStyle and the comparer that CollectRuns sorts
    /// with.
    /// </summary>
    static StyledText()
    {
        StyledText.ᜊ = 0.7f;
        StyledText.ᜋ = TextRun.ᜀ();
    }
}
