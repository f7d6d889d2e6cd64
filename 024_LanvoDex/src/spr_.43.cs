/*
 * Gathers items into a block of children, merging items whose position matches an existing child
 * into that child and flattening nested containers. It also measures vertical spacing from the Y
 * of each child's location. The gap lists feed the average-gap helpers. The spacing estimate falls
 * back to this block's gap inside its parent block, then to element heights, then to 12. A private
 * routine records each child's left, right and center offsets from the block.
 */
using System;
using System.Collections;
using LanvoDex.General.Find;
using System.Drawing;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Barcode;
using LanvoDex.HtmlConverter;
using LanvoDex.HtmlConverter.Qt;
using LanvoDex.Security;
using Spire.License;

internal class spr᷿ : spr᭱
{
    internal override void ᜀ(sprᱭ A_0)
    {
        base.ᜀ(A_0);
        sh.ᜀ(A_0, this.ᜆ(), sh.ᜃ);
    }
    /// <summary>
    /// Returns true when the item was absorbed and false for unsupported types. Anything that is
    /// not a sprᣝ or sprἉ is unwrapped or converted, then sent back through this method, so all
    /// leaf items reach the first branch.
    /// </summary>
    internal override bool ᜀ(sprῙ A_0)
    {
        bool result = true;
        if (A_0 is sprᣝ || A_0 is sprἉ)
        {
            // When both th.ᜑ values fall below dtx (0.75), the item is appended as a new child
            // without searching for a child to merge into.
            if (th.ᜑ(A_0, this) < spr᷿.dtx && th.ᜑ(this, A_0) < spr᷿.dtx)
            {
                base.ᜀ(A_0);
                return result;
            }
            bool flag = false;
            // Otherwise the first child that passes all three tests gets the item. Its location Y
            // must match, its rectangle Y must be within the 1.5 tolerance, and it must be a sprᣝ.
            // If no child qualifies, the item becomes a new child.
            foreach (sprᦴ sprᦴ3 in this)
            {
                PointF location = sprᦴ3.ᜇ().ᜂ();
                if (!th.ᜀ(location.Y, A_0.ᜂ().Y))
                {
                    continue;
                }
                RectangleF rectangleF = sprᦴ3.ᜇ().ᜆ();
                if (!th.ᜀ(rectangleF.Y, A_0.ᜆ().Y, 1.5))
                {
                    continue;
                }
                if (!(sprᦴ3.ᜇ() is sprᣝ))
                {
                    continue;
                }
                ((spr᭱)sprᦴ3.ᜇ()).ᜀ(A_0);
                flag = true;
                break;
            }
            if (!flag)
            {
                base.ᜀ(A_0);
            }
            return result;
        }
        // A nested block is flattened: each child's content is re-added one by one, so it is
        // merged under the same rules as new items.
        spr᷿ block = A_0 as spr᷿;
        if (block != null)
        {
            foreach (sprᦴ sprᦴ in block)
            {
                this.ᜀ(sprᦴ.ᜇ());
            }
            return result;
        }
        sprẽ sprẽ = A_0 as sprẽ;
        if (sprẽ != null)
        {
            // The item is wrapped in a new sprᣝ, so it takes the merge branch above on the
            // recursive call.
            this.ᜀ((sprῙ)new sprᣝ(sprẽ));
            return result;
        }
        spr᭱ spr᭱ = A_0 as spr᭱;
        if (spr᭱ != null)
        {
            foreach (sprᦴ sprᦴ2 in spr᭱)
            {
                this.ᜀ(sprᦴ2.ᜇ());
            }
            return result;
        }
        // Unrecognised types are rejected and nothing is added.
        result = false;
        return result;
    }
    /// <summary>
    /// The per-item results are discarded, so rejected items are dropped without notice.
    /// </summary>
    internal override void ᜀ(ArrayList A_0)
    {
        foreach (sprῙ a in A_0)
        {
            this.ᜀ(a);
        }
    }
    internal float ᜁ()
    {
        double num;
        // Fewer than three children gives 0. The combined gap value is divided by ᜍ().
        if (this.dtu() > 2)
        {
            ArrayList gaps = this.ᜃ();
            num = (double)sprᩋ.ᜀ(gaps);
            num /= this.ᜍ();
        }
        else
        {
            num = 0.0;
        }
        return (float)num;
    }
    /// <summary>
    /// Gaps between consecutive children from index A_0 up to A_1 - 1. For example, A_0 = 1 and A_1
    /// = 4 gives Y(2)-Y(1) and Y(3)-Y(2). If A_1 &lt;= A_0 + 1, the list is empty.
    /// </summary>
    internal ArrayList ᜀ(int A_0, int A_1)
    {
        double item;
        if (A_1 > this.dtu() || A_0 < 0)
        {
            throw new ArgumentException(string.Concat(LanvoDex.Actions.PdfNamedAction.b("燛", 4), this.ToString()));
        }
        ArrayList arrayList = new ArrayList();
        int num = A_1 - A_0 - 1;
        int i = 0;
        while (i < num)
        {
            PointF next = this.ᜀ(i + A_0 + 1).ᜂ();
            float nextY = next.Y;
            PointF current = this.ᜀ(i + A_0).ᜂ();
            item = (double)(nextY - current.Y);
            arrayList.Add(item);
            i++;
        }
        return arrayList;
    }
    /// <summary>
    /// Consecutive Y differences over all children. Child Y values 100, 114, 130 give 14 and 16.
    /// Fewer than two children gives an empty list.
    /// </summary>
    internal ArrayList ᜃ()
    {
        double num = 0.0;
        ArrayList arrayList = new ArrayList();
        if (this.dtu() > 1)
        {
            num = (double)this.ᜀ(0).ᜂ().Y;
            int i = 1;
            while (i < this.dtu())
            {
                double num2 = (double)this.ᜀ(i).ᜂ().Y;
                double item = num2 - num;
                arrayList.Add(item);
                num = num2;
                i++;
            }
        }
        return arrayList;
    }
    /// <summary>
    /// Returns the index in the ᜃ() list of the gap that ends at the child whose Y exactly equals
    /// the item's Y. The search starts at child 1, so a match on the first child, or no match,
    /// yields -1.
    /// </summary>
    internal int ᜁ(sprῙ A_0)
    {
        for (int i = 1; i < this.dtu(); i++)
        {
            double lineY = (double)this.ᜀ(i).ᜂ().Y;
            PointF location = A_0.ᜂ();
            if (lineY == location.Y)
            {
                return i - 1;
            }
        }
        return -1;
    }
    internal float ᜄ()
    {
        double num = 0.0;
        if (this.dtu() > 1)
        {
            ArrayList arrayList2 = this.ᜃ();
            num = (double)sprᩋ.ᜀ(arrayList2);
            // Rounds to the nearest half using Math.Round's default banker's rounding, e.g. 13.3
            // becomes 26.6, then 27, then 13.5.
            num *= 2.0;
            num = Math.Round(num);
            num /= 2.0;
        }
        else if (this.ᜦ() != null)
        {
            // A block with one child borrows the gap that ends at it in its parent block. If it is
            // not found there, it uses the parent's own estimate, which may recurse further up.
            spr᷿ parent = this.ᜦ() as spr᷿;
            if (parent != null)
            {
                ArrayList arrayList = parent.ᜃ();
                int num2 = parent.ᜁ((sprῙ)this);
                if (num2 > -1)
                {
                    num = (double)arrayList[num2];
                }
                else
                {
                    num = (double)parent.ᜄ();
                }
                // A small borrowed gap is replaced by this block's height when the height exceeds
                // it by more than 1.
                if (num < 6.0)
                {
                    RectangleF rectangleF = this.ᜆ();
                    if ((double)rectangleF.Height - num > 1.0)
                    {
                        num = (double)this.ᜆ().Height;
                    }
                }
            }
        }
        if (num == 0.0)
        {
            if (this.dtu() == 1)
            {
                // Takes the largest element height plus 0.5, counting each sprἉ element as 1.
                for (int i = 0; i < this.ᜀ(0).ᜌ(); i++)
                {
                    sprἉ sprἉ = this.ᜀ(0).ᜀ(i) as sprἉ;
                    if (sprἉ == null)
                    {
                        num = Math.Max(num, (double)this.ᜀ(0).ᜀ(i).ᜆ().Height + 0.5);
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
            return (float)0;
        }
        // The cast truncates, so 13.5 is returned as 13.
        return (float)(int)num;
    }
    internal LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum ᜇ()
    {
        return this.ᜀ();
    }

    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum ᜀ()
    {
        return LanvoDex.General.Paper.Word.ToFlowDoucment.Format.HorizontalAlignmentEnum.Left;
    }

    /// <summary>
    /// Returns false when any child contains a sprἉ element or there are no children. The break
    /// only leaves the inner loop, but the flag stays false.
    /// </summary>
    private bool ᜀ(out ArrayList A_0, out ArrayList A_1, out ArrayList A_2)
    {
        bool flag = true;
        A_0 = new ArrayList();
        A_1 = new ArrayList();
        A_2 = new ArrayList();
        int i = 0;
        while (i < this.dtu())
        {
            int j = 0;
            while (j < this.ᜀ(i).ᜌ())
            {
                if (this.ᜀ(i).ᜀ(j) is sprἉ)
                {
                    flag = false;
                    break;
                }
                j++;
            }
            i++;
        }
        if (flag)
        {
            flag = false;
            int num = 0;
            while (num < this.dtu())
            {
                ArrayList arrayList = A_0;
                double leftOffset = Math.Abs((double)this.ᜀ(num).ᜆ().Left - this.ᜆ().Left);
                arrayList.Add(leftOffset);
                // The last child is left out of the right and center lists unless it is the only
                // child. Those two lists then have one entry fewer than the left list.
                if (num != this.dtu() - 1 || this.dtu() == 1)
                {
                    ArrayList arrayList2 = A_2;
                    double rightOffset = Math.Abs((double)this.ᜀ(num).ᜆ().Right - this.ᜆ().Right);
                    arrayList2.Add(rightOffset);
                    ArrayList arrayList3 = A_1;
                    double centerOffset = Math.Abs((double)this.ᜀ(num).ᜧ().X - this.ᜧ().X);
                    arrayList3.Add(centerOffset);
                    flag = true;
                }
                num++;
            }
        }
        return flag;
    }

    public spr᷿()
    {
    }
    /// <summary>
    /// dtx is the threshold that decides direct appending in the add method.
    /// </summary>
    static spr᷿()
    {
        dtx = 0.75f;
        dty = 1.5f;
    }
}
