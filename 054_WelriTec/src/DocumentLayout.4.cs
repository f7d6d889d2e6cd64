/*
 * Paints one laid-out page and refreshes the page-count text in its fields. DrawPage sets the
 * paint order: an optional background, a watermark, page borders drawn either before or after the
 * content, and the top, left and right border item lists. Each list is split into a background
 * pass and a foreground pass around the frames in FirstFrames, and the rules and content of
 * EvenFrames and DefaultFrames come last. RenderItemList and RenderSortedItems send each
 * header/footer part to an image, group, shape or frame renderer, and tables get clipping and
 * rotation inside a saved graphics state. UpdateFieldText matches page-count fields to the frames
 * they own and rewrites those frames' labels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentLayout : IDisposable
{
    #region Methods

    /// <summary>
    /// Paints the page: background, watermark, borders, floating items and frames.
    /// </summary>
    public void DrawPage(FontResolver resolver)
    {
        // The background is painted only when the view setup enables it: an image if one is set,
        // then backgroundColor over the page size, whose width and height are truncated to int.
        if (PageSetup.Document.ViewSetup.DisplayBackgroundShape)
        {
            if (background != null)
            {
                resolver.DrawBackgroundImage(background, PageSetup);
            }
            resolver.FillBackground(backgroundColor, (int)PageSetup.PageSize.Width, (int)PageSetup.PageSize.Height);
        }
        // The watermark is drawn only when there are at least three first frames.
        if (FirstFrames.Count > 2)
        {
            resolver.DrawWatermark(CurrentHeaderFooter.Watermark, this);
        }
        // IsFrontPageBorder decides whether page borders go under all content, as here, or over
        // it, as near the end of this method.
        if (!PageSetup.IsFrontPageBorder)
        {
            ApplyPageBorders(this, resolver);
        }
        // Background items of the top border are drawn before any frame.
        RenderItemList(TopBorder, resolver, true);
        for (int i = 0; i < FirstFrames.Count; i++)
        {
            LayoutItem frame = FirstFrames.ItemAt(i);
            // Sets the shared currentLayer before each frame renders. With four frames the layers
            // are Background, Body, Overlay, Overlay.
            if (i < 1)
            {
                currentLayer = LayoutMode.Background;
            }
            else if (i == 1)
            {
                currentLayer = LayoutMode.Body;
            }
            else
            {
                currentLayer = LayoutMode.Overlay;
            }
            frame.RenderFrameContent(resolver);
            // Right after the body frame at index 1, the left and right background items and the
            // top foreground items are drawn, so they land above the body and below the overlay
            // frames. With fewer than two frames this step never runs.
            if (i == 1)
            {
                RenderItemList(LeftBorder, resolver, true);
                RenderItemList(RightBorder, resolver, true);
                RenderItemList(TopBorder, resolver, false);
            }
        }
        // Foreground items of the left and right borders are drawn after every frame.
        RenderItemList(LeftBorder, resolver, false);
        RenderItemList(RightBorder, resolver, false);
        if (PageSetup.IsFrontPageBorder)
        {
            ApplyPageBorders(this, resolver);
        }
        DrawHeaderRule(resolver);
        DrawBorderLines(resolver);
    }

    private void DrawHeaderRule(FontResolver resolver)
    {
        if (EvenFrames.Count <= 0)
        {
            return;
        }
        RectangleF box = EvenFrames.ItemAt(0).Box();
        PointF start = new PointF(box.X, box.Y - 6f);
        PointF end = new PointF(start.X + 144f, start.Y);
        if (EvenFrames.ItemAt(0).Owner() is ElementWrapper)
        {
            end = new PointF(start.X + PageSetup.ClientWidth, start.Y);
        }
        if (resolver.HasCanvas())
        {
            using (Pen pen = new Pen(Color.Black, 0.5f))
            {
                resolver.GetCanvas().DrawLine(pen, start, end);
            }
        }
        else
        {
            using (Pen pen = new Pen(Color.Black, 0.5f))
            {
                resolver.GetGraphics().DrawLine(pen, start, end);
            }
        }
        foreach (LayoutItem item in EvenFrames)
        {
            item.RenderFrameContent(resolver);
        }
    }

    /// <summary>
    /// Works like DrawHeaderRule but for DefaultFrames, and the line is always 144 units long.
    /// </summary>
    private void DrawBorderLines(FontResolver resolver)
    {
        if (DefaultFrames.Count <= 0)
        {
            return;
        }
        RectangleF box = DefaultFrames.ItemAt(0).Box();
        PointF start = new PointF(box.X, box.Y - 6f);
        PointF end = new PointF(start.X + 144f, start.Y);
        if (resolver.HasCanvas())
        {
            using (Pen pen = new Pen(Color.Black, 0.5f))
            {
                resolver.GetCanvas().DrawLine(pen, start, end);
            }
        }
        else
        {
            using (Pen pen = new Pen(Color.Black, 0.5f))
            {
                resolver.GetGraphics().DrawLine(pen, start, end);
            }
        }
        foreach (LayoutItem item in DefaultFrames)
        {
            item.RenderFrameContent(resolver);
        }
    }

    /// <summary>
    /// Draws only the parts whose foreground flag matches the argument. The checks run in a fixed
    /// order, so a shape with an image takes the image path even if it is a group. Any other shape
    /// is cast to ShapeObject. Parts without a shape or item are skipped.
    /// </summary>
    internal void RenderItemList(BorderFormat items, FontResolver resolver, bool foreground)
    {
        if (items.Count <= 0)
        {
            return;
        }
        // Sorts the caller's list in place, so every later pass over it sees the sorted order.
        items.Sort();
        int count = items.Count;
        for (int i = 0; i < count; i++)
        {
            HeaderFooterPart part = items[i];
            if (part.IsForeground() != foreground)
            {
                continue;
            }
            if (part.GetShape() != null && part.GetShape().HasImage)
            {
                resolver.DrawShapeImage(part.GetShape(), part.GetItem(), part.GetOption());
                continue;
            }
            if (part.GetShape() != null && part.GetShape().ShapeInfo is ShapeGroup)
            {
                resolver.RenderShapeGroup(part.GetShape().ShapeInfo, part.GetItem());
                continue;
            }
            if (part.GetShape() != null)
            {
                resolver.RenderShapeObject((ShapeObject)part.GetShape(), part.GetItem());
                continue;
            }
            if (part.GetItem() == null)
            {
                continue;
            }
            if (!(part.GetItem().Owner() is Table))
            {
                part.GetItem().RenderFrameContent(resolver);
                continue;
            }
            Table table = part.GetItem().Owner() as Table;
            // The item's floating flag is cleared while it renders and set to true afterwards.
            part.GetItem().IsFloating(false);
            // The state is saved before clipping and rotating so that restoring it undoes both.
            // The canvas uses a SaveState/RestoreState pair, and Graphics uses the returned
            // GraphicsState token.
            GraphicsState state = null;
            if (resolver.HasCanvas())
            {
                resolver.GetCanvas().SaveState();
            }
            else
            {
                state = resolver.GetGraphics().Save();
            }
            if (part.GetItem().CachedBounds().HasValue)
            {
                if (resolver.HasCanvas())
                {
                    resolver.GetCanvas().SetClip(part.GetItem().CachedBounds().Value);
                }
                else
                {
                    // Intersect keeps any clip that is already active, so the table can only
                    // shrink the drawable area.
                    resolver.GetGraphics().SetClip(part.GetItem().CachedBounds().Value, CombineMode.Intersect);
                }
            }
            // Rotation applies only to text-box tables with a nonzero angle, and only on the
            // Graphics path. The translate, rotate, translate-back sequence turns the table about
            // its box centre. For a box at (100,200) sized 50×20 that centre is (125,210).
            if (table.IsTextBox && table.TextBoxFormat.Rotation != 0f && !resolver.HasCanvas())
            {
                RectangleF box = part.GetItem().Box();
                resolver.GetGraphics().TranslateTransform(box.X + box.Width / 2f, box.Y + box.Height / 2f);
                resolver.GetGraphics().RotateTransform(table.TextBoxFormat.Rotation);
                resolver.GetGraphics().TranslateTransform(-(box.X + box.Width / 2f), -(box.Y + box.Height / 2f));
            }
            part.GetItem().RenderFrameContent(resolver);
            part.GetItem().IsFloating(true);
            // The clip is reset before the saved state is restored.
            if (part.GetItem().CachedBounds().HasValue)
            {
                if (resolver.HasCanvas())
                {
                    resolver.GetCanvas().ResetClip();
                }
                else
                {
                    resolver.GetGraphics().ResetClip();
                }
            }
            if (resolver.HasCanvas())
            {
                resolver.GetCanvas().RestoreState();
            }
            else
            {
                resolver.GetGraphics().Restore(state);
            }
        }
    }

    /// <summary>
    /// Uses the same dispatch as RenderItemList but walks the entries in ascending key order
    /// without sorting. Tables get no clipping or rotation here.
    /// </summary>
    internal void RenderSortedItems(SortedList<int, HeaderFooterPart> items, FontResolver resolver, bool foreground)
    {
        if (items.Count <= 0)
        {
            return;
        }
        foreach (KeyValuePair<int, HeaderFooterPart> entry in items)
        {
            HeaderFooterPart part = entry.Value;
            if (part.IsForeground() != foreground)
            {
                continue;
            }
            if (part.GetShape() != null && part.GetShape().HasImage)
            {
                resolver.DrawShapeImage(part.GetShape(), part.GetItem(), part.GetOption());
            }
            else if (part.GetShape() != null && part.GetShape().ShapeInfo is ShapeGroup)
            {
                resolver.RenderShapeGroup(part.GetShape().ShapeInfo, part.GetItem());
            }
            else if (part.GetShape() != null)
            {
                resolver.RenderShapeObject((ShapeObject)part.GetShape(), part.GetItem());
            }
            else if (part.GetItem() != null)
            {
                part.GetItem().RenderFrameContent(resolver);
            }
        }
    }

    /// <summary>
    /// Fills in the whole-document page count (NumPages fields).
    /// </summary>
    public void UpdateFields(int pageNumber)
    {
        UpdateFieldText(pageNumber, false);
    }

    /// <summary>
    /// Writes the page count into the page-count fields shown on this page.
    /// </summary>
    public void UpdateFieldText(int pageNumber, bool sectionPages)
    {
        // sectionPages picks HeaderFields with FieldSectionPages; otherwise Fields with
        // FieldNumPages is used.
        List<IField> fields = sectionPages ? HeaderFields : Fields;
        FieldType fieldType = sectionPages ? FieldType.FieldSectionPages : FieldType.FieldNumPages;
        for (int i = 0; i < fields.Count; i++)
        {
            IField field = fields[i];
            // Null fields, fields of another type and locked fields keep their current text.
            if (field == null || field.Type != fieldType || (field as Field).IsLocked)
            {
                continue;
            }
            // A frame belongs to the field when its owner is that field, or a FieldResult whose
            // GetField returns it. The comparison is by reference.
            foreach (LayoutItem item in Frames)
            {
                IField owner;
                if (item.Owner() is IField)
                {
                    owner = item.Owner() as IField;
                }
                else if (item.Owner() is FieldResult && (item.Owner() as FieldResult).GetField() is IField)
                {
                    owner = (item.Owner() as FieldResult).GetField() as IField;
                }
                else
                {
                    owner = null;
                }
                if (field != owner)
                {
                    continue;
                }
                // A section-pages frame that already has a label is left alone when the field's
                // paragraph belongs to a section other than CurrentSection.
                if (field.Type == FieldType.FieldSectionPages
                    && CurrentSection != null
                    && field.OwnerParagraph != null
                    && !string.IsNullOrEmpty(item.Label())
                    && CurrentSection != field.OwnerParagraph.GetOwnerSection())
                {
                    continue;
                }
                // The number is turned into a string and then formatted with the field's
                // formatting string and the current section's page-number style. For example, 12
                // is passed in as "12".
                item.Label((field as Field).FormatPageNumber(pageNumber.ToString(), (field as Field).FormattingString, CurrentSection.PageSetup.PageNumberStyle));
            }
        }
    }
    #endregion
}
