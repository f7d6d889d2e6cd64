/*
 * Builds a tree of LayoutBox blocks from the entries of this collection, along one axis: a root
 * instance works left to right and measures gaps along X, and any other instance works top to
 * bottom along Y. BuildLayout first calls AlignPipelines, which regroups entries into container
 * entries. It then walks the entries sorted along the axis and adds a gap block wherever two
 * neighbours leave empty space. Entries that are already LayoutBoxes are nested directly or
 * wrapped by WrapBlock, and all other entries go through AddElement. Every block's Box is
 * registered with one outer Box, and AddElement keeps the last block it made in lastBlock so that
 * later overlapping paragraphs can be merged into it.
 */
using System;
using System.Collections;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    /// <summary>
    /// A block container that lays out its elements side by side or one below the other.
    /// </summary>
    internal class FlowBlockLayout : BoxCollection
    {
        /// <summary>
        /// Set once by the constructor and never changed; it chooses the axis, the sort order and
        /// the flag passed to CreateBox for child boxes.
        /// </summary>
        private bool isRoot;

        /// <summary>
        /// The block most recently created by AddElement. BuildLayout never clears it, so it
        /// carries over between calls on the same instance.
        /// </summary>
        private LayoutBox lastBlock;

        private ElementCollection segments;

        /// <summary>
        /// Initializes a new instance of the FlowBlockLayout class.
        /// </summary>
        internal FlowBlockLayout(bool A_0)
        {
            this.isRoot = A_0;
        }

        /// <summary>
        /// Creates a merge tree of Block Units.
        /// </summary>
        internal LayoutBox BuildLayout()
        {
            this.ᜣ();
            // The outer box takes !IsRoot, the opposite of the flag that gap, wrapped and added
            // child boxes receive.
            Box g = FlowBlockLayout.CreateBox(this.ᜇ(), !this.IsRoot);
            LayoutBox docUnitBlock = new LayoutBox(g);
            // Runs before the sorted scan, so the scan sees entries after they have been regrouped
            // into their containers.
            this.AlignPipelines();
            // Empty means no entry has been scanned yet, so the first entry never produces a gap
            // block.
            System.Drawing.RectangleF lastScannedUnitBlockBounds = System.Drawing.RectangleF.Empty;
            sprὖ bw;
            if (this.IsRoot)
            {
                bw = base.ᜀ(PageElementSortDimensionEnum.Left, false);
            }
            else
            {
                bw = base.ᜀ(PageElementSortDimensionEnum.Top, false);
            }
            sprὖ scanPipelines = bw;
            foreach (ElementEntry page in scanPipelines)
            {
                if (lastScannedUnitBlockBounds != System.Drawing.RectangleF.Empty)
                {
                    // The distance from the previous entry's far edge to this entry's near edge;
                    // for example, Right 100 followed by Left 120 gives 20. A touching or
                    // overlapping pair gives 0 or less and no gap block.
                    float mergeCapacity;
                    if (this.IsRoot)
                    {
                        mergeCapacity = page.ᜇ().ᜇ().Left - lastScannedUnitBlockBounds.Right;
                    }
                    else
                    {
                        mergeCapacity = page.ᜇ().ᜇ().Top - lastScannedUnitBlockBounds.Bottom;
                    }
                    if (mergeCapacity > 0f)
                    {
                        // The gap covers mergeCapacity along the axis. Its cross-axis position and
                        // size come from this.ᜇ(), the same rectangle FitToBounds stretches
                        // elements across.
                        System.Drawing.RectangleF gapRectangle;
                        if (this.IsRoot)
                            gapRectangle = new System.Drawing.RectangleF(lastScannedUnitBlockBounds.Right, this.ᜇ().Top, mergeCapacity, this.ᜇ().Height);
                        else
                            gapRectangle = new System.Drawing.RectangleF(this.ᜇ().Left, lastScannedUnitBlockBounds.Bottom, this.ᜇ().Width, mergeCapacity);
                        Box gapUnit = FlowBlockLayout.CreateBox(gapRectangle, this.IsRoot);
                        // Gap boxes get ᜁ(true) as well as ᜀ(false); boxes from WrapBlock and
                        // AddElement get only ᜀ(false).
                        gapUnit.ᜁ(true);
                        gapUnit.ᜀ(false);
                        LayoutBox gapBlock = new LayoutBox(gapUnit);
                        // Each new box is registered with g as its block is added to docUnitBlock,
                        // which keeps both in scan order.
                        g.ᜀ(gapUnit);
                        docUnitBlock.ᜀ((spr⃖)gapBlock);
                    }
                }
                // Updated after the gap check so that the next gap is measured from this entry.
                lastScannedUnitBlockBounds = page.ᜇ().ᜇ();
                if (page.ᜇ() is LayoutBox)
                {
                    LayoutBox unitBlockContainer = (LayoutBox)page.ᜇ();
                    // A child whose box reports the same ᜁ() value as g is nested one level deeper
                    // through WrapBlock. Otherwise the child goes in directly and its own box is
                    // registered with g.
                    if (g.ᜁ() == unitBlockContainer.ᜀ().ᜁ())
                    {
                        docUnitBlock.ᜀ((spr⃖)this.WrapBlock(unitBlockContainer, g));
                    }
                    else
                    {
                        docUnitBlock.ᜀ((spr⃖)unitBlockContainer);
                        g.ᜀ(unitBlockContainer.ᜀ());
                    }
                }
                else
                {
                    this.AddElement(page, docUnitBlock, g);
                }
            }
            docUnitBlock.ᜅ(this.ᜧ());
            return docUnitBlock;
        }

        /// <summary>
        /// Creates a block covering A_0's rectangle, registers its box with A_1 and places A_0
        /// inside it, so A_0 ends up one level below the returned block.
        /// </summary>
        private LayoutBox WrapBlock(LayoutBox A_0, Box A_1)
        {
            Box gapUnit = FlowBlockLayout.CreateBox(A_0.ᜇ(), this.IsRoot);
            gapUnit.ᜀ(false);
            LayoutBox gapBlock = new LayoutBox(gapUnit);
            A_1.ᜀ(gapUnit);
            gapBlock.ᜀ((spr⃖)A_0);
            gapUnit.ᜀ(A_0.ᜀ());
            return gapBlock;
        }

        /// <summary>
        /// Align top/left of scanpipelines.
        /// </summary>
        private void AlignPipelines()
        {
            // LayoutBox entries are skipped. A root uses ᜅ with (0.5f, 0f) and any other instance
            // uses ᜆ with (0f, 0.5f); ClonePipelines then narrows that result.
            foreach (ElementEntry current in this)
            {
                if (current.ᜇ() is LayoutBox)
                    continue;
                sprὖ startPipelines;
                if (this.IsRoot)
                {
                    startPipelines = this.ᜅ(current, 0.5f, 0f);
                }
                else
                {
                    startPipelines = this.ᜆ(current, 0f, 0.5f);
                }
                startPipelines.ᜁ(FlowBlockLayout.ClonePipelines(current, this.IsRoot, startPipelines));
                if (startPipelines.ᜇ())
                    continue;
                // Only an entry that is itself a BoxCollection can take the matches. Each match is
                // added to it and then has ᜆ() called on it.
                BoxCollection previousBlockContainer = current.ᜇ() as BoxCollection;
                if (previousBlockContainer == null)
                    continue;
                foreach (ElementEntry page in startPipelines)
                {
                    previousBlockContainer.ᜀ(page.ᜇ());
                    page.ᜆ();
                }
            }
        }

        /// <summary>
        /// Clone pipelines start from top, left.
        /// </summary>
        /// <param name="A_1">True for clone from left,false for clone from top.</param>
        private static sprὖ ClonePipelines(ElementEntry A_0, bool A_1, sprὖ A_2)
        {
            // Builds a new collection, leaving A_2 as it was, and keeps only the entries for which
            // the Geometry test chosen by A_1 passes.
            sprὖ pipelines = new sprὖ();
            foreach (ElementEntry pipeline in A_2)
            {
                bool leadingIsBehind;
                if (A_1)
                {
                    leadingIsBehind = Geometry.ᜋ(pipeline.ᜇ(), A_0.ᜇ());
                }
                else
                {
                    leadingIsBehind = Geometry.ᜊ(pipeline.ᜇ(), A_0.ᜇ());
                }
                if (leadingIsBehind)
                    pipelines.ᜄ(pipeline);
            }
            return pipelines;
        }

        /// <summary>
        /// Stretches the rectangle over the container's height or width.
        /// </summary>
        private System.Drawing.RectangleF FitToBounds(System.Drawing.RectangleF A_0)
        {
            // RectangleF is a struct, so A_0 is a copy. For a root, A_0 (10,5,30,8) inside
            // (0,0,200,100) becomes (10,0,30,100); otherwise it becomes (0,5,200,8).
            if (this.IsRoot)
            {
                System.Drawing.RectangleF bounds = this.ᜇ();
                A_0.Height = bounds.Height;
                A_0.Location = new System.Drawing.PointF(A_0.Location.X, this.ᜇ().Location.Y);
            }
            else
            {
                System.Drawing.RectangleF bounds = this.ᜇ();
                A_0.Width = bounds.Width;
                A_0.Location = new System.Drawing.PointF(this.ᜇ().Location.X, A_0.Location.Y);
            }
            return A_0;
        }

        private void AddSplitParts(ParagraphLayout A_0, BoxCollection A_1)
        {
            // Splits the paragraph into parts, reorders them through ElementWrapper and
            // ListHelper.ᜂ, and then appends them to A_1 in that order.
            ArrayList splittedPartList = ElementUtil.ᜀ(A_0, false);
            ElementCollection pageElementSortedList = new ElementCollection();
            System.IDisposable disposable = splittedPartList as System.IDisposable;
            try
            {
                foreach (ParagraphLayout item in splittedPartList)
                {
                    ((BoxCollection)pageElementSortedList).ᜀ((spr⃖)item);
                }
            }
            finally
            {
                if (disposable != null)
                    disposable.Dispose();
            }
            ElementWrapper orderAlgorithmFilter = new ElementWrapper(pageElementSortedList);
            pageElementSortedList.ᜀ(orderAlgorithmFilter.ᜇ());
            ListHelper.ᜂ(pageElementSortedList);
            foreach (ElementEntry joinableUnit in pageElementSortedList)
            {
                A_1.ᜀ(joinableUnit.ᜇ());
            }
        }

        /// <summary>
        /// Get size difference: same left-top.(Ignore space)
        /// </summary>
        private static float OverlapWidth(System.Drawing.RectangleF A_0, System.Drawing.RectangleF A_1)
        {
            // A_1's horizontal span is moved into A_0's vertical band, so only X overlap counts.
            // For example, X 0..100 against X 80..150 gives 20, and spans that do not overlap give
            // 0.
            return System.Drawing.RectangleF.Intersect(A_0, new System.Drawing.RectangleF(A_1.X, A_0.Top, A_1.Width, A_0.Height)).Width;
        }

        /// <summary>
        /// Adds an element to the block, merging paragraphs into the previous block when they overlap it.
        /// </summary>
        private void AddElement(ElementEntry A_0, LayoutBox A_1, Box A_2)
        {
            float gapSize = 0;

            // A paragraph that overlaps lastBlock horizontally by more than 1 has its children
            // appended to lastBlock. Nothing is then added to A_1 or A_2, and lastBlock stays the
            // same.
            if (this.lastBlock != null && A_0.ᜇ() is ParagraphLayout)
            {
                gapSize = FlowBlockLayout.OverlapWidth(this.lastBlock.ᜇ(), A_0.ᜇ().ᜇ());
                if (gapSize > 1f)
                {
                    foreach (ElementEntry item in A_0.ᜇ())
                    {
                        this.lastBlock.ᜀ(item.ᜇ());
                    }
                    return;
                }
            }
            // In every other case the element's rectangle is stretched across the cross axis
            // before its box is registered with A_2.
            System.Drawing.RectangleF rw = this.FitToBounds(A_0.ᜇ().ᜇ());

            Box newUnit = FlowBlockLayout.CreateBox(rw, this.IsRoot);
            newUnit.ᜀ(false);
            LayoutBox newBlock = new LayoutBox(newUnit);
            A_2.ᜀ(newUnit);
            if (A_0.ᜇ() is ParagraphLayout)
            {
                ParagraphLayout docElement = (ParagraphLayout)A_0.ᜇ();
                this.AddSplitParts(docElement, newBlock);
            }
            else if (A_0.ᜇ() is FlowBlockLayout)
            {
                // A nested FlowBlockLayout is rebuilt as a new root instance whatever this
                // instance's IsRoot is. Its paragraphs are split into parts and its other children
                // are copied across.
                FlowBlockLayout docUnit = new FlowBlockLayout(true);
                docUnit.ᜅ(A_0.ᜇ().ᜧ());
                foreach (ElementEntry item in A_0.ᜇ())
                {
                    ParagraphLayout paragraph = item.ᜇ() as ParagraphLayout;
                    if (paragraph != null)
                        this.AddSplitParts(paragraph, docUnit);
                    else
                        docUnit.ᜀ(item.ᜇ());
                    newBlock.ᜀ((spr⃖)docUnit);
                }
            }
            else
                newBlock.ᜀ(A_0.ᜇ());
            A_1.ᜀ((spr⃖)newBlock);
            // Changes only when a new block was created, never on a merge.
            this.lastBlock = newBlock;
        }

        /// <summary>
        /// Creates a box covering the rectangle.
        /// </summary>
        private static Box CreateBox(System.Drawing.RectangleF A_0, bool A_1)
        {
            // The four points from RectangleConverter are passed to Box in the order 3, 0, 1, 2.
            RectangleConverter matrix = new RectangleConverter(A_0);
            Point[] matrixes = matrix.ᜋ();
            return new Box(matrixes[3], matrixes[0], matrixes[1], matrixes[2], A_1);
        }

        internal bool IsRoot
        {
            get
            {
                return this.isRoot;
            }
        }

        internal override void Draw(RenderContext A_0)
        {
            base.Draw(A_0);
            DrawHelper.ᜀ(A_0, this.ᜇ(), DrawHelper.ᜄ);
        }

        /// <summary>
        /// Only a root can need a split; it returns true at the first entry whose Geometry.ᜁ value
        /// is below 1.3, and false for an empty root.
        /// </summary>
        internal bool NeedsSplit()
        {
            if (!this.IsRoot)
            {
                return false;
            }
            foreach (ElementEntry item in this)
            {
                if (Geometry.ᜁ(item.ᜇ()) < 1.3f)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only a root can return true, and it does so when no entry's Geometry.ᜁ value exceeds
        /// 1.3; an empty root therefore returns true.
        /// </summary>
        internal bool HasWideSegments()
        {
            if (!this.IsRoot)
            {
                return false;
            }
            foreach (ElementEntry item in this)
            {
                if (Geometry.ᜁ(item.ᜇ()) > 1.3f)
                {
                    return false;
                }
            }
            return true;
        }

        internal ElementCollection Segments
        {
            get
            {
                return this.segments;
            }
            set
            {
                this.segments = value;
            }
        }
    }
}
