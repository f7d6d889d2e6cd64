/*
 * Collects text runs and shapes into one container and keeps separate lists for superscript and
 * subscript runs. It also keeps a combined bounding box that covers all three lists. The
 * constructors and Add feed content in, flattening nested containers, lists and sequences, while
 * AppendSuperscripts and AppendSubscripts fill the script lists. Each of these paths ends by
 * rebuilding scriptBounds, which Bounds returns in place of the main-element box. Any change of
 * content resets style to Undefined, and Style recomputes it lazily from how much text carries
 * each flag. BuildFragments sorts regular runs, script runs and shapes together and merges
 * neighbouring fragments into text pieces, inserting spacing between them and padding before
 * shapes.
 */
using System;
using System.Drawing;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal partial class TextContainer : ElementList {
    /// <summary>
    /// Share of characters, weighted by text length, that a flag must exceed for ComputeStyle to
    /// set it; 0.7 means more than 70 percent.
    /// </summary>
    static internal readonly float StyleThreshold = 0.7f;
    /// <summary>
    /// Comparer used in GetFragments to sort the mixed list of TextFragment and ShapeElement
    /// objects into output order.
    /// </summary>
    static internal readonly IComparer FragmentComparer = TextFragment.CreateComparer();

    /// <summary>
    /// Each element goes through this class's Add, so nested containers, lists and sequences are
    /// flattened; style is left Undefined so that the first Style call computes it.
    /// </summary>
    internal TextContainer(ElementList elements) {
        for (int i = 0; i < elements.GetCount(); i++) {
            Add(elements.GetElement(i));
            UpdateScriptBounds();
        }
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The item's content is taken before the item is released, so Release runs only after the
    /// content has already been added here.
    /// </summary>
    internal TextContainer(ElementCollection items) {
        foreach (LayoutItem item in items) {
            Add(item.Content());
            item.Release();
            UpdateScriptBounds();
        }
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Unlike the other constructors, hands the list straight to the base constructor; scriptBounds
    /// still has to be built because Bounds returns it.
    /// </summary>
    internal TextContainer(ArrayList elements) : base(elements) {
        UpdateScriptBounds();
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextContainer(TextRun run) : base((ContentElement) run) {
        UpdateScriptBounds();
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main contents and the combined outline first, then each script list with its own
    /// outline colour, so script boxes appear on top.
    /// </summary>
    internal override void Draw(RenderContext3 context) {
        base.Draw(context);
        DrawingHelper.DrawRectangle(context, Bounds(), DrawingHelper.BoundsColor);
        if (hasSubscript) {
            subscripts.Draw(context);
            DrawingHelper.DrawRectangle(context, subscripts.Bounds(), DrawingHelper.SubscriptColor);
        }
        if (hasSuperscript) {
            superscripts.Draw(context);
            DrawingHelper.DrawRectangle(context, superscripts.Bounds(), DrawingHelper.SuperscriptColor);
        }
    }

    /// <summary>
    /// Runs and shapes are stored directly. A container is flattened: its main elements are
    /// re-added one by one and its script lists are appended to this container's script lists.
    /// Lists and sequences are walked item by item. Any other type is rejected with false.
    /// </summary>
    internal override bool Add(ContentElement element) {
        bool added = true;
        if (element is TextRun) {
            base.Add(element);
        } else if (element is ShapeElement) {
            base.Add(element);
        } else {
            TextContainer container = element as TextContainer;
            if (container != null) {
                for (int i = 0; i < container.GetCount(); i++) {
                    // Recursive Add, so a nested element that is itself a container or list is
                    // flattened as well.
                    Add(container.GetElement(i));
                }
                if (container.hasSubscript) {
                    for (int i = 0; i < container.subscripts.GetCount(); i++) {
                        AppendSubscripts(container.subscripts.GetElement(i));
                    }
                }
                if (container.hasSuperscript) {
                    for (int i = 0; i < container.superscripts.GetCount(); i++) {
                        AppendSuperscripts(container.superscripts.GetElement(i));
                    }
                }
            } else {
                ElementList list = element as ElementList;
                if (list != null) {
                    foreach (LayoutItem item in list) {
                        Add(item.Content());
                    }
                } else {
                    ElementSequence sequence = element as ElementSequence;
                    if (sequence != null) {
                        foreach (LayoutItem item in sequence) {
                            Add(item.Content());
                        }
                    } else {
                        added = false;
                    }
                }
            }
        }
        // Only a successful add rebuilds bounds and clears the cached style, so a rejected element
        // leaves both as they were.
        if (added) {
            UpdateScriptBounds();
            style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Sets the flag and creates the list on first use. A run is appended as is. A container gives
    /// its main, subscript and superscript elements all to this one superscript list, so nested
    /// script levels collapse into a single level. Any other type throws.
    /// </summary>
    internal void AppendSuperscripts(ContentElement element) {
        hasSuperscript = true;
        if (superscripts == null) {
            superscripts = new ElementList();
        }
        if (element is TextRun) {
            superscripts.Add(element);
        } else if (element is TextContainer) {
            TextContainer container = (TextContainer) element;
            for (int i = 0; i < container.GetCount(); i++) {
                superscripts.Add(container.GetElement(i));
            }
            if (container.hasSubscript) {
                for (int i = 0; i < container.subscripts.GetCount(); i++) {
                    superscripts.Add(container.subscripts.GetElement(i));
                }
            }
            if (container.hasSuperscript) {
                for (int i = 0; i < container.superscripts.GetCount(); i++) {
                    superscripts.Add(container.superscripts.GetElement(i));
                }
            }
        } else {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2));
        }

        UpdateScriptBounds();
    }

    /// <summary>
    /// Works like AppendSuperscripts but fills the subscript list; from a container, its main,
    /// subscript and superscript elements all land in this subscript list.
    /// </summary>
    internal void AppendSubscripts(ContentElement element) {
        hasSubscript = true;
        if (subscripts == null) {
            subscripts = new ElementList();
        }
        if (element is TextRun) {
            subscripts.Add(element);
        } else if (element is TextContainer) {
            TextContainer container = (TextContainer) element;
            for (int i = 0; i < container.GetCount(); i++) {
                subscripts.Add(container.GetElement(i));
            }
            if (container.hasSubscript) {
                for (int i = 0; i < container.subscripts.GetCount(); i++) {
                    subscripts.Add(container.subscripts.GetElement(i));
                }
            }
            if (container.hasSuperscript) {
                for (int i = 0; i < container.superscripts.GetCount(); i++) {
                    subscripts.Add(container.superscripts.GetElement(i));
                }
            }
        } else {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
        }

        UpdateScriptBounds();
    }

    /// <summary>
    /// Starts from the base bounding box and grows it. Superscripts can raise the top and widen the
    /// box to the left or right. Subscripts can lower the bottom and widen it. For example, a main
    /// box with Y 10 and height 12 and a superscript whose top is 6 gives height 16 and Y 6, so the
    /// bottom stays at 22.
    /// </summary>
    private void UpdateScriptBounds() {
        base.RecalculateBounds();
        scriptBounds = boundingBox.ToRectangleF();
        if (hasSuperscript) {
            for (int i = 0; i < superscripts.GetCount(); i++) {
                if (scriptBounds.Top > superscripts.GetElement(i).Bounds().Top) {
                    scriptBounds.Height = scriptBounds.Height + (scriptBounds.Top - superscripts.GetElement(i).Bounds().Top);
                    scriptBounds.Y = superscripts.GetElement(i).Bounds().Y;
                }
                // Growing to the left moves X and adds the same amount to Width, so Right stays
                // where it was before the right-edge check.
                if (scriptBounds.Left > superscripts.GetElement(i).Bounds().Left) {
                    scriptBounds.Width = scriptBounds.Width + (scriptBounds.Left - superscripts.GetElement(i).Bounds().Left);
                    scriptBounds.X = superscripts.GetElement(i).Bounds().X;
                }
                if (scriptBounds.Right < superscripts.GetElement(i).Bounds().Right) {
                    scriptBounds.Width = scriptBounds.Width + (superscripts.GetElement(i).Bounds().Right - scriptBounds.Right);
                }
            }
        }
        if (hasSubscript) {
            for (int i = 0; i < subscripts.GetCount(); i++) {
                if (scriptBounds.Bottom < subscripts.GetElement(i).Bounds().Bottom) {
                    scriptBounds.Height = scriptBounds.Height + (subscripts.GetElement(i).Bounds().Bottom - scriptBounds.Bottom);
                }
                if (scriptBounds.Left > subscripts.GetElement(i).Bounds().Left) {
                    scriptBounds.Width = scriptBounds.Width + (scriptBounds.Left - subscripts.GetElement(i).Bounds().Left);
                    scriptBounds.X = subscripts.GetElement(i).Bounds().X;
                }
                if (scriptBounds.Right < subscripts.GetElement(i).Bounds().Right) {
                    scriptBounds.Width = scriptBounds.Width + (subscripts.GetElement(i).Bounds().Right - scriptBounds.Right);
                }
            }
        }
    }

    /// <summary>
    /// Sums text lengths per flag over the main elements only; script runs do not count. Each sum
    /// is divided by the total length, and every ratio above StyleThreshold is ORed into style.
    /// Example: a bold run "Hello" (5 characters) and a regular run "ab" (2 characters) give a bold
    /// ratio of 5/7, about 0.71, so Bold is set. The regular ratio of about 0.29 is not.
    /// </summary>
    private void ComputeStyle() {
        float[] ratios = new float[3];
        int totalLength = 0;
        for (int i = 0; i < GetCount(); i++) {
            if ((base.GetElement(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) {
                ratios[0] += base.GetElement(i).Text().Length;
            }
            if ((base.GetElement(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) {
                ratios[1] += base.GetElement(i).Text().Length;
            }
            if ((base.GetElement(i).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) {
                ratios[2] += base.GetElement(i).Text().Length;
            }
            totalLength += base.GetElement(i).Text().Length;
        }

        for (int i = 0; i < 3; i++) {
            ratios[i] /= totalLength;
        }

        bool matched = false;
        for (int i = 0; i < 3; i++) {
            if (ratios[i] > StyleThreshold) {
                switch (i) {
                    case 0:
                        style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        matched = true;
                        break;
                    case 1:
                        style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        matched = true;
                        break;
                    case 2:
                        style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        matched = true;
                        break;
                }
            }
        }
        // When no flag passes the threshold, style becomes Mixed, replacing whatever value style
        // held.
        if (!matched) {
            style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the combined box including scripts; BaseBounds gives the box of the main elements
    /// alone.
    /// </summary>
    internal override RectangleF Bounds() {
        return scriptBounds;
    }

    /// <summary>
    /// The fragments come sorted from GetFragments. The variable current holds a fragment not yet
    /// finished, and text accumulates the merged text of a chain of continuing fragments. When the
    /// next fragment is not a continuation, the buffer is written into current and current is
    /// emitted. Along a continuing chain, the fragment emitted last carries the whole text. Shapes
    /// end the chain and are emitted in place. The argument mode equal to Flow enables space
    /// padding before shapes.
    /// </summary>
    internal ArrayList BuildFragments(bool flag, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startX, float tolerance) {
        ArrayList result = new ArrayList();
        if (IsEmpty()) {
            return result;
        }
        ArrayList items = this.GetFragments(flag);
        StringBuilder text = new StringBuilder(GetCount());
        TextFragment current = null;
        TextFragment previous = null;
        int addedLength = 0;
        float offset = 0f;
        for (int index = 0; index < items.Count; index++) {
            TextFragment fragment = items[index] as TextFragment;
            if (fragment != null) {
                if (index == 0) {
                    // Only the first item gets leading spaces for its gap from startX; offset is
                    // passed by ref so that every GetSpacing call shares the running value.
                    string leading = fragment.GetSpacing(startX, tolerance, ref offset);
                    if (leading.Length > 0) {
                        fragment.SetText(leading + fragment.GetText());
                    }
                }
                if (current != null) {
                    text.Append(current.GetText());
                    // The gap between the right edge of current (X plus width) and the new
                    // fragment is turned into spacing text. addedLength counts those inserted
                    // characters so that SetCharCount includes them.
                    string spacing = fragment.GetSpacing(current.GetX() + current.GetBounds().Width, tolerance, ref offset);
                    addedLength += spacing.Length;
                    if (spacing.Length > 0) {
                        text.Append(spacing);
                    }
                    if (!fragment.IsContinuationOf(current)) {
                        current.SetText(text.ToString());
                        current.SetCharCount(current.GetCharCount() + addedLength);
                        text.Length = 0;
                        addedLength = 0;
                        // A superscript or subscript fragment takes the anchor of the fragment
                        // that follows it.
                        if (current.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
                            current.SetAnchor(fragment.GetAnchor());
                        }
                        result.Add(current);
                    }
                }
            } else {
                ShapeElement shape = items[index] as ShapeElement;
                if (shape != null) {
                    if (current != null) {
                        text.Append(current.GetText());
                        // In Flow mode the distance from current's right edge to the shape's right
                        // edge is measured in space widths. A fraction above 0.6 rounds up and
                        // anything else rounds down. Example: distance 14 and space width 5 give a
                        // ratio of 2.8, which yields 3 spaces. A ratio of 0.6 or less adds none.
                        if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Flow) {
                            StringBuilder padding = new StringBuilder();
                            float distance = shape.Bounds().Right - current.GetBounds().Right;
                            float spaceWidth = current.GetSpaceWidth();
                            double ratio = distance / spaceWidth;
                            if (ratio > 0.6f) {
                                int whole = (int) Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < count; i++) {
                                    padding.Append(' ');
                                }
                            }
                            text.Append(padding.ToString());
                        }
                        current.SetText(text.ToString());
                        current.SetCharCount(current.GetCharCount() + addedLength);
                        if (current.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
                            current.SetAnchor(fragment.GetAnchor());
                        }
                        result.Add(current);
                    }
                    // A shape breaks the chain, so the next fragment starts a new text piece with
                    // an empty buffer and no previous fragment.
                    previous = null;
                    current = null;
                    result.Add(shape);
                    text.Length = 0;
                    addedLength = 0;
                }
            }
            // previous tracks the fragment before current, which the tail step needs for its
            // spacing; after a shape, fragment is null, so current is cleared.
            if (current != null) {
                previous = current;
            }
            current = fragment;
        }
        // The last fragment is always emitted. If merged text is still pending, that text and the
        // spacing from previous are placed before its own text. One character is added to the
        // count only when the spacing equals the string that PdfNamedAction.b returns for index 3.
        if (current != null) {
            if (text.Length != 0 && previous != null) {
                string spacing = previous.GetSpacing(current.GetX() + current.GetSize().Width, tolerance, ref offset);
                if (spacing == LanvoDex.Actions.PdfNamedAction.b("", 3)) {
                    addedLength++;
                }
                current.SetCharCount(current.GetCharCount() + addedLength);
                current.SetText(text.ToString() + spacing + current.GetText());
            }
            result.Add(current);
        }
        return result;
    }

    /// <summary>
    /// Wraps superscript runs, then subscript runs, then main runs and shapes, each tagged with its
    /// script state. Non-run items in the script lists are skipped, as are main items that are
    /// neither runs nor shapes. Sorting with FragmentComparer then decides the final order, not the
    /// order in which items were added.
    /// </summary>
    private ArrayList GetFragments(bool flag) {
        ArrayList fragments = new ArrayList();
        if (hasSuperscript) {
            foreach (LayoutItem item in superscripts) {
                TextRun run = item.Content() as TextRun;
                if (run != null) {
                    fragments.Add(new TextFragment(run, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (hasSubscript) {
            foreach (LayoutItem item in subscripts) {
                TextRun run = item.Content() as TextRun;
                if (run != null) {
                    fragments.Add(new TextFragment(run, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (LayoutItem item in this) {
            TextRun run = item.Content() as TextRun;
            if (run != null) {
                fragments.Add(new TextFragment(run, flag, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            } else {
                ShapeElement shape = item.Content() as ShapeElement;
                if (shape != null) {
                    fragments.Add(shape);
                }
            }
        }

        fragments.Sort(FragmentComparer);
        return fragments;
    }

    /// <summary>
    /// Returns only the script items, subscripts first and then superscripts; main elements are not
    /// included.
    /// </summary>
    internal ElementCollection Elements() {
        ElementCollection collection = new ElementCollection();
        if (hasSubscript) {
            foreach (LayoutItem item in subscripts) {
                collection.Add(item);
            }
        }
        if (hasSuperscript) {
            foreach (LayoutItem item in superscripts) {
                collection.Add(item);
            }
        }
        return collection;
    }

    /// <summary>
    /// With scripts present, main, subscript and superscript elements are pooled and sorted by
    /// position before their text is joined, and a trailing space is appended. Without scripts,
    /// base.Text is returned and no space is added.
    /// </summary>
    internal override string Text() {
        if (hasSubscript || hasSuperscript) {
            int index;
            ArrayList elements = new ArrayList();
            for (index = 0; index < GetCount(); index++) {
                elements.Add(base.GetElement(index));
            }
            if (hasSubscript) {
                for (index = 0; index < subscripts.GetCount(); index++) {
                    elements.Add(subscripts.GetElement(index));
                }
            }
            if (hasSuperscript) {
                for (index = 0; index < superscripts.GetCount(); index++) {
                    elements.Add(superscripts.GetElement(index));
                }
            }
            TextLayoutHelper.SortByPosition(elements);
            StringBuilder builder = new StringBuilder();
            index = 0;
            while (index < elements.Count) {
                builder.Append(((ContentElement) elements[index]).Text());
                index++;
            }
            builder.Append(" ");
            return builder.ToString();
        } else {
            return base.Text();
        }
    }

    internal RectangleF BaseBounds() {
        return ElementBounds();
    }

    /// <summary>
    /// Computes style on first use and reuses it until an add or a constructor resets it to
    /// Undefined.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style() {
        if (style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined) {
            ComputeStyle();
        }
        return style;
    }

    /// <summary>
    /// Uses the main elements when there are any, falls back to the first subscript and then to the
    /// first superscript, and throws when all lists are empty.
    /// </summary>
    internal override PointF Location() {
        if (GetCount() != 0) {
            return base.Location();
        } else if (hasSubscript) {
            return subscripts.GetElement(0).Location();
        } else if (hasSuperscript) {
            return superscripts.GetElement(0).Location();
        } else {
            GetCount();
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
    }

    internal override void SetLocation(PointF location) {
        // The shift is measured from base.Location, not from this override. Example: a base
        // location of (10,20) and a target of (15,18) give a shift of (5,-2).
        PointF shift = new PointF(location.X - base.Location().X, location.Y - base.Location().Y);
        // All three lists and scriptBounds move by the same shift without recomputing the bounds,
        // which keeps the scripts placed the same way relative to the main text.
        Offset(shift);
        if (hasSubscript) {
            subscripts.Offset(shift);
        }
        if (hasSuperscript) {
            superscripts.Offset(shift);
        }
        scriptBounds.X = scriptBounds.X + shift.X;
        scriptBounds.Y = scriptBounds.Y + shift.Y;
    }

    internal bool HasSubscript() {
        return hasSubscript;
    }

    internal bool HasSuperscript() {
        return hasSuperscript;
    }
}
