/*
 * Lays out the items of a paragraph-like container into a given rectangle and returns the
 * resulting layout element. hye is the current item position, shared by these methods and read and
 * moved by GetPosition and SetPosition. ExtractFieldRange reads the item at hye, replaces an
 * unknown field with a text range of its code, and can skip past a field whose start mark is
 * followed by a qualifying text range. FindNextRange peeks one item ahead. LayoutRange decides
 * whether an empty line is permitted, then fetches child engines one by one, moves inline items
 * around overlapping regions, lays each child out and stops early when ctj() is non-default.
 */
using System;
using System.Drawing;

internal partial class FrameLayoutEngine : TableLayoutBase
{
    protected DocumentNode Container()
    {
        // Yields null when csx is not a DocumentNode; every item lookup below goes through this
        // cast.
        return (Object)csx as DocumentNode;
    }

    protected LayoutItem2 ExtractFieldRange()
    {
        // Current paragraph item. It may be a paragraph item, a field or a field mark
        bool inRange = hye > -1 && hye < Container().__n5feceb66ffc86f38d952786c();
        LayoutItem2 paraItem = inRange ? Container().__n5feceb66ffc86f38d952786c(hye) : null;

        // An unknown field is laid out as its code text
        WelriTec.Fields.Field field = (object)paraItem as WelriTec.Fields.Field;
        // Only an unknown field with code that is not directly followed by a field mark is
        // replaced. The replacement is a new TextRange with the field's code, character format and
        // owner, flagged as converted from a field, and hye is not advanced.
        if (field != null && field.Type == WelriTec.FieldType.FieldUnknown
            && !string.IsNullOrEmpty(field.Code)
            && !((object)field.NextSibling is WelriTec.Fields.FieldMark))
        {
            WelriTec.Fields.TextRange copyFrag = new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)field.Document);
            copyFrag.Text = field.Code;
            copyFrag.ApplyCharacterFormat(field.CharacterFormat);
            copyFrag.IsFieldToTextRange = true;
            copyFrag.FieldOwner = field.Owner;
            if (field.fp != null)
                copyFrag.fp = field.fp;
            return copyFrag;
        }

        WelriTec.Fields.FieldMark fieldMark = (object)paraItem as WelriTec.Fields.FieldMark;
        // Only a field mark of the default FieldMarkType that does not follow a Field goes on to
        // the skip check; any other item is returned unchanged.
        if (fieldMark == null
            || fieldMark.Type != default(WelriTec.Documents.FieldMarkType)
            || (object)fieldMark.PreviousSibling is WelriTec.Fields.Field)
            return paraItem;

        WelriTec.Fields.TextRange nextRange = (object)fieldMark.NextSibling as WelriTec.Fields.TextRange;
        // The mark's next sibling must be a plain TextRange whose fp is set and whose fp check
        // returns true; otherwise nothing is skipped.
        if (nextRange == null
            || nextRange.DocumentObjectType != WelriTec.Documents.DocumentObjectType.TextRange
            || nextRange.fp == null
            || !nextRange.fp.__n6b86b273ff34fce19d6b804e())
            return paraItem;

        // Skip to the item after the next field end
        int start = hye + 1;
        int count = Container().__n5feceb66ffc86f38d952786c();
        WelriTec.Fields.FieldMark nextFieldMark = null;
        // Stops at the first FieldMark of any type after hye, so if that mark is not a FieldEnd
        // the current item is returned without skipping.
        for (; start < count; start++)
        {
            nextFieldMark = (object)Container().__n5feceb66ffc86f38d952786c(start) as WelriTec.Fields.FieldMark;
            if (nextFieldMark != null)
                break;
        }

        if (nextFieldMark == null || nextFieldMark.Type != WelriTec.Documents.FieldMarkType.FieldEnd)
            return paraItem;

        // Moves hye past the field end. With the mark at 3, the end at 7 and a count of 10, hye
        // becomes 8 and item 8 is returned; with a count of 8, null is returned and hye stays 8.
        hye = start + 1;
        if (hye >= count)
            return null;
        return Container().__n5feceb66ffc86f38d952786c(hye);
    }

    private LayoutItem2 FindNextRange()
    {
        // Reads the item after hye without moving hye, and gives null when hye is at the last
        // item.
        int next = hye + 1;
        bool inRange = next > -1 && next < Container().__n5feceb66ffc86f38d952786c();
        return inRange ? Container().__n5feceb66ffc86f38d952786c(next) : null;
    }

    internal int GetPosition()
    {
        return hye;
    }

    internal void SetPosition(int value)
    {
        hye = value;
    }

    public FrameLayoutEngine(DocumentNode owner, ILayoutSettings state)
        : base(owner, state)
    {

    }

    public override LayoutElement LayoutRange(RectangleF remains)
    {
        bool permitEmptyLine = true;
        // Needs at least two entries in ogt(); the first entry's rectangle is compared with the
        // top of the available space.
        if (ctm().lei() != null && ctm().lei().ogt().Count >= 2)
        {
            RectangleF firstFragment = ctm().lei().ogt()[0].cwu();
            // The test is exact float equality, either with the first entry's bottom or with the
            // top margin.
            if (firstFragment.Bottom == remains.Top || ctm().lei().ohf().Margins.Top == remains.Top)
                ctm().lei().ogs(true);

            // With more than one ldv() entry, a first entry ending exactly at remains.Top refuses
            // empty lines, unless csx is a paragraph that starts a section and its dk object
            // reports hgo().
            if (ctm().ldv().Count > 1)
            {
                RectangleF pagefragment = ctm().lei().ogt()[0].cwu();
                if (pagefragment.Bottom == remains.Top)
                {
                    permitEmptyLine = false;
                    if (csx != null && (object)csx is WelriTec.Documents.Paragraph
                        && ((object)csx as WelriTec.Documents.Paragraph).IsStartOfSection
                        && ((object)csx.__n6b86b273ff34fce19d6b804e() as WelriTec.Documents.Paragraph.dk).hgo())
                        permitEmptyLine = true;
                }
            }
        }
        // Both ctt overloads receive the same flag, first with the whole rectangle and then with
        // its location.
        this.ctt(remains, permitEmptyLine);
        this.ctt(remains.Location, permitEmptyLine);

        bool interrupted = false;
        // Every fetched child gets cts() through ctt before it is examined, both here and at the
        // bottom of the loop.
        TableLayoutBase next = __n4e07408562bedb8b60ce05c1();
        if (next != null)
            next.ctt(cts());
        while (next != null)
        {
            // Text, bookmarks, breaks, inline pictures and shapes with the default WrapType count
            // as inline, and only these are tested against overlapping regions.
            bool inline = (object)next.ctq() is WelriTec.Fields.TextRange
                || (object)next.ctq() is TextSegment
                || (object)next.ctq() is WelriTec.BookmarkStart
                || (object)next.ctq() is WelriTec.BookmarkEnd
                || (object)next.ctq() is WelriTec.Break
                || ((object)next.ctq() is WelriTec.Fields.DocPicture
                    && ((object)next.ctq() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
                || ((object)next.ctq() is WelriTec.Fields.ShapeObject
                    && ((object)next.ctq() as WelriTec.Fields.ShapeObject).WrapType == default);

            if (inline)
            {
                float indent = 0f;
                if ((object)next.ctq() is WelriTec.Fields.ParagraphBase
                    && ((object)next.ctq() as WelriTec.Fields.ParagraphBase).OwnerParagraph != null)
                {
                    // indent stays 0 unless the item has an owner paragraph, whose ParagraphLayout
                    // supplies it.
                    indent = ((object)((LayoutItem2)((object)next.ctq() as WelriTec.Fields.ParagraphBase).OwnerParagraph).__n6b86b273ff34fce19d6b804e() as ParagraphLayout).hfi();
                }

                RectangleF target = ctl().snh();
                // The probe starts at ctl().snh(), spans the full width of remains and is as tall
                // as the measured child.
                RectangleF bounds = new RectangleF(target.Location, new SizeF(remains.Width, MeasureContentSize(next).Height));
                // The loop repeats until ogs returns a region with empty bounds, querying again
                // with the adjusted bounds after each pass.
                ClipRegionShape list = ctm().lei().ogs(bounds, next.ctq());

                // Wrap the item around the anchored objects it overlaps
                while (!list.Bounds().IsEmpty)
                {
                    RectangleF wrapped = ComputeWrappedBounds(list, ctl().snh(), remains, indent);
                    if (wrapped.IsEmpty)
                    {
                        list = new ClipRegionShape();
                        continue;
                    }

                    // On each pass a picture is marked as wrapped and its owner paragraph is added
                    // to the document's DocObject collection.
                    if ((object)next.ctq() is WelriTec.Fields.DocPicture)
                    {
                        ((object)next.ctq() as WelriTec.Fields.DocPicture).HasBeenWrapped = true;
                        ((object)next.ctq() as WelriTec.Fields.DocPicture).Document.DocObject.Add((WelriTec.DocumentObject)((object)next.ctq() as WelriTec.Fields.ParagraphBase).OwnerParagraph);
                    }

                    ctz(wrapped);
                    // When the wrapped area starts left of the overlap, the width shrinks to the
                    // wrapped width; otherwise only the location moves.
                    if (wrapped.Left < list.Bounds().Left)
                        bounds = new RectangleF(wrapped.Location, new SizeF(wrapped.Width, bounds.Height));
                    else
                        bounds = new RectangleF(wrapped.Location, bounds.Size);
                    list = ctm().lei().ogs(bounds, next.ctq());
                }
            }

            next.ctk().__n4b227777d4dd1fc61c6f884f(ctk().__ne7f6c011776e8db7cd330b54());
            next.ctm().lhe(ctl());
            __n4e07408562bedb8b60ce05c1(next);
            LayoutChild(next);
            // A non-default ctj() stops the loop and marks it interrupted, which skips the state
            // update below.
            if (ctj() != default)
            {
                interrupted = true;
                break;
            }

            next = __n4e07408562bedb8b60ce05c1();
            if (next != null)
                next.ctt(cts());
        }

        // The state is set only when no child interrupted the loop and hyh is set.
        if (!interrupted && hyh)
        {
            bool breaked = false;
            // Breaked when cwv() is a Section and hyf is a paragraph whose dk reports hfc(), or
            // when cwv() is a paragraph whose dk reports both hfc() and hgh().
            if ((object)csy.cwv() is WelriTec.Section && hyf != null
                && (object)hyf is WelriTec.Documents.Paragraph
                && (object)hyf.__n6b86b273ff34fce19d6b804e() is WelriTec.Documents.Paragraph.dk
                && ((object)hyf.__n6b86b273ff34fce19d6b804e() as WelriTec.Documents.Paragraph.dk).hfc())
            {
                breaked = true;
            }
            else if ((object)csy.cwv() is WelriTec.Documents.Paragraph
                && (object)csy.cwv().__n6b86b273ff34fce19d6b804e() is WelriTec.Documents.Paragraph.dk
                && ((object)csy.cwv().__n6b86b273ff34fce19d6b804e() as WelriTec.Documents.Paragraph.dk).hfc()
                && ((object)csy.cwv().__n6b86b273ff34fce19d6b804e() as WelriTec.Documents.Paragraph.dk).hgh())
            {
                breaked = true;
            }

            csv = breaked ? global::LayoutState.Breaked : global::LayoutState.Fitted;
        }

        // Runs whether or not the loop was interrupted, before csy is returned.
        LayoutSections();
        return csy;
    }
}
