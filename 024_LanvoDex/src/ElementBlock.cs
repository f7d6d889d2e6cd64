internal partial class ElementBlock : sprᤧ {

    /// <summary>
    /// Each item of source is copied by index through the sprᬺ view of this block, and UpdateBounds
    /// runs after every copy so bounds always covers what has been added so far; style is reset to
    /// Undefined, the same reset every constructor and a successful TryAdd perform.
    /// </summary>
    internal ElementBlock(sprᤧ source) {
        for (int i = 0; i < source.ᜌ(); i++)
        {
            ((sprᬺ)this).ᜀ(source.ᜀ(i));
            UpdateBounds();
        }
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal ElementBlock(ElementLine line) {
        // For each item the value from item.ᜇ() is taken and added before item.ᜆ() is called on
        // it, and bounds is refreshed after each addition.
        foreach (sprូ item in line)
        {
            ((sprᬺ)this).ᜀ(item.ᜇ());
            item.ᜆ();
            UpdateBounds();
        }
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the list as a whole, so the bounds are computed once here rather
    /// than per element.
    /// </summary>
    internal ElementBlock(System.Collections.ArrayList elements) : base(elements) {
        UpdateBounds();
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The single element is cast to sprὨ for the base constructor; bounds and style are then set
    /// up as in the other constructors.
    /// </summary>
    internal ElementBlock(spr᭲ element) : base((sprὨ)element) {
        UpdateBounds();
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The base items are drawn first and the block's own Bounds is passed to Renderer.ᜀ with
    /// Renderer.kyz; each script group that exists is then drawn and given its own Bounds with a
    /// distinct Renderer value (ᜁ for subscripts, ᜂ for superscripts).
    /// </summary>
    internal override void Draw(sprᰭ canvas) {
        base.Draw(canvas);
        Renderer.ᜀ(canvas, Bounds, Renderer.kyz);

        if (hasSubscripts)
        {
            subscripts.Draw(canvas);
            Renderer.ᜀ(canvas, subscripts.Bounds, Renderer.ᜁ);
        }

        if (hasSuperscripts)
        {
            superscripts.Draw(canvas);
            Renderer.ᜀ(canvas, superscripts.Bounds, Renderer.ᜂ);
        }
    }

    /// <summary>
    /// Returns false only for element types none of the branches accept, and in that case bounds
    /// and style are left untouched.
    /// </summary>
    internal override bool TryAdd(sprὨ element) {
        bool added = true;
        // For these two types the result of base.TryAdd is not looked at, so added stays true and
        // bounds and style are refreshed either way.
        if (element is spr᭲ || element is sprẞ)
        {
            base.TryAdd(element);
        }
        else
        {
            // ElementBlock derives from sprᤧ, so it has to be tested before the sprᤧ branch;
            // otherwise an incoming block would be treated as a plain sequence and its script
            // groups would be lost.
            ElementBlock block = element as ElementBlock;
            if (block != null)
            {
                for (int i = 0; i < block.ᜌ(); i++)
                {
                    ((sprᬺ)this).ᜀ(block.ᜀ(i));
                }
                // Scripts of the merged block keep their role: its subscripts go through
                // AddTrailing and its superscripts through AddLeading.
                if (block.hasSubscripts)
                {
                    for (int i = 0; i < block.subscripts.ᜌ(); i++)
                    {
                        AddTrailing(block.subscripts.ᜀ(i));
                    }
                }
                if (block.hasSuperscripts)
                {
                    for (int i = 0; i < block.superscripts.ᜌ(); i++)
                    {
                        AddLeading(block.superscripts.ᜀ(i));
                    }
                }
            }
            else
            {
                // For a plain sequence or a TextColumn, each item's ᜇ() value is added to the main
                // items; nothing goes to the script groups.
                sprᤧ sequence = element as sprᤧ;
                if (sequence != null)
                {
                    foreach (sprូ item in sequence)
                    {
                        ((sprᬺ)this).ᜀ(item.ᜇ());
                    }
                }
                else
                {
                    TextColumn column = element as TextColumn;
                    if (column != null)
                    {
                        foreach (sprូ item in column)
                        {
                            ((sprᬺ)this).ᜀ(item.ᜇ());
                        }
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }
        if (added)
        {
            UpdateBounds();
            style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Adds to the superscript group: a spr᭲ is added directly, while an ElementBlock is flattened
    /// so that its main items, its subscripts and its superscripts all end up as superscripts here;
    /// any other type throws.
    /// </summary>
    internal void AddLeading(sprὨ element) {
        // The flag and the list are set before the type check, so a rejected element still leaves
        // hasSuperscripts true with a list that may be empty.
        hasSuperscripts = true;
        if (superscripts == null)
        {
            superscripts = new sprᤧ();
        }
        if (element is spr᭲)
        {
            ((sprᬺ)superscripts).ᜀ(element);
        }
        else if (element is ElementBlock)
        {
            ElementBlock block = (ElementBlock)element;
            for (int i = 0; i < block.ᜌ(); i++)
            {
                ((sprᬺ)superscripts).ᜀ(block.ᜀ(i));
            }
            if (block.hasSubscripts)
            {
                for (int i = 0; i < block.subscripts.ᜌ(); i++)
                {
                    ((sprᬺ)superscripts).ᜀ(block.subscripts.ᜀ(i));
                }
            }
            if (block.hasSuperscripts)
            {
                for (int i = 0; i < block.superscripts.ᜌ(); i++)
                {
                    ((sprᬺ)superscripts).ᜀ(block.superscripts.ᜀ(i));
                }
            }
        }
        else
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfResetAction.b(string.Empty, 8));
        }
        // Bounds are refreshed only after a successful addition, because the throw above leaves
        // the method first.
        UpdateBounds();
    }

    /// <summary>
    /// Mirrors AddLeading but fills the subscript group, flattening an ElementBlock's main items
    /// and both of its script groups into subscripts.
    /// </summary>
    internal void AddTrailing(sprὨ element) {
        hasSubscripts = true;
        if (subscripts == null)
        {
            subscripts = new sprᤧ();
        }
        if (element is spr᭲)
        {
            ((sprᬺ)subscripts).ᜀ(element);
        }
        else if (element is ElementBlock)
        {
            ElementBlock block = (ElementBlock)element;
            for (int i = 0; i < block.ᜌ(); i++)
            {
                ((sprᬺ)subscripts).ᜀ(block.ᜀ(i));
            }
            if (block.hasSubscripts)
            {
                for (int i = 0; i < block.subscripts.ᜌ(); i++)
                {
                    ((sprᬺ)subscripts).ᜀ(block.subscripts.ᜀ(i));
                }
            }
            if (block.hasSuperscripts)
            {
                for (int i = 0; i < block.superscripts.ᜌ(); i++)
                {
                    ((sprᬺ)subscripts).ᜀ(block.superscripts.ᜀ(i));
                }
            }
        }
        else
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfResetAction.b(string.Empty, 17));
        }
        UpdateBounds();
    }

    /// <summary>
    /// After the base recomputation, bounds is started from dmp.ᜌ() and then widened to cover the
    /// scripts: superscripts may push the top up and the sides out, subscripts may push the bottom
    /// down and the sides out; superscripts never move the bottom and subscripts never move the
    /// top.
    /// </summary>
    private void UpdateBounds() {
        base.__n6235e2d6b703075f237d6e78();
        bounds = dmp.ᜌ();
        if (hasSuperscripts)
        {
            for (int i = 0; i < superscripts.ᜌ(); i++)
            {
                // Example: bounds Y=10, Height=20 (bottom 30) and a superscript with top 4 gives
                // Height 26 and Y 4, so the bottom stays at 30.
                if (bounds.Top > superscripts.ᜀ(i).Bounds.Top)
                {
                    bounds.Height += bounds.Top - superscripts.ᜀ(i).Bounds.Top;
                    bounds.Y = superscripts.ᜀ(i).Bounds.Y;
                }
                // Left is handled before Right; raising Width by the same amount X is lowered
                // keeps Right unchanged, so the Right test that follows still compares against the
                // old right edge. Example: Left 5 and item Left 2 give Width +3 and X 2.
                if (bounds.Left > superscripts.ᜀ(i).Bounds.Left)
                {
                    bounds.Width += bounds.Left - superscripts.ᜀ(i).Bounds.Left;
                    bounds.X = superscripts.ᜀ(i).Bounds.X;
                }
                if (bounds.Right < superscripts.ᜀ(i).Bounds.Right)
                {
                    bounds.Width += superscripts.ᜀ(i).Bounds.Right - bounds.Right;
                }
            }
        }
        if (hasSubscripts)
        {
            for (int i = 0; i < subscripts.ᜌ(); i++)
            {
                // Example: bottom 30 and a subscript with bottom 36 gives Height +6 while Y is
                // unchanged.
                if (bounds.Bottom < subscripts.ᜀ(i).Bounds.Bottom)
                {
                    bounds.Height += subscripts.ᜀ(i).Bounds.Bottom - bounds.Bottom;
                }
                if (bounds.Left > subscripts.ᜀ(i).Bounds.Left)
                {
                    bounds.Width += bounds.Left - subscripts.ᜀ(i).Bounds.Left;
                    bounds.X = subscripts.ᜀ(i).Bounds.X;
                }
                if (bounds.Right < subscripts.ᜀ(i).Bounds.Right)
                {
                    bounds.Width += subscripts.ᜀ(i).Bounds.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Sums the text length of every main item carrying the Regular, Bold and Italic flags, divides
    /// each sum by the total length, and ORs in each style whose share exceeds styleThreshold. An
    /// item with several flags counts toward each of them, so the shares can add up to more than 1.
    /// </summary>
    private void ComputeStyle() {
        float[] shares = new float[3];
        int totalLength = 0;
        for (int i = 0; i < ᜌ(); i++)
        {
            if ((base.ᜀ(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                shares[0] += base.ᜀ(i).Text.Length;
            }
            if ((base.ᜀ(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                shares[1] += base.ᜀ(i).Text.Length;
            }
            if ((base.ᜀ(i).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                shares[2] += base.ᜀ(i).Text.Length;
            }
            totalLength += base.ᜀ(i).Text.Length;
        }
        // If the main items have no text at all, totalLength is 0 and each share becomes NaN from
        // the float division 0/0; NaN fails every comparison, so the result is Mixed.
        for (int i = 0; i < 3; i++)
        {
            shares[i] /= totalLength;
        }
        // Example: of 10 characters 8 are bold and 2 regular, giving shares 0.2 and 0.8, so only
        // Bold is set; with 6 bold and 4 regular neither share passes 0.7 and style becomes Mixed.
        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            if (shares[i] > styleThreshold)
            {
                switch (i)
                {
                    case 0:
                        style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        if (!found)
        {
            style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the cached field, which reflects the last UpdateBounds call or Location shift, not a
    /// fresh computation.
    /// </summary>
    internal override System.Drawing.RectangleF Bounds {
        get
        {
            return bounds;
        }
    }

    /// <summary>
    /// Walks the sorted runs and markers from CollectElements and builds a list of runs and
    /// markers. Text of consecutive runs for which run.ᜀ(current) holds is accumulated in pending,
    /// along with the gap strings computed between them. A run is closed and added when that test
    /// fails, or when a marker follows it; each marker is added as is.
    /// </summary>
    internal System.Collections.ArrayList BuildLines(bool option, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startX, float tolerance) {
        System.Collections.ArrayList lines = new System.Collections.ArrayList();
        // An empty list is returned at once when ᜟ() is true.
        if (ᜟ())
        {
            return lines;
        }
        System.Collections.ArrayList elements = CollectElements(option);
        System.Text.StringBuilder pending = new System.Text.StringBuilder(ᜌ());
        spr᷅ current = null;
        spr᷅ previous = null;
        int extraLength = 0;
        float position = 0f;
        for (int index = 0; index < elements.Count; index++)
        {
            spr᷅ run = elements[index] as spr᷅;
            if (run != null)
            {
                // Only the first element gets a prefix, computed from startX; position is passed
                // by ref here and in later gap calls, so it carries over between calls.
                if (index == 0)
                {
                    string prefix = run.ᜀ(startX, tolerance, ref position);
                    if (prefix.Length > 0)
                    {
                        run.ᜀ(prefix + run.ᜃ());
                    }
                }
                if (current != null)
                {
                    pending.Append(current.ᜃ());
                    // The gap is measured from the end of current, its ᜌ() plus the width of ᜄ();
                    // its length is also kept in extraLength so ᜈ() of the closed run can be
                    // raised by the number of inserted characters.
                    string gap = run.ᜀ(current.ᜌ() + current.ᜄ().Width, tolerance, ref position);
                    extraLength += gap.Length;
                    if (gap.Length > 0)
                    {
                        pending.Append(gap);
                    }
                    if (!run.ᜀ((object)current))
                    {
                        // Closing a run: pending, which already ends with current's own text, is
                        // handed to current and both accumulators are cleared so the next run
                        // starts fresh.
                        current.ᜀ(pending.ToString());
                        current.ᜀ(current.ᜈ() + extraLength);
                        pending.Length = 0;
                        extraLength = 0;
                        if (current.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(run.ᜁ());
                        }
                        lines.Add(current);
                    }
                }
            }
            else
            {
                sprẞ marker = elements[index] as sprẞ;
                if (marker != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.ᜃ());
                        // Only in mode 0 is padding added before a marker: one space per
                        // current.ᜆ() of distance from current's right edge to the marker's right
                        // edge, rounding up only when the fraction exceeds 0.6 (the float 0.6
                        // widened to double). Example: ratio 3.7 gives 4 spaces, 2.5 gives 2, and
                        // 0.5 gives none.
                        if (mode == 0)
                        {
                            System.Text.StringBuilder spaces = new System.Text.StringBuilder();
                            double ratio = (marker.Bounds.Right - current.ᜉ().Right) / current.ᜆ();
                            if (ratio > 0.6000000238418579)
                            {
                                int whole = (int)System.Math.Floor(ratio);
                                int count = ratio - whole > 0.6000000238418579 ? whole + 1 : whole;
                                for (int k = 0; k < count; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            pending.Append(spaces.ToString());
                        }
                        current.ᜀ(pending.ToString());
                        current.ᜀ(current.ᜈ() + extraLength);
                        if (current.ᜊ() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(run.ᜁ());
                        }
                        lines.Add(current);
                    }
                    // A marker ends the current chain, so previous and current are cleared and the
                    // accumulators reset before the marker is added.
                    previous = null;
                    current = null;
                    lines.Add(marker);
                    pending.Length = 0;
                    extraLength = 0;
                }
            }
            // previous trails one run behind current; the final block below needs it to compute
            // the last gap.
            if (current != null)
            {
                previous = current;
            }
            current = run;
        }
        // current is null here when there were no elements or the last element was a marker, and
        // everything has already been added.
        if (current == null)
        {
            return lines;
        }
        // Leftover pending text belongs in front of the last run: the final gap is computed
        // through previous, extraLength gets one more when that gap equals the string from
        // PdfResetAction.b(string.Empty, 7), and the last run's text becomes pending + gap + its
        // own text.
        if (pending.Length != 0 && previous != null)
        {
            string gap = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, tolerance, ref position);
            if (gap == LanvoDex.Actions.PdfResetAction.b(string.Empty, 7))
            {
                extraLength++;
            }
            current.ᜀ(current.ᜈ() + extraLength);
            current.ᜀ(pending.ToString() + gap + current.ᜃ());
        }
        lines.Add(current);
        return lines;
    }

    /// <summary>
    /// Superscript, subscript and main spr᭲ items are each wrapped in spr᷅ with the matching
    /// SuperscriptStateEnum value; sprẞ items among the main items are kept unwrapped and every
    /// other type is dropped.
    /// </summary>
    private System.Collections.ArrayList CollectElements(bool option) {
        System.Collections.ArrayList elements = new System.Collections.ArrayList();
        if (hasSuperscripts)
        {
            foreach (sprូ item in superscripts)
            {
                spr᭲ run = item.ᜇ() as spr᭲;
                if (run != null)
                {
                    elements.Add(new spr᷅(run, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSubscripts)
        {
            foreach (sprូ item in subscripts)
            {
                spr᭲ run = item.ᜇ() as spr᭲;
                if (run != null)
                {
                    elements.Add(new spr᷅(run, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (sprូ item in this)
        {
            spr᭲ run = item.ᜇ() as spr᭲;
            if (run != null)
            {
                elements.Add(new spr᷅(run, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                sprẞ marker = item.ᜇ() as sprẞ;
                if (marker != null)
                {
                    elements.Add(marker);
                }
            }
        }
        // The order of insertion matters only for ties, and even then not reliably, because
        // ArrayList.Sort is not a stable sort.
        elements.Sort(elementComparer);
        return elements;
    }

    /// <summary>
    /// Holds only the script items, subscripts first and then superscripts; the block's main items
    /// are not included.
    /// </summary>
    internal ElementLine FlatElements {
        get
        {
            ElementLine line = new ElementLine();
            if (hasSubscripts)
            {
                foreach (sprូ item in subscripts)
                {
                    line.ᜄ(item);
                }
            }
            if (hasSuperscripts)
            {
                foreach (sprូ item in superscripts)
                {
                    line.ᜄ(item);
                }
            }
            return line;
        }
    }

    internal override string Text {
        get
        {
            // Without scripts the base text is returned unchanged; with scripts, main, subscript
            // and superscript items are gathered into one list and passed to sprṎ.ᜁ before their
            // texts are joined.
            if (!(hasSubscripts | hasSuperscripts))
            {
                return base.Text;
            }
            System.Collections.ArrayList items = new System.Collections.ArrayList();
            for (int i = 0; i < ᜌ(); i++)
            {
                items.Add(base.ᜀ(i));
            }
            if (hasSubscripts)
            {
                for (int i = 0; i < subscripts.ᜌ(); i++)
                {
                    items.Add(subscripts.ᜀ(i));
                }
            }
            if (hasSuperscripts)
            {
                for (int i = 0; i < superscripts.ᜌ(); i++)
                {
                    items.Add(superscripts.ᜀ(i));
                }
            }
            sprṎ.ᜁ(items);
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            for (int i = 0; i < items.Count; i++)
            {
                builder.Append(((sprὨ)items[i]).Text);
            }
            // The same PdfResetAction.b(string.Empty, 14) string used by the Location exception is
            // appended after the joined texts.
            builder.Append(LanvoDex.Actions.PdfResetAction.b(string.Empty, 14));
            return builder.ToString();
        }
    }

    /// <summary>
    /// The style is computed lazily, only while the field is 0, and then cached until a constructor
    /// or a successful TryAdd resets it.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style {
        get
        {
            if (style == 0)
            {
                ComputeStyle();
            }
            return style;
        }
    }

    internal override System.Drawing.PointF Location {
        get
        {
            // Falls back to the first subscript, then the first superscript, when there are no
            // main items, and throws when all three groups are empty.
            if (ᜌ() != 0)
            {
                return base.Location;
            }
            if (hasSubscripts)
            {
                return subscripts.ᜀ(0).Location;
            }
            if (hasSuperscripts)
            {
                return superscripts.ᜀ(0).Location;
            }
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfResetAction.b(string.Empty, 14));
        }
        set
        {
            // Every group is moved by the same offset and bounds is shifted directly, so
            // UpdateBounds is not needed after a move.
            System.Drawing.PointF offset = new System.Drawing.PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            ᜁ(offset);
            if (hasSubscripts)
            {
                subscripts.ᜁ(offset);
            }
            if (hasSuperscripts)
            {
                superscripts.ᜁ(offset);
            }
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }

    /// <summary>
    /// True once AddTrailing has run, since that method sets hasSubscripts.
    /// </summary>
    internal bool HasLeadingItems {
        get
        {
            return hasSubscripts;
        }
    }

    /// <summary>
    /// True once AddLeading has run, since that method sets hasSuperscripts.
    /// </summary>
    internal bool HasTrailingItems {
        get
        {
            return hasSuperscripts;
        }
    }

    /// <summary>
    /// styleThreshold 0.7 means a style must cover more than 70% of the main items' characters to
    /// be reported; elementComparer is the single comparer shared by every CollectElements sort.
    /// </summary>
    static ElementBlock() {
        styleThreshold = 0.7f;
        elementComparer = spr᷅.ᜀ();
    }
}
