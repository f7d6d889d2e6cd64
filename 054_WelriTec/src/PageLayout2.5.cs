/*
 * Draws a page's shape entries in a back or front pass, refreshes the text of page-count and
 * page-reference fields, stacks shape frames vertically, and computes the text area from margins
 * and gutter. Field refresh matches each listed field with the page items it owns, either directly
 * or through a FieldLayout, and replaces that item's text with the field's formatted number.
 * AddPendingField fills the list that UpdateFields reads when isSection is false, and AddField
 * fills the list it reads when isSection is true.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using System.Drawing;
using WelriTec.Interface;

internal partial class PageLayout2 : IDisposable
{
    /// <summary>
    /// Walks the entries in key order and draws only those whose ᜁ() flag equals front, so calling
    /// once with false and once with true splits drawing into two passes. Each entry takes the
    /// first branch that matches: image, group, other ᜂ() value, then ᜄ().
    /// </summary>
    internal void ApplyShapes(SortedList<int, sprᩨ> shapes, spr᪼ renderer, bool front)
    {
        if (shapes.Count > 0)
        {
            foreach (var lObj in shapes)
            {
                sprᩨ objl = lObj.Value;
                if (objl.ᜁ() != front)
                {
                    continue;
                }

                if (objl.ᜂ() != null && objl.ᜂ().HasImage)
                {
                    //image
                    renderer.ᜀ(objl.ᜂ(), objl.ᜄ(), objl.ᜅ());
                    continue;
                }
                // Groups are tested before the branch below, which would otherwise cast them to
                // ShapeObject and draw them with the single-shape overload.
                if (objl.ᜂ() != null && objl.ᜂ().ShapeInfo != null)
                {
                    if (objl.ᜂ().ShapeInfo is ShapeGroup)
                    {
                        renderer.ᜀ(objl.ᜂ().ShapeInfo, objl.ᜄ());
                        continue;
                    }
                }
                if (objl.ᜂ() != null)
                {
                    renderer.ᜀ((ShapeObject)objl.ᜂ(), objl.ᜄ());
                    continue;
                }
                // Only reached when ᜂ() is null; the entry's ᜄ() value then draws itself with the
                // renderer.
                if (objl.ᜄ() != null)
                {
                    objl.ᜄ().ᜁ(renderer);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes only FieldNumPages fields from the header list, never section page counts.
    /// </summary>
    public void RefreshFields(int pageNumber)
    {
        this.UpdateFields(pageNumber, false);
    }

    /// <summary>
    /// isSection true selects the footer list and FieldSectionPages, false selects the header list
    /// and FieldNumPages; fields of any other type are skipped.
    /// </summary>
    public void UpdateFields(int pageNumber, bool isSection)
    {
        List<IField> lstField = isSection ? this.FooterFields() : this.HeaderFields();
        FieldType fieldType = FieldType.FieldSectionPages;
        if (!isSection)
        {
            fieldType = FieldType.FieldNumPages;
        }
        for (int i = 0; i < lstField.Count; i++)
        {
            IField field = lstField[i];
            if (field == null)
            {
                continue;
            }
            if (field.Type != fieldType)
            {
                continue;
            }
            // Locked fields keep whatever text they already show.
            if ((field as Field).IsLocked)
            {
                continue;
            }

            foreach (spr᪃ item in this.PageItems())
            {
                IField owner = null;
                if (item.Owner() is IField)
                {
                    owner = item.Owner() as IField;
                }
                else if (item.Owner() is FieldLayout && (item.Owner() as FieldLayout).ᜂ() is IField)
                {
                    owner = (item.Owner() as FieldLayout).ᜂ() as IField;
                }
                if (field != owner)
                {
                    continue;
                }
                // A section-pages field whose paragraph's ᝎ() result is not this page's
                // SectionRef() keeps its item's text, provided that text is not empty.
                if (field.Type == FieldType.FieldSectionPages
                    && this.SectionRef() != null
                    && field.OwnerParagraph != null
                    && !string.IsNullOrEmpty(item.Text())
                    && (object)this.SectionRef() != (object)field.OwnerParagraph.ᝎ())
                {
                    continue;
                }
                // The number is formatted with the field's own formatting string and this
                // section's page number style.
                item.Text((field as Field).ᜀ(pageNumber.ToString(), (field as Field).FormattingString, this.SectionRef().PageSetup.PageNumberStyle));
            }
        }
    }


    internal void UpdateBookmarkReferences(BaseRenderer renderer)
    {
        List<IField> lstField = this.BodyFields();
        for (int i = 0; i < lstField.Count; i++)
        {
            IField field = lstField[i];
            if (field == null)
            {
                continue;
            }
            if (field.Type != FieldType.FieldPageRef)
            {
                continue;
            }
            if ((field as Field).IsLocked)
            {
                continue;
            }
            string mark = (field as Field).ᜦ();
            // The ᜦ() text is split on spaces with empty entries dropped, and the second token
            // becomes the bookmark name; for example "A  B C" gives "B". Fewer than two tokens
            // skips the field.
            string[] alf = mark.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (alf.Length < 2)
            {
                continue;
            }
            string name = alf[1];
            // A bookmark missing from renderer.byo falls back to page 1.
            int pageNuber = 1;
            if (renderer.byo.ContainsKey(name))
            {
                pageNuber = renderer.byo[name];
            }

            foreach (spr᪃ item in this.PageItems())
            {
                IField owner = null;
                if (item.Owner() is IField)
                {
                    owner = item.Owner() as IField;
                }
                else if (item.Owner() is FieldLayout && (item.Owner() as FieldLayout).ᜂ() is IField)
                {
                    owner = (item.Owner() as FieldLayout).ᜂ() as IField;
                }
                if (field == owner)
                {
                    item.Text((field as Field).ᜀ(pageNuber.ToString(), (field as Field).FormattingString, this.SectionRef().PageSetup.PageNumberStyle));
                }
            }
        }
    }

    /// <summary>
    /// Sums the frame heights and adds 12 only when the sum is nonzero; frames of 20 and 30 give
    /// 62, and no frames give 0.
    /// </summary>
    internal float MeasureContentHeight()
    {
        float height = 0;

        foreach (spr᪃ frame in this.ShapeFrames())
        {
            RectangleF rect1PageContent = frame.Bounds();
            height += rect1PageContent.Height;
        }
        if (height == 0)
        {
            return height;
        }
        return height + 12;
    }

    /// <summary>
    /// The ᜃ() frame is moved so its bottom lands at the smaller of the Y of Frames() item 1 and
    /// client height plus top margin. With a target of 700, Y 100 and height 50, it shifts by 550
    /// to Y 650. Frames 0 to Count-2 then move up by that height, which is returned, or 0 when
    /// there are no frames.
    /// </summary>
    internal float LayoutItemsVertically()
    {
        float tPgCHeight = 0;
        if (this.ShapeFrames().Count > 0)
        {
            RectangleF rect1PageContent = this.Frames().ᜀ(1).Bounds();
            float height = Math.Min(rect1PageContent.Y, this.pageSetup.ClientHeight + this.PageSetup().Margins.Top);

            RectangleF rectTPgC = this.ShapeFrames().ᜃ().Bounds();
            tPgCHeight = rectTPgC.Height;

            this.ShapeFrames().ᜃ().OffsetAll(0, height - this.ShapeFrames().ᜃ().Bounds().Y - tPgCHeight, true);
            for (int i = 0; i <= this.ShapeFrames().Count - 2; i++)
            {
                spr᪃ frame = this.ShapeFrames().ᜀ(i);
                frame.OffsetAll(0, -tPgCHeight, true);
            }
        }
        return tPgCHeight;
    }

    internal void AddItem(spr᪃ item)
    {
        this.PageItems().Add(item);
    }

    public void AddPendingField(IField field)
    {
        this.HeaderFields().Add(field);
    }

    public void AddField(IField field)
    {
        this.FooterFields().Add(field);
    }

    protected internal RectangleF GetTextBounds()
    {
        MarginsF margins = this.pageSetup.Margins;
        float height1 = 0;
        float height2 = 0;
        // On odd section indices with the ᜟ setting on, left and right margins swap sides; a
        // margin of -0.05 counts as 0.
        bool mirrored = this.SectionIndex() % 2 == 1 && this.section.Document.Settings.ᜟ;
        if (mirrored)
        {
            height1 = margins.Right != -0.05f ? margins.Right : 0;
        }
        else
        {
            height1 = margins.Left != -0.05f ? margins.Left : 0;
        }
        if (this.SectionIndex() % 2 == 1 && this.section.Document.Settings.ᜟ)
        {
            height2 = margins.Left != -0.05f ? margins.Left : 0;
        }
        else
        {
            height2 = margins.Right != -0.05f ? margins.Right : 0;
        }
        float num = 0;
        if (this.pageSetup.Margins.Top != -0.05f)
        {
            num = this.pageSetup.Margins.Top;
        }
        float num3 = 0;
        if (this.pageSetup.Margins.Bottom != -0.05f)
        {
            num3 = this.pageSetup.Margins.Bottom;
        }
        // Falls back to 36 unless SectPr holds key 2320.
        float headerDistance = 36;
        if (this.pageSetup.OwnerSection.SectPr.HasKey(2320))
        {
            headerDistance = this.pageSetup.HeaderDistance;
        }
        float pageWidth = this.pageSetup.PageSize.Width;
        float pageHeight = this.pageSetup.PageSize.Height;
        float f = margins.Gutter;
        // Also writes the 36 default back into pageSetup, so later readers of HeaderDistance see
        // it.
        if (!this.pageSetup.OwnerSection.SectPr.HasKey(2320))
        {
            this.pageSetup.HeaderDistance = 36f;
        }
        // The gutter goes to the top when GutterAtTop is set. Otherwise it goes on the left,
        // except with different odd and even headers, where odd section indices get it on the
        // right.
        if (f > 0)
        {
            if (this.pageSetup.GutterAtTop)
            {
                num = num + f;
            }
            else if (!this.pageSetup.DifferentOddAndEvenPagesHeaderFooter)
            {
                height1 = height1 + f;
            }
            else if ((this.SectionIndex() + 1) % 2 == 1)
            {
                height1 = height1 + f;
            }
            else
            {
                height2 = height2 + f;
            }
        }
        // The top margin, including any top gutter, only reduces the height; Y is the header
        // distance. With a page width of 612, margins of 72 and a left gutter of 18, X is 90 and
        // the width is 450.
        return new RectangleF(height1, headerDistance, pageWidth - (height1 + height2), pageHeight - (num + num3));
    }
}
