/*
 * Decides whether a page-format block must be written for a requested page size and content
 * rectangle, by comparing them with the width, height and margin attributes already held on the
 * current block of hwh. Layout first resets two values on hwh and appends a carriage-return run
 * where the last run lacks one, then writes a PageFormatWriter when a check calls for it.
 * ApplyLayoutRules repeats three rule passes over an element group, and derived classes place
 * frames through BuildFrameFormat and AddFrame.
 */
#pragma warning disable
using syj;
using syn;
using System;
using System.Drawing;
using System.Linq;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal abstract class PageSetupBase : sprᴏ {
    /// <summary>
    /// Passed as the tolerance when the stored top and left margins are compared with the requested
    /// ones.
    /// </summary>
    private const global::System.Single MarginTolerance = 30f;

    /// <summary>
    /// Set to 1 and 1.5 by the static constructor and scaled by A_0.ᜎ() in BuildFrameFormat.
    /// </summary>
    private static readonly global::System.Single WidthSpacingFactor;
    private static readonly global::System.Single HeightSpacingFactor;

    /// <summary>
    /// When true, Layout writes the page format even if size and margins match.
    /// </summary>
    private global::System.Boolean suppressLayout;

    internal PageSetupBase(sprᾳ A_0)
        : base(null, A_0) {
    }

    internal void Layout(global::System.Drawing.SizeF A_0, global::System.Drawing.RectangleF A_1) {
        global::System.Boolean marginsChanged = MarginsDiffer(A_0, A_1);

        hwh.ᜀ(0f);
        hwh.ᜁ(0f);
        marginsChanged = true;
        EnsureParagraphBreak();
        // The format is written if any one of these four conditions holds.
        if (marginsChanged || hwh.ᜅ().ᜆ() == 0 || SizeDiffers(A_0) || suppressLayout) {
            /// Setting page size
            ApplyPageFormat(A_0, A_1, marginsChanged);
        }
    }

    /// <summary>
    /// Makes no change if either collection is empty, if the previous block is not a non-empty
    /// BoundedElement, or if its last child is not a PageRun. The run "abc" gets a new block
    /// holding "\r", while "x" or "ab\r" is left as it is.
    /// </summary>
    private void EnsureParagraphBreak() {
        if (hwh.ᜅ().ᜆ() == 0 || hwh.ᜃ().ᜆ() == 0) {
            return;
        }

        BoundedElement previous = (global::System.Object)hwh.ᜁ() as BoundedElement;
        if (previous == null || previous.ᜆ() == 0) {
            return;
        }

        global::System.Object last = ((Block)previous).ᜀ(previous.ᜆ() - 1);
        if (!(last is PageRun)) {
            return;
        }

        PageRun run = (PageRun)last;
        if (run.Text.Length <= 1 || run.Text[run.Text.Length - 1] == '\r') {
            return;
        }

        BoundedElement breakBlock = new BoundedElement(new FormatAttributes());
        breakBlock.ᜀ((Block)new PageRun("\r", SuperscriptStateEnum.Regular, new FormatAttributes(), 0));
        hwh.ᜃ().ᜀ((Block)breakBlock);
    }

    /// <summary>
    /// Delegates to the ᜀ overload with a new, empty PageElementList and returns its result.
    /// </summary>
    internal override global::System.Boolean ApplyTo(spr⃚ A_0) {
        FlowPageLayout flowLayout = A_0 as FlowPageLayout;
        if (A_0 == null) {
            throw new global::System.ArgumentException("type of element is not analogous with that of formater. " + this);
        }

        global::System.Boolean result = true;
        PageElementList pending = new PageElementList();
        result &= this.ᜀ(flowLayout, pending);
        return result;
    }

    private global::System.Boolean SizeDiffers(global::System.Drawing.SizeF A_0) {
        global::System.Single width = (global::System.Single)hwh.ᜃ().ᜇ().ᜂ(FormatAttributeEnum.Width);
        global::System.Single height = (global::System.Single)hwh.ᜃ().ᜇ().ᜂ(FormatAttributeEnum.Height);

        // Returns true unless both width and height compare equal to the requested size.
        return !(GeometryHelper2.ᜀ(width, A_0.Width) && GeometryHelper2.ᜀ(height, A_0.Height));
    }

    /// <summary>
    /// Returns true when hwh.ᜅ() is empty or no TopMargin is stored. Otherwise only top and left
    /// are compared; bottom and right never affect the result.
    /// </summary>
    private global::System.Boolean MarginsDiffer(global::System.Drawing.SizeF A_0, global::System.Drawing.RectangleF A_1) {
        global::System.Boolean changed = false;
        if (hwh.ᜅ().ᜆ() == 0) {
            changed = true;
        }
        else {
            if (!hwh.ᜃ().ᜇ().HasAttribute(FormatAttributeEnum.TopMargin)) {
                changed = true;
            }
            else {
                global::System.Single top = (global::System.Single)hwh.ᜃ().ᜇ().ᜂ(FormatAttributeEnum.TopMargin);

                /// If the size or margin of two page has more 30
                /// , then should set the size and margin of page to current
                changed = !GeometryHelper2.ᜀ(top, A_1.Top, (global::System.Double)MarginTolerance);
                global::System.Single left = (global::System.Single)hwh.ᜃ().ᜇ().ᜂ(FormatAttributeEnum.LeftMargin);
                changed |= !GeometryHelper2.ᜀ(left, A_1.Left, (global::System.Double)MarginTolerance);
            }
        }
        return changed;
    }

    private void ApplyPageFormat(global::System.Drawing.SizeF A_0, global::System.Drawing.RectangleF A_1, global::System.Boolean A_2) {
        /// Setting page size
        FormatAttributes format = new FormatAttributes();
        format.SetAttribute(FormatAttributeEnum.Width, (global::System.Object)A_0.Width);
        format.SetAttribute(FormatAttributeEnum.Height, (global::System.Object)A_0.Height);

        if (A_2) {
            format.SetAttribute(FormatAttributeEnum.TopMargin, (global::System.Object)sprᴕ.Min(A_1.Top, 0f));
            // Bottom and right are measured from the page edges; for a height of 792 and a
            // rectangle bottom of 720, the value 72 goes with 0f to sprᴕ.Min.
            format.SetAttribute(FormatAttributeEnum.BottomMargin, (global::System.Object)sprᴕ.Min(A_0.Height - A_1.Bottom, 0f));
            format.SetAttribute(FormatAttributeEnum.LeftMargin, (global::System.Object)sprᴕ.Min(A_1.Left, 0f));
            format.SetAttribute(FormatAttributeEnum.RightMargin, (global::System.Object)sprᴕ.Min(A_0.Width - A_1.Right, 0f));
        }

        PageFormatWriter writer = new PageFormatWriter(format);
        // The same writer is added to hwh.ᜅ() and also passed to hwh.ᜀ.
        hwh.ᜅ().ᜀ((Block)writer);
        hwh.ᜀ((Block)writer);
    }

    internal static void ApplyLayoutRules(ElementGroup A_0, PageElementList A_1) {
        global::System.Boolean changed = false;

        // The flag accumulates across passes, so the loop stops early only while no pass has
        // reported a change. After the first change, every remaining pass runs, and children are
        // rearranged after each one.
        for (global::System.Int32 pass = 0; pass < sprᵎ.ᜀ(); pass++) {
            changed |= sprᵎ.ᜁ(A_0, A_1);
            changed |= ElementUtil.ᜀ(A_0, A_1);
            changed |= sprᵎ.ᜀ(A_0, A_1);

            if (!changed) {
                break;
            }
            A_0.ArrangeChildren();
        }
    }

    internal global::System.Boolean SuppressLayout {
        set {
            suppressLayout = value;
        }
    }

    protected FormatAttributes BuildFrameFormat(spr⃚ A_0) {
        FormatAttributes format = new FormatAttributes();
        format.SetAttribute(FormatAttributeEnum.Y, (global::System.Object)A_0.ᜇ().Y);
        // Pads the height by ᜎ() times 1.5, so a height of 100 with ᜎ() of 10 gives 115. The width
        // takes the larger of ᜋ() and the box width, then adds ᜎ() once.
        format.SetAttribute(FormatAttributeEnum.Height, (global::System.Object)(A_0.ᜇ().Height + A_0.ᜎ() * HeightSpacingFactor));
        format.SetAttribute(FormatAttributeEnum.X, (global::System.Object)A_0.ᜇ().X);
        format.SetAttribute(FormatAttributeEnum.Width, (global::System.Object)(global::System.Math.Max(A_0.ᜋ(), A_0.ᜇ().Width) + A_0.ᜎ() * WidthSpacingFactor));
        return format;
    }

    /// <summary>
    /// Adds a spr᳟ built from the sequence and its frame format to hwh.ᜄ(), then hands the bottom
    /// edge of the sequence's bounds to hwh.ᜀ.
    /// </summary>
    protected void AddFrame(BoxSequence A_0) {
        FormatAttributes format = BuildFrameFormat((spr⃚)A_0);
        hwh.ᜄ().ᜀ((Block)new spr᳟(A_0, false, true, A_0.Marked, format));
        hwh.ᜀ(A_0.Bounds.Bottom);
    }

    static PageSetupBase() {
        WidthSpacingFactor = 1f;
        HeightSpacingFactor = 1.5f;
    }
}
