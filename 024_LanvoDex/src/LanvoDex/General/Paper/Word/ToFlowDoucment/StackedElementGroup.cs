/*
 * Converts a group of page elements stacked along one axis into a tree of vt blocks, each backed
 * by a sprᡉ region built from a rectangle. BuildLayout first folds overlapping neighbours into fg
 * children. It then walks the children sorted by left or top edge, adds an empty region wherever
 * two consecutive children leave space, and wraps, reuses or places each child. PlaceChild keeps
 * the last block it made in ᜂ, so a following sprᷥ child overlapping that block by more than one
 * unit joins it instead of getting its own block.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment
{
    internal class StackedElementGroup : fg
    {
        /// <summary>
        /// True stacks children left to right and measures gaps along X; false stacks them top to
        /// bottom and measures along Y.
        /// </summary>
        private bool isHorizontal;
        private vp layoutBlocks;

        internal StackedElementGroup(Boolean horizontal)
        {
            this.isHorizontal = horizontal;
        }

        internal bool IsHorizontal
        {
            get { return isHorizontal; }
        }

        internal vp Blocks
        {
            get { return layoutBlocks; }
            set { layoutBlocks = value; }
        }

        internal vt BuildLayout()
        {
            ᜣ();
            // The outer region takes the flag opposite to IsHorizontal, while gap regions and
            // child regions below take IsHorizontal itself.
            sprᡉ region = CreateRegion(ᜆ(), !IsHorizontal);
            vt result = new vt(region);
            // Merging runs before the sort, so the sorted list already reflects the merged
            // children.
            this.MergeOverlappingChildren();
            RectangleF previous = RectangleF.Empty;

            sprᤨ sorted = IsHorizontal
                ? base.ᜀ(PageElementSortDimensionEnum.Left, false)
                : base.ᜀ(PageElementSortDimensionEnum.Top, false);

            foreach (sprᦺ child in sorted)
            {
                // The first child has no predecessor, so no gap region is made before it; a child
                // with empty bounds also suppresses the gap check for the child after it.
                if (previous != RectangleF.Empty)
                {
                    RectangleF current = child.ᜇ().ᜆ();
                    // With previous.Right 100 and current.Left 112 the gap is 12, and the gap
                    // region spans X 100 to 112 over the group's full height; touching or
                    // overlapping children give a gap of zero or less and no region.
                    float gap = IsHorizontal
                        ? current.Left - previous.Right
                        : current.Top - previous.Bottom;
                    if (gap > 0f)
                    {
                        RectangleF bounds = ᜆ();
                        RectangleF gapBounds = IsHorizontal
                            ? new RectangleF(previous.Right, bounds.Top, gap, bounds.Height)
                            : new RectangleF(bounds.Left, previous.Bottom, bounds.Width, gap);
                        sprᡉ gapRegion = CreateRegion(gapBounds, IsHorizontal);
                        gapRegion.ᜁ(true);
                        gapRegion.ᜀ(false);
                        vt gapBlock = new vt(gapRegion);
                        region.ᜀ(gapRegion);
                        result.ᜀ((sprῒ)gapBlock);
                    }
                }

                previous = child.ᜇ().ᜆ();

                // Non-vt children go through PlaceChild. A vt whose region reports the same ᜁ() as
                // the outer region is wrapped in a new block. Any other vt is added as it is, with
                // its region hung under the outer one.
                vt block = child.ᜇ() as vt;
                if (block == null)
                {
                    this.PlaceChild(child, result, region);
                }
                else if (region.ᜁ() == block.ᜀ().ᜁ())
                {
                    result.ᜀ((sprῒ)this.WrapBlock(block, region));
                }
                else
                {
                    result.ᜀ((sprῒ)block);
                    region.ᜀ(block.ᜀ());
                }
            }

            result.ᜅ(ᜦ());
            return result;
        }

        /// <summary>
        /// The new region uses the block's own bounds and sits between parentRegion and the block's
        /// region, so the region tree mirrors the block nesting.
        /// </summary>
        private vt WrapBlock(vt block, sprᡉ parentRegion)
        {
            sprᡉ region = CreateRegion(block.ᜆ(), IsHorizontal);
            region.ᜀ(false);
            vt wrapper = new vt(region);
            parentRegion.ᜀ(region);
            wrapper.ᜀ((sprῒ)block);
            region.ᜀ(block.ᜀ());
            return wrapper;
        }

        private void MergeOverlappingChildren()
        {
            foreach (sprᦺ child in this)
            {
                // vt children are already laid out and are never merged.
                if (child.ᜇ() is vt)
                {
                    continue;
                }

                // Candidates are sought along the stacking axis with 0.5 as the factor on that
                // axis and 0 on the other.
                sprᤨ candidates = IsHorizontal
                    ? ᜅ(child, 0.5f, 0f)
                    : ᜆ(child, 0f, 0.5f);
                candidates.ᜁ(CollectOverlapping(child, IsHorizontal, candidates));
                if (candidates.ᜇ())
                {
                    continue;
                }

                // Only fg children can absorb others; each absorbed element is added to the group,
                // then ᜆ() is called on its entry.
                fg group = child.ᜇ() as fg;
                if (group == null)
                {
                    continue;
                }

                foreach (sprᦺ other in candidates)
                {
                    group.ᜀ(other.ᜇ());
                    other.ᜆ();
                }
            }
        }

        private static sprᤨ CollectOverlapping(sprᦺ element, bool horizontal, sprᤨ candidates)
        {
            // Builds a new list and leaves candidates untouched; horizontal groups test with rz.ᜋ
            // and vertical ones with rz.ᜊ.
            sprᤨ result = new sprᤨ();
            foreach (sprᦺ candidate in candidates)
            {
                bool overlaps = horizontal
                    ? rz.ᜋ(candidate.ᜇ(), element.ᜇ())
                    : rz.ᜊ(candidate.ᜇ(), element.ᜇ());
                if (overlaps)
                {
                    result.ᜄ(candidate);
                }
            }
            return result;
        }

        private RectangleF StretchToBounds(RectangleF rect)
        {
            // A horizontal group keeps X and Width and takes the group's Y and Height, so
            // (10,40,30,5) inside (0,0,200,60) becomes (10,0,30,60); vertical groups do the same
            // on the other axis.
            RectangleF bounds = ᜆ();
            if (IsHorizontal)
            {
                rect.Height = bounds.Height;
                rect.Location = new PointF(rect.Location.X, bounds.Location.Y);
            }
            else
            {
                rect.Width = bounds.Width;
                rect.Location = new PointF(bounds.Location.X, rect.Location.Y);
            }
            return rect;
        }

        private void AddSortedBlocks(sprᷥ source, fg target)
        {
            ArrayList items = sprᮿ.ᜀ(source, false);
            vp blocks = new vp();
            foreach (sprᷥ item in items)
            {
                ((fg)blocks).ᜀ((sprῒ)item);
            }

            // Entries are ordered by sprẫ and passed through sprᷙ.ᜂ before being copied into
            // target in that order.
            sprẫ sorter = new sprẫ(blocks);
            blocks.ᜀ(sorter.ᜇ());
            sprᷙ.ᜂ(blocks);

            foreach (sprᦺ entry in blocks)
            {
                target.ᜀ(entry.ᜇ());
            }
        }

        private static float HorizontalOverlap(RectangleF first, RectangleF second)
        {
            // The second rectangle is moved onto the first one's row, so only X overlap counts: X
            // 0..50 against X 40..90 gives 10.
            return RectangleF.Intersect(first, new RectangleF(second.X, first.Y, second.Width, first.Height)).Width;
        }

        private void PlaceChild(sprᦺ child, vt parent, sprᡉ parentRegion)
        {
            if (ᜂ != null && child.ᜇ() is sprᷥ)
            {
                float overlap = HorizontalOverlap(ᜂ.ᜆ(), child.ᜇ().ᜆ());
                // An overlap of at most one unit still starts a new block.
                if (overlap > 1f)
                {
                    foreach (sprᦺ item in child.ᜇ())
                    {
                        ᜂ.ᜀ(item.ᜇ());
                    }
                    return;
                }
            }

            RectangleF bounds = this.StretchToBounds(child.ᜇ().ᜆ());
            sprᡉ region = CreateRegion(bounds, IsHorizontal);
            region.ᜀ(false);
            vt block = new vt(region);
            parentRegion.ᜀ(region);

            sprᷥ source = child.ᜇ() as sprᷥ;
            if (source != null)
            {
                this.AddSortedBlocks(source, block);
            }
            else if (child.ᜇ() is StackedElementGroup)
            {
                // A nested group is rebuilt as a horizontal group carrying the same ᜦ() value,
                // with sprᷥ items expanded into sorted blocks.
                StackedElementGroup group = new StackedElementGroup(true);
                group.ᜅ(child.ᜇ().ᜦ());
                foreach (sprᦺ item in child.ᜇ())
                {
                    sprᷥ itemSource = item.ᜇ() as sprᷥ;
                    if (itemSource != null)
                    {
                        this.AddSortedBlocks(itemSource, group);
                    }
                    else
                    {
                        group.ᜀ(item.ᜇ());
                    }
                    block.ᜀ((sprῒ)group);
                }
            }
            else
            {
                block.ᜀ(child.ᜇ());
            }

            parent.ᜀ((sprῒ)block);
            // Remembered so the next sprᷥ child can be folded into this block.
            ᜂ = block;
        }

        private static sprᡉ CreateRegion(RectangleF bounds, bool flag)
        {
            sprὯ[] corners = new sprặ(bounds).ᜋ();
            // The corners are passed starting from index 3, followed by indices 0, 1 and 2.
            return new sprᡉ(corners[3], corners[0], corners[1], corners[2], flag);
        }

        internal override void ᜀ(sprᱟ writer)
        {
            base.ᜀ(writer);
            ke.ᜀ(writer, ᜆ(), ke.ᜄ);
        }

        /// <summary>
        /// Vertical groups always give false; horizontal ones give true once any child's rz.ᜁ value
        /// is below 1.3.
        /// </summary>
        internal bool HasChildBelowRatio()
        {
            bool found = false;
            if (IsHorizontal)
            {
                foreach (sprᦺ child in this)
                {
                    if (rz.ᜁ(child.ᜇ()) < 1.3f)
                    {
                        found = true;
                        break;
                    }
                }
            }
            return found;
        }

        internal bool AllChildrenWithinRatio()
        {
            // A horizontal group with no children returns true, and a value of exactly 1.3 passes
            // this check while failing HasChildBelowRatio.
            if (!IsHorizontal)
            {
                return false;
            }

            bool result = true;
            foreach (sprᦺ child in this)
            {
                if (rz.ᜁ(child.ᜇ()) > 1.3f)
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
    }
}
