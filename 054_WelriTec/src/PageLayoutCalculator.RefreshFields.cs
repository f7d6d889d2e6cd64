/*
 * Renders floating shapes, updates the text of page-count and page-reference fields, stacks the
 * first-page header blocks, and computes the body rectangle of a page. Fields registered through
 * AddMainField and AddSecondaryField land in HeaderFields and FooterFields, and blocks added
 * through AddLayoutItem land in Shapes. UpdatePageFields and UpdateFieldResults scan those field
 * lists and rewrite the Label of every block in Shapes that belongs to a matching field.
 * MeasureContentHeight and ArrangeLayoutItems both work on FirstPageHeaders, while GetBodyBounds
 * reads the page setup and can also write a default header distance back into it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using System.Drawing.Imaging;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Interface;

internal partial class PageLayoutCalculator : IDisposable {

    /// <summary>
    /// Picks a render path for each record in this order: a picture with an image, then a grouped
    /// shape, then any other shape info, and finally the record's Source.
    /// </summary>
    internal void WriteFloatingShapes(SortedList<int, PictureRecord> shapes, FontResolver resolver, bool behindText)
    {
        foreach (KeyValuePair<int, PictureRecord> app in shapes)
        {
            PictureRecord behindPara = app.Value;
            // Records whose IsDirty flag differs from behindText are skipped, so one call draws
            // only the set of shapes that matches that flag.
            if (behindPara.IsDirty != behindText)
            {
                continue;
            }
            if (behindPara.Picture != null && behindPara.Picture.HasImage)
            {
                resolver.RenderPicture(behindPara.Picture, behindPara.Source, behindPara.IsLocked);
                continue;
            }
            if (behindPara.Picture != null && behindPara.Picture.ShapeInfo is ShapeGroup)
            {
                resolver.RenderShape2((ShapeObject)behindPara.Picture.ShapeInfo, behindPara.Source);
                continue;
            }
            if (behindPara.Picture != null)
            {
                resolver.RenderShape2(behindPara.Picture.ShapeInfo as ShapeObject, behindPara.Source);
                continue;
            }
            // A record with neither a picture nor a source has nothing to draw.
            if (behindPara.Source == null)
            {
                continue;
            }
            behindPara.Source.Render(resolver);
        }
    }



    /// <summary>
    /// 字段更新
    /// </summary>
    public void RefreshFields(int pageNumber)
    {
        // Passing false means the FieldNumPages fields in HeaderFields get updated.
        this.UpdatePageFields(pageNumber, false);
    }



    /// <summary>
    /// 字段更新
    /// </summary>
    public void UpdatePageFields(int pageNumber, bool sectionPages)
    {
        List<IField> realStyleRef;
        // With sectionPages true, the FieldSectionPages fields in FooterFields are processed; with
        // false, the FieldNumPages fields in HeaderFields are.
        if (sectionPages)
        {
            realStyleRef = this.FooterFields;
        }
        else
        {
            realStyleRef = this.HeaderFields;
        }
        FieldType type = sectionPages ? FieldType.FieldSectionPages : FieldType.FieldNumPages;
        for (int i = 0; i < realStyleRef.Count; i++)
        {
            WelriTec.Interface.IField realStyleRefField = realStyleRef[i];
            if (realStyleRefField == null || realStyleRefField.Type != type)
            {
                continue;
            }
            // Locked fields keep their current result.
            if ((realStyleRefField as Field).IsLocked)
            {
                continue;
            }
            // A block belongs to a field when its owner is that field, or is a TextSegment whose
            // source item is that field; the match is by reference.
            foreach (LayoutBlock item_info in this.Shapes)
            {
                IField para = null;
                if (item_info.Owner() is IField)
                {
                    para = item_info.Owner() as IField;
                }
                else if (item_info.Owner() is TextSegment)
                {
                    para = (item_info.Owner() as TextSegment).GetSourceItem() as IField;
                }
                if (realStyleRefField != para)
                {
                    continue;
                }
                // A section-pages block that already has a label is left alone when the field's
                // paragraph belongs to a section other than SectionSource. An empty label is
                // always written.
                if (realStyleRefField.Type == FieldType.FieldSectionPages
                    && this.SectionSource != null
                    && realStyleRefField.OwnerParagraph != null
                    && !string.IsNullOrEmpty(item_info.Label)
                    && this.SectionSource != realStyleRefField.OwnerParagraph.GetOwnerSection())
                {
                    continue;
                }
                // The page number is turned into text and formatted with the field's formatting
                // string and the layout's page number style.
                item_info.Label = (realStyleRefField as Field).oz(pageNumber.ToString(), (realStyleRefField as Field).FormattingString, this.EffectiveLayout.PageNumberStyle);
            }
        }
    }



    internal void UpdateFieldResults(DocumentPaginator paginator)
    {
        // Page-reference fields are read from EvenFields.
        List<IField> realStyleRef = this.EvenFields;

        for (int num = 0; num < realStyleRef.Count; num++)
        {
            WelriTec.Interface.IField realStyleRefField = realStyleRef[num];
            if (realStyleRefField == null)
            {
                continue;
            }
            if (realStyleRefField.Type != FieldType.FieldPageRef)
            {
                continue;
            }
            if (((realStyleRefField as Field).IsLocked))
            {
                continue;
            }
            string bookMk = (realStyleRefField as Field).Code;
            // For example, a code of " PAGEREF intro \h " trims and splits into the tokens
            // PAGEREF, intro and \h, which gives the bookmark intro.
            string[] numArray = bookMk.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // The field code needs at least two space-separated tokens, and the second is taken as
            // the bookmark name. A shorter code is skipped.
            if (numArray.Length < 2)
            {
                continue;
            }
            bookMk = numArray[1];
            // A bookmark that is missing from the paginator's index resolves to page 1.
            int pageNo = 1;
            if (paginator.bookmarkIndices.ContainsKey(bookMk))
            {
                pageNo = paginator.bookmarkIndices[bookMk];
            }
            foreach (LayoutBlock itemInfo in this.Shapes)
            {
                IField para = null;
                if (itemInfo.Owner() is WelriTec.Interface.IField)
                {
                    para = itemInfo.Owner() as WelriTec.Interface.IField;
                }
                else if (itemInfo.Owner() is TextSegment)
                {
                    para = (itemInfo.Owner() as TextSegment).GetSourceItem() as IField;
                }
                // A node matches a field either directly or through a TextSegment, and matching
                // is by reference.
                if (realStyleRefField == para)
                {
                    itemInfo.Label = (realStyleRefField as Field).oz(pageNo.ToString(), (realStyleRefField as Field).FormattingString, this.EffectiveLayout.PageNumberStyle);
                }
            }
        }
    }



    /// <summary>
    /// Adds up the heights of the first-page header blocks and pads a non-empty total by 12. For
    /// example, blocks of 20 and 30 give 62, and no blocks give 0.
    /// </summary>
    internal float MeasureContentHeight()
    {
        float height = 0f;
        foreach (LayoutBlock current in this.FirstPageHeaders)
        {
            height += current.GetBounds().Height;
        }
        if (height == 0f)
        {
            return height;
        }
        return height + 12f;
    }



    /// <summary>
    /// 文字向下移动，
    /// </summary>
    /// <returns></returns>
    internal float ArrangeLayoutItems()
    {
        // Moves the last first-page header so its bottom edge sits at min, then shifts every other
        // header up by that header's height. Returns that height, or 0 when there are no headers.
        float min;
        float psaceAsBlank = 0f;
        if (this.FirstPageHeaders.Count > 0)
        {
            // min is the smaller of two values: the top of the second HeaderFooters item, and the
            // client height plus the top margin.
            min = Math.Min(this.HeaderFooters.GetItem(1).GetBounds().Y, (this.pageSetup.ClientHeight + this.Layout.Margins.Top));
            psaceAsBlank = this.FirstPageHeaders.GetLast().GetBounds().Height;
            // For example, with min 700, a Y of 100 and a height of 20, the block moves by 580, so
            // its top lands at 680 and its bottom at 700.
            this.FirstPageHeaders.GetLast().Move(0.0, (min - this.FirstPageHeaders.GetLast().GetBounds().Y - psaceAsBlank), true);
            for (int i = 0; i <= this.FirstPageHeaders.Count - 2; i++)
            {
                this.FirstPageHeaders.GetItem(i).Move(0.0, -psaceAsBlank, true);
            }
        }
        return psaceAsBlank;
    }



    /// <summary>
    /// Blocks in Shapes are what the field updates search when they relabel results.
    /// </summary>
    internal void AddLayoutItem(LayoutBlock node)
    {
        this.Shapes.Add(node);
    }


#pragma warning disable 0108
    /// <summary>
    /// Fields added here are scanned by UpdatePageFields when sectionPages is false.
    /// </summary>
    public void AddMainField(IField field)
#pragma warning restore 0108
    {
        this.HeaderFields.Add(field);
    }

#pragma warning disable 0108
    /// <summary>
    /// Fields added here are scanned by UpdatePageFields when sectionPages is true.
    /// </summary>
    public void AddSecondaryField(IField field)
#pragma warning restore 0108
    {
        this.FooterFields.Add(field);
    }



    /// <summary>
    /// Builds the body rectangle. X is the left margin and Y is the header distance; width and
    /// height are the page size minus the horizontal and vertical margins.
    /// </summary>
    protected internal RectangleF GetBodyBounds()
    {
        float marginLeft = 0f;
        float marginRight = 0f;
        float marginTop = 0f;
        float marginBottom = 0f;
        MarginsF margins = this.pageSetup.Margins;
        // On odd page indices, when the document setting MirrorMargins is on, the left and right margins
        // swap sides so facing pages mirror each other.
        if (this.SectionIndex % 2 == 1 && this.section.Document.Settings.MirrorMargins)
        {
            // A margin equal to -0.05 is treated as unset, so that side stays at 0.
            if (margins.Right != -0.05f)
            {
                marginLeft = margins.Right;
            }
        }
        else if (margins.Left != -0.05f)
        {
            marginLeft = margins.Left;
        }
        if (this.SectionIndex % 2 == 1 && this.section.Document.Settings.MirrorMargins)
        {
            if (margins.Left != -0.05f)
            {
                marginRight = margins.Left;
            }
        }
        else if (margins.Right != -0.05f)
        {
            marginRight = margins.Right;
        }
        if (this.pageSetup.Margins.Top != -0.05f)
        {
            marginTop = this.pageSetup.Margins.Top;
        }
        if (this.pageSetup.Margins.Bottom != -0.05f)
        {
            marginBottom = this.pageSetup.Margins.Bottom;
        }
        float headerDistance;
        // Section property key 2320 decides whether the explicit header distance is used; without
        // it the distance is 36.
        if (this.pageSetup.OwnerSection.SectPr.HasKey(2320))
        {
            headerDistance = this.pageSetup.HeaderDistance;
        }
        else
        {
            headerDistance = 36f;
        }
        float width = this.pageSetup.PageSize.Width;
        float height = this.pageSetup.PageSize.Height;
        float gutter = margins.Gutter;
        // This writes the default of 36 back into pageSetup, so GetBodyBounds changes the setup as
        // a side effect.
        if (!this.pageSetup.OwnerSection.SectPr.HasKey(2320))
        {
            this.pageSetup.HeaderDistance = 36f;
        }
        // The gutter goes to the top when GutterAtTop is set. Otherwise it goes to the left,
        // except with different odd and even headers, where an odd SectionIndex puts it on the
        // right.
        if (gutter > 0f)
        {
            if (this.pageSetup.GutterAtTop)
            {
                marginTop = marginTop + gutter;
            }
            else if (!this.pageSetup.DifferentOddAndEvenPagesHeaderFooter)
            {
                marginLeft = marginLeft + gutter;
            }
            else if ((this.SectionIndex + 1) % 2 == 1)
            {
                marginLeft = marginLeft + gutter;
            }
            else
            {
                marginRight = marginRight + gutter;
            }
        }

        // For example, a page 612 wide with left and right margins of 72 and a left gutter of 18
        // gives X 90 and width 450.
        return new RectangleF(marginLeft, headerDistance, width - (marginLeft + marginRight), height - (marginTop + marginBottom));
    }
}
