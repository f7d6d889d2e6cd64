/*
 * Groups text elements into lines and measures the spacing between them. AddElement flattens
 * groups, containers and glyphs into TextBlock or ITextRun elements. It then appends each one as a
 * child or, when an existing TextBlock child lines up with it, nests it in that block.
 * GetLineSpacings gives the anchor-Y differences between consecutive TextLine values from ᜀ(i),
 * and MeanSpacing, ContentHeight and IndexOfLine all build on that list.
 */
using System;
using System.Drawing;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ElementGroup : ElementContainer
{
    private static float minOverlapRatio = 0.75f;

    internal override void Render(RenderContext A_0)
    {
        base.Render(A_0);
        ElementPainter.ᜀ(A_0, Bounds(), ElementPainter.ᜃ);
    }

    internal override bool AddElement(spr⃛ A_0)
    {
        bool flag = true;

        if (A_0 is TextBlock || A_0 is ITextRun)
        {
            // Both argument orders must stay below minOverlapRatio for a direct append; a value of
            // 0.75 or more either way starts the search for a matching child.
            if (GeometryUtil.ᜑ(A_0, this) < minOverlapRatio && GeometryUtil.ᜑ(this, A_0) < minOverlapRatio)
            {
                base.AddElement(A_0);
                return flag;
            }

            bool flag2 = false;

            // Each child is cast to TextRun. The first child whose ᜇ() element passes both
            // position checks and is a TextBlock receives the element, and the loop stops.
            foreach (TextRun run in this)
            {
                PointF anchor = run.ᜇ().Anchor();

                if (!GeometryUtil.ᜀ(anchor.Y, A_0.Anchor().Y))
                {
                    continue;
                }

                RectangleF area = run.ᜇ().Bounds();

                // Top edges are compared, with an extra argument of 1.5, after the anchor Y check
                // has passed.
                if (!GeometryUtil.ᜀ(area.Y, A_0.Bounds().Y, 1.5))
                {
                    continue;
                }

                if (run.ᜇ() is TextBlock)
                {
                    ((ElementContainer)run.ᜇ()).AddElement(A_0);

                    flag2 = true;

                    break;
                }
            }

            if (!flag2)
            {
                base.AddElement(A_0);
            }

            return flag;
        }

        // Other inputs are flattened by feeding each child back through AddElement. A glyph is
        // first wrapped in a TextBlock so that it takes the text branch, and any other type
        // returns false.
        ElementGroup group = A_0 as ElementGroup;

        if (group != null)
        {
            foreach (TextRun run in group)
            {
                AddElement(run.ᜇ());
            }
            return flag;
        }

        GlyphElement glyph = A_0 as GlyphElement;

        if (glyph != null)
        {
            TextBlock block = new TextBlock(glyph);

            AddElement(block);
            return flag;
        }

        ElementContainer container = A_0 as ElementContainer;

        if (container != null)
        {
            foreach (TextRun run in container)
            {
                AddElement(run.ᜇ());
            }
            return flag;
        }

        return false;
    }

    internal override void AddElements(ArrayList A_0)
    {
        foreach (spr⃛ spr⃛ in A_0)
        {
            AddElement(spr⃛);
        }
    }

    internal float MeanSpacing()
    {
        double num;

        // With two rows or fewer the result is 0. Otherwise the Statistics.ᜀ value of the spacings
        // is divided by AverageHeight.
        if (RowCount() > 2)
        {
            num = Statistics.ᜀ(GetLineSpacings());
            num /= AverageHeight();
        }
        else
        {
            num = 0.0;
        }
        return (float)num;
    }

    /// <summary>
    /// Returns A_1 - A_0 - 1 anchor differences starting at row A_0, so A_0 = 2 and A_1 = 5 give
    /// row3 - row2 and row4 - row3. A negative A_0 or an A_1 above RowCount throws.
    /// </summary>
    internal ArrayList GetRowDeltas(int A_0, int A_1)
    {
        if (A_0 >= 0 && A_1 <= RowCount())
        {
            ArrayList arrayList = new ArrayList();

            int num = A_1 - A_0 - 1;
            int i = 0;

            while (i < num)
            {
                double num2 = ᜀ(i + A_0 + 1).Anchor().Y - ᜀ(i + A_0).Anchor().Y;

                arrayList.Add(num2);
                i++;
            }
            return arrayList;
        }
        throw new ArgumentException("" + ToString());
    }

    /// <summary>
    /// For N rows this returns N - 1 doubles, so anchors at Y 10, 24 and 38 give [14, 14]. Fewer
    /// than two rows give an empty list.
    /// </summary>
    internal ArrayList GetLineSpacings()
    {
        if (RowCount() <= 1)
        {
            return new ArrayList();
        }
        double num = ᜀ(0).Anchor().Y;
        ArrayList arrayList = new ArrayList();

        for (int i = 1; i < RowCount(); i++)
        {
            double num2 = ᜀ(i).Anchor().Y;
            double num3 = num2 - num;
            arrayList.Add(num3);
            num = num2;
        }
        return arrayList;
    }

    /// <summary>
    /// The loop starts at row 1 and returns the row minus one, which is the GetLineSpacings index
    /// of the spacing above that row. A match only on row 0, or no match, gives -1.
    /// </summary>
    internal int IndexOfLine(spr⃛ A_0)
    {
        for (int num = 1; num < RowCount(); num++)
        {
            float num2 = ᜀ(num).Anchor().Y;

            if (A_0.Anchor().Y == num2)
            {
                return num - 1;
            }
        }
        return -1;
    }

    internal float ContentHeight()
    {
        double num = 0.0;

        if (RowCount() > 1)
        {
            ArrayList arrayList = GetLineSpacings();
            // The value is rounded to the nearest half: 13.3 doubles to 26.6, rounds to 27 and
            // halves to 13.5, and the final int cast then returns 13.
            num = Statistics.ᜀ(arrayList);
            num *= 2.0;
            num = Math.Round(num);
            num /= 2.0;
        }
        else if (ᜧ() != null)
        {
            // A single-row group inside another ElementGroup uses the parent's spacing for its
            // line, or the parent's ContentHeight when IndexOfLine gives -1.
            ElementGroup parent = ᜧ() as ElementGroup;

            if (parent != null)
            {
                ArrayList spacings = parent.GetLineSpacings();
                int num2 = parent.IndexOfLine(this);

                if (num2 <= -1)
                {
                    num = parent.ContentHeight();
                }
                else
                {
                    num = (double)spacings[num2];
                }

                // A spacing under 6 that is more than 1 below this group's height is replaced by
                // that height, so 4 with a height of 11 gives 11.
                if (num < 6.0)
                {
                    RectangleF area = Bounds();

                    if (area.Height - num > 1.0)
                    {
                        num = Bounds().Height;
                    }
                }
            }
        }

        if (num == 0.0)
        {
            if (RowCount() == 1)
            {
                // Each non-ITextRun item in the single row offers its height plus 0.5, and each
                // ITextRun offers 1; the maximum is kept, and 12 is used if the result is still
                // zero.
                for (int j = 0; j < ᜀ(0).ItemCount(); j++)
                {
                    ITextRun run = ᜀ(0).ᜀ(j) as ITextRun;

                    if (run == null)
                    {
                        num = Math.Max(num, ᜀ(0).ᜀ(j).Bounds().Height + 0.5);
                    }
                    else
                    {
                        num = Math.Max(num, 1.0);
                    }
                }
            }

            if (num == 0.0)
            {
                num = 12.0;
            }
        }

        if (num < 0.0)
        {
            return 0;
        }

        return (int)num;
    }

    /// <summary>
    /// Always Left.
    /// </summary>
    internal HorizontalAlignmentEnum Alignment()
    {
        return DetectAlignment();
    }

    private HorizontalAlignmentEnum DetectAlignment()
    {
        return HorizontalAlignmentEnum.Left;
    }

    internal float GetFirstLineHeight()
    {
        if (RowCount() == 0)
        {
            return 0f;
        }

        TextLine line = ᜀ(0);

        return line.MaxHeight();
    }
}
