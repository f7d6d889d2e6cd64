/*
 * Collects text elements into lines and measures how those lines are spaced vertically. Adding an
 * element either joins it to an existing sprᣝ line or appends it through the base class.
 * Containers are flattened recursively, and sprẼ paragraphs are wrapped in a new sprᣝ first. The
 * measuring methods read the Y of ᜂ() on the children returned by ᜀ(i) and turn those values into
 * spacings. Those spacings feed the line height, the average spacing and the index lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.ConvertToWord
{
    internal class TextLineGroup : spr᭰
    {
        private static float overlapThreshold;
        private static float lineTolerance;

        static TextLineGroup()
        {
            overlapThreshold = 0.75F;
            lineTolerance = 1.5F;
        }

        public TextLineGroup()
        {
        }

        internal override void ᜀ(sprᱬ target)
        {
            base.ᜀ(target);
            sa.ᜀ(target, ᜆ(), sa.ᜃ);
        }

        internal override bool ᜀ(sprῙ element)
        {
            bool result = true;

            if (element is sprᣝ || element is sprἈ)  // text element: join the line it overlaps
            {
                bool added = false;

                // td.ᜑ is tried in both argument orders, and either result reaching 0.75 starts
                // the line search. If neither does, the element is appended as a new entry.
                if (td.ᜑ(element, this) >= overlapThreshold || td.ᜑ(this, element) >= overlapThreshold)
                {
                    foreach (sprᦴ item in this)
                    {
                        // A line is used only if both td.ᜀ checks pass. The first matching sprᣝ
                        // takes the element and the search stops, so an element never lands in two
                        // lines.
                        if (!td.ᜀ(item.ᜇ().ᜂ().Y, element.ᜂ().Y))
                        {
                            continue;
                        }

                        if (!td.ᜀ(item.ᜇ().ᜆ().Y, element.ᜆ().Y, 1.5))
                        {
                            continue;
                        }

                        if (item.ᜇ() is sprᣝ)
                        {
                            spr᭰ line = (sprᣝ)item.ᜇ();
                            line.ᜀ(element);
                            added = true;
                            break;
                        }
                    }
                }

                if (!added)
                {
                    base.ᜀ(element);
                }
            }
            else
            {
                // A sprᣝ is also a spr᭰ but is caught by the text branch above. The branches below
                // therefore flatten only groups and other spr᭰ containers, re-adding each item's
                // ᜇ() through the same tests.
                TextLineGroup group = element as TextLineGroup;
                if (group != null)
                {
                    foreach (sprᦴ item in group)
                    {
                        ᜀ(item.ᜇ());
                    }
                }
                else
                {
                    sprẼ ppara = element as sprẼ;
                    if (ppara != null) // for para
                    {
                        sprᣝ convert = new sprᣝ(ppara);
                        this.ᜀ((sprῙ)convert);
                    }
                    else
                    {
                        spr᭰ table = element as spr᭰;
                        if (table != null)
                        {
                            foreach (sprᦴ item in table)
                            {
                                ᜀ(item.ᜇ());
                            }
                        }
                        else
                        {
                            // The element is not stored; the false result is the only sign of
                            // this.
                            result = false;
                        }
                    }
                }
            }

            return result;
        }

        internal override void ᜀ(ArrayList elements)
        {
            // Each item must be a sprῙ or the cast throws. The bool from each add is ignored, so
            // rejected items are dropped silently.
            System.Collections.IEnumerator e = elements.GetEnumerator();
            try
            {
                while (e.MoveNext())
                {
                    sprῙ f = (sprῙ)e.Current;

                    ᜀ(f);
                }
            }
            finally
            {
                IDisposable disposable = e as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        internal float GetAverageLineSpacing()
        {
            double spacing;

            // Needs three or more children; with two or fewer the result is 0.
            if (dvs() > 2)
            {
                spacing = sprᩋ.ᜀ(GetLineSpacings());
                spacing /= ᜍ();
            }
            else
            {
                spacing = 0d;
            }

            return (float)spacing;
        }

        /// <summary>
        /// Returns end - start - 1 gaps: start 1 and end 4 give Y2 - Y1 and Y3 - Y2. A start below
        /// 0 or an end above dvs() throws.
        /// </summary>
        internal System.Collections.ArrayList GetLineSpacings(int start, int end)
        {
            System.Collections.ArrayList al;

            if (start < 0)
                throw new ArgumentException("" + ToString());

            if (end > dvs())
                throw new ArgumentException("" + this.ToString());

            al = new System.Collections.ArrayList();

            int d = end - start - 1;
            for (int index = 0; index < d; index++)
            {
                double v = ᜀ(index + start + 1).ᜂ().Y - ᜀ(index + start).ᜂ().Y;
                al.Add(v);
            }

            return al;
        }

        internal System.Collections.ArrayList GetLineSpacings()
        {
            // Children at Y 10, 24 and 38 give [14, 14]; one child or none gives an empty list.
            System.Collections.ArrayList al = new System.Collections.ArrayList();

            if (dvs() <= 1)
                return al;

            double y0 = ᜀ(0).ᜂ().Y;
            for (int i = 1; i < dvs(); i++)
            {
                double y1 = ᜀ(i).ᜂ().Y;
                double v = y1 - y0;

                al.Add(v);
                y0 = y1;
            }
            return al;
        }

        internal int IndexOfLine(sprῙ line)
        {
            // Entry i - 1 of GetLineSpacings is the gap ending at child i, hence the returned i -
            // 1. Matching uses exact float equality and child 0 is skipped, so either case gives
            // -1.
            for (int i = 1; i < dvs(); i++)
            {
                PointF e = ᜀ(i).ᜂ();

                if (e.Y == line.ᜂ().Y)
                {
                    return i - 1;
                }
            }
            return -1;
        }

        internal float GetLineHeight()
        {
            double result = 0d;

            if (dvs() > 1)
            {
                result = sprᩋ.ᜀ(GetLineSpacings());
                // Doubling, rounding and halving snaps to the nearest 0.5, so 13.7 becomes 13.5.
                result = Math.Round(result * 2d) / 2d;
            }
            else if (ᜦ() != null)
            {
                // With at most one child, the height comes from the TextLineGroup that ᜦ()
                // returns. It uses the spacing above this group there, or that group's own line
                // height, which can recurse. A result under 6 gives way to this group's ᜆ().Height
                // when that is more than 1 larger.
                TextLineGroup nestTable = ᜦ() as TextLineGroup;
                if (nestTable != null)
                {
                    System.Collections.ArrayList spacings = nestTable.GetLineSpacings();
                    int lineIndex = nestTable.IndexOfLine((sprῙ)this);

                    if (lineIndex <= -1)
                    {
                        result = nestTable.GetLineHeight();
                    }
                    else
                    {
                        result = (double)spacings[lineIndex];
                    }

                    if (result < 6d && ᜆ().Height - result > 1d)
                    {
                        result = ᜆ().Height;
                    }
                }
            }

            if (result == 0d)
            {
                // For one child, the value is the tallest item height plus 0.5, with sprἈ items
                // counting as 1; if this still gives 0, 12 is used.
                if (dvs() == 1)
                {
                    for (int i = 0; i < ᜀ(0).ᜌ(); i++)
                    {
                        sprἈ ch = ᜀ(0).ᜀ(i) as sprἈ;
                        if (ch == null)
                        {
                            result = Math.Max(result, ᜀ(0).ᜀ(i).ᜆ().Height + 0.5);
                        }
                        else
                        {
                            result = Math.Max(result, 1d);
                        }
                    }
                }

                if (result == 0d)
                {
                    result = 12d;
                }
            }

            if (result < 0d)
            {
                return 0;
            }

            // The cast truncates, so 13.5 is returned as 13.
            return (int)result;
        }

        internal HorizontalAlignmentEnum GetAlignment()
        {
            return ResolveAlignment();
        }

        private HorizontalAlignmentEnum ResolveAlignment()
        {
            return HorizontalAlignmentEnum.Left;
        }

        /// <summary>
        /// Returns false with empty lists if any child holds a sprἈ item. Otherwise every child
        /// gets a left indent. Right indents and ᜧ() offsets skip the last child unless it is the
        /// only one, and the result is true only when one of them was added.
        /// </summary>
        private bool GetIndents(out System.Collections.ArrayList leftIndents, out System.Collections.ArrayList startOffsets, out System.Collections.ArrayList rightIndents)
        {
            bool result = true;

            leftIndents = new System.Collections.ArrayList();
            startOffsets = new System.Collections.ArrayList();
            rightIndents = new System.Collections.ArrayList();

            for (int row = 0; row < dvs(); row++)
            {
                for (int col = 0; col < ᜀ(row).ᜌ(); col++)
                {
                    if (ᜀ(row).ᜀ(col) is sprἈ)
                    {
                        result = false;
                        break;
                    }
                }
            }

            if (!result)
            {
                return result;
            }

            result = false;
            for (int i = 0; i < dvs(); i++)
            {
                leftIndents.Add(System.Math.Abs((double)ᜀ(i).ᜆ().Left - ᜆ().Left));

                if (i != dvs() - 1 || dvs() == 1)
                {
                    rightIndents.Add(System.Math.Abs((double)ᜀ(i).ᜆ().Right - ᜆ().Right));
                    startOffsets.Add(System.Math.Abs((double)ᜀ(i).ᜧ().X - ᜧ().X));

                    result = true;
                }
            }

            return result;
        }
    }
}
