/// <summary>
/// Walks a tree of jw blocks and adds outline frames and text labels to a canvas through canvas.ᜁ.
/// Render pairs each asm in the list with a jw from sprḇ.ᜀ and the source, then hands it to
/// RenderBlock. RenderBlock frames the block, labels it with ᜍ() plus its 1-based position,
/// recurses into jw children, and then outlines its direct children by type. ju children get a
/// frame and a short marker, bye and ccd children get frames in their own colors, and every child
/// gets a label showing its ᜑ() value.
/// </summary>
internal class FontDataReader2 {
    internal void Render(ref System.Collections.ArrayList items, vb source) {
        foreach (asm canvas in items) {
            jw block = sprḇ.ᜀ(canvas, source.ᜀ());
            // Top-level blocks are always numbered 1. A null result from sprḇ.ᜀ is dropped by
            // RenderBlock's type test.
            RenderBlock((spr⃚)block, canvas, 1);
        }
    }
    private void RenderBlock(spr⃚ region, asm canvas, int index) {
        jw block = region as jw;
        // Children that are not jw reach here from the recursive loop and are skipped, as is a
        // null block.
        if (block == null) {
            return;
        }
        sprᲨ frame = sprᲨ.ᜂ(block.ᜇ());
        frame.ᜀ(new aob(atv.ono, 2f));
        canvas.ᜁ((sprᮠ)frame);
        aoc font = ((ajf)sprᯒ.ᜂ()).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 7), 8f, System.Drawing.FontStyle.Regular);
        System.Drawing.PointF location = new System.Drawing.PointF(block.ᜇ().Left, block.ᜇ().Top);
        // The label is ᜍ() followed by the index, so "A" with index 3 gives "A3".
        string label = string.Concat(block.ᜍ(), index.ToString());
        sprᢴ measurer = new sprᢴ();
        float spaceWidth;
        using (mu format = new mu()) {
            // The width of one space under this font and format is measured once and passed to et
            // along with the label's size.
            spaceWidth = measurer.ᜀ(' ', sprḰ.ᜀ(font, format));
        }
        System.Drawing.SizeF size = measurer.ᜀ(label, font);
        measurer.Dispose();
        et text = new et(font, atv.ᜋ, atv.ᜋ, location, label, size, spaceWidth);
        canvas.ᜁ((sprᮠ)text);
        int childIndex = 0;
        // childIndex counts every child, not only jw ones. With children [ju, jw, jw], the two jw
        // labels end in 2 and 3.
        foreach (sprᢐ child in block) {
            childIndex++;
            RenderBlock(child.ᜇ(), canvas, childIndex);
        }
        // These passes run after the recursion and cover only this block's direct children. Deeper
        // levels are outlined by their own recursive call.
        DrawGroupOutlines(block, canvas, System.Drawing.Color.Blue, false);
        DrawElementOutlines(block, canvas, System.Drawing.Color.Green);
        DrawMarkerOutlines(block, canvas, System.Drawing.Color.Red);
        DrawValueLabels(block, canvas, System.Drawing.Color.Blue);
    }
    private void DrawGroupOutlines(spr᧐ container, asm canvas, System.Drawing.Color color, bool drawNested) {
        foreach (sprᢐ child in container) {
            if (!(child.ᜇ() is ju)) {
                continue;
            }
            ju group = (ju)child.ᜇ();
            sprᲨ frame = sprᲨ.ᜂ(group.ᜇ());
            frame.ᜀ(new aob(sprឮ.ᜀ(color), 1f));
            canvas.ᜁ((sprᮠ)frame);
            // The marker runs from the group's ᜂ() point to 2 units further along X at the same Y.
            System.Drawing.PointF end = new System.Drawing.PointF(group.ᜂ().X + 2f, group.ᜂ().Y);
            sprᲨ marker = sprᲨ.ᜁ(group.ᜂ(), end);
            marker.ᜀ(new aob(atv.ᜡ, 2f));
            canvas.ᜁ((sprᮠ)marker);
            // RenderBlock passes false. When true, the cast requires each item in the group to be
            // a bye.
            if (drawNested) {
                foreach (sprᢐ item in group) {
                    bye element = (bye)item.ᜇ();
                    sprᲨ box = sprᲨ.ᜂ(element.ᜇ());
                    box.ᜀ(new aob(atv.oml, 1f));
                    canvas.ᜁ((sprᮠ)box);
                }
            }
        }
    }
    /// <summary>
    /// Frames only bye children, in the given color at width 1.
    /// </summary>
    internal static void DrawElementOutlines(spr᧐ container, asm canvas, System.Drawing.Color color) {
        foreach (sprᢐ child in container) {
            if (!(child.ᜇ() is bye)) {
                continue;
            }
            bye element = (bye)child.ᜇ();
            sprᲨ box = sprᲨ.ᜂ(element.ᜇ());
            box.ᜀ(new aob(sprឮ.ᜀ(color), 1f));
            canvas.ᜁ((sprᮠ)box);
        }
    }
    /// <summary>
    /// Frames only ccd children. Elements nested deeper are not visited.
    /// </summary>
    internal static void DrawMarkerOutlines(spr᧐ container, asm canvas, System.Drawing.Color color) {
        foreach (sprᢐ child in container) {
            if (!(child.ᜇ() is ccd)) {
                continue;
            }
            ccd marker = (ccd)child.ᜇ();
            sprᲨ box = sprᲨ.ᜂ(marker.ᜇ());
            box.ᜀ(new aob(sprឮ.ᜀ(color), 1f));
            canvas.ᜁ((sprᮠ)box);
        }
    }
    internal static void DrawValueLabels(spr᧐ container, asm canvas, System.Drawing.Color color) {
        sprᢴ measurer = new sprᢴ();
        // Unlike the outline passes, this labels every child whatever its type, at the top-left of
        // child.ᜇ().ᜇ().
        foreach (sprᢐ child in container) {
            aoc font = ((ajf)sprᯒ.ᜂ()).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 4), 8f, System.Drawing.FontStyle.Regular);
            System.Drawing.PointF location = new System.Drawing.PointF(child.ᜇ().ᜇ().Left, child.ᜇ().ᜇ().Top);
            float value = child.ᜇ().ᜑ();
            // float.ToString uses the current culture, so 2.5 may appear as "2,5".
            string label = value.ToString();
            System.Drawing.SizeF size = measurer.ᜀ(label, font);
            float spaceWidth;
            using (mu format = new mu()) {
                spaceWidth = measurer.ᜀ(' ', sprḰ.ᜀ(font, format));
            }
            et text = new et(font, sprឮ.ᜀ(color), atv.ᜋ, location, label, size, spaceWidth);
            canvas.ᜁ((sprᮠ)text);
        }
        // One measurer serves all the labels and is disposed after the loop.
        measurer.Dispose();
    }
}
