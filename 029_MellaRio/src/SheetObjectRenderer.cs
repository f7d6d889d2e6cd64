/*
 * Draws a conditional-format icon for a cell. It finds the highest threshold that the cell's
 * number satisfies and can reverse that index. It then loads the matching 12x12 image from an
 * embedded resource archive and places it, scaled, inside the cell rectangle according to the
 * vertical alignment. The archive and the image cache are static, so all instances share them, and
 * the first constructor call opens them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal class SheetObjectRenderer : CellContent
{
    private static RecordTable6 iconTable;

    private static Hashtable iconCache;

    private ColorScaleFormat format;

    private StorageProxy2 storage;

    private Cell cell;

    private RangeBounds bounds;

    public SheetObjectRenderer(ColorScaleFormat format, StorageProxy2 storage, Cell cell, RangeBounds bounds)
    {
        // The first instance opens the shared archive and creates the cache, and every later
        // instance reuses them.
        if (iconTable == null)
        {
            iconTable = RecordTable6.Open(PlatformInfo.OpenEmbeddedResource(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)));
            iconCache = new Hashtable();
        }
        this.format = format;
        this.storage = storage;
        this.cell = cell;
        this.bounds = bounds;
    }

    private ImageContent GetIcon(BorderKind iconSet, int iconIndex)
    {
        // The same key names the archive entry and the cache slot, so each icon set and index pair
        // is loaded once.
        string key = EnumTextConverter.DescribeBorderKind(iconSet) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) + iconIndex + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        ImageContent icon = (ImageContent)iconCache[key];
        lock (iconCache)
        {
            if (icon == null)
            {
                ArchiveEntry entry = iconTable.GetEntry(key);
                BinaryReader reader = new BinaryReader(iconTable.OpenEntry(entry));
                byte[] buffer = new byte[(int)entry.Size()];
                reader.Read(buffer, 0, buffer.Length);
                MemoryStream stream = new MemoryStream(buffer);
                // Every image is built at the origin with a 12x12 size. Placement and scaling come
                // later from the transform in CreateShapes.
                icon = ImageContent.FromStream(new PointF(0, 0), new SizeF(12, 12), stream);
                iconCache[key] = icon;
            }
        }
        return icon;
    }

    private int FindCriterionIndex()
    {
        ArrayList thresholds = new ArrayList();
        try
        {
            foreach (CellValue3 criterion in format.CfValues())
            {
                if (criterion.Data() != null)
                {
                    thresholds.Add(CellContent.ResolveValue(cell, criterion, bounds, storage));
                }
            }
            // Scanning from the last criterion down returns the highest one that is met. For
            // example, with thresholds 0, 33 and 67 and a value of 50, index 2 fails and index 1
            // is returned.
            for (int index = format.CfValues().Count - 1; index >= 0; index--)
            {
                CellValue3 criterion = format.CfValues()[index];
                double threshold = (double)thresholds[index];
                // Error and text cells get no icon.
                if (cell.ValueKind2() == FillMode3.Error || cell.ValueKind2() == FillMode3.Text)
                {
                    return -1;
                }
                // An enabled criterion matches on greater-or-equal, and otherwise the value must
                // be strictly greater.
                if (criterion.IsEnabled)
                {
                    if (cell.ToDouble() >= threshold)
                    {
                        return index;
                    }
                }
                else if (cell.ToDouble() > threshold)
                {
                    return index;
                }
            }
        }
        catch
        {
            // Any failure while resolving thresholds or converting values means no icon.
            return -1;
        }
        // A number below every threshold falls back to the first icon.
        return 0;
    }

    public override ShapeGroup CreateShapes(RectangleF rectangle, double[] scales, ItemKind alignment)
    {
        int count = format.CfValues().Count;
        int index = FindCriterionIndex();
        if (index == -1)
        {
            return null;
        }
        if (format.IsCustom())
        {
            // Reverses the order. With 3 criteria, index 0 becomes 2 and index 2 becomes 0.
            index = count - 1 - index;
        }

        ImageContent icon = null;
        if (format.ValueType() != BorderKind.Custom)
        {
            icon = GetIcon(format.ValueType(), index);
        }
        else if (format.Colors()[index].Owner != BorderKind.None)
        {
            icon = GetIcon(format.Colors()[index].Owner, format.Colors()[index].Index);
        }
        else
        {
            icon = null;
        }

        ShapeGroup group = new ShapeGroup();
        ShapeGroup iconGroup = new ShapeGroup();
        if (icon == null)
        {
            // No matched index returns null, while a match with no icon returns an empty group.
            return group;
        }

        iconGroup.Add(icon);
        // The smaller of the two factors keeps the icon square.
        float scale = (float)Math.Min(scales[0], scales[1]);
        float top = 0f;
        float left = rectangle.Left;
        if (alignment == ItemKind.Center)
        {
            // The 6 is half of the 12-unit icon. With a top of 0, a bottom of 20 and a scale of 1,
            // the icon's top is 4.
            top = (rectangle.Top + rectangle.Bottom) / 2f - 6f * scale;
        }
        else if (alignment != ItemKind.Above)
        {
            // Any alignment other than Center or Above puts the icon at the bottom, one unit above
            // the edge.
            top = rectangle.Bottom - 12f * scale - 1f;
        }
        else
        {
            top = rectangle.Top;
        }
        if (!format.ShowValue())
        {
            // When the value is hidden, the icon is centred horizontally.
            left = rectangle.Left + rectangle.Width / 2f - 6f * scale;
        }
        iconGroup.SetTransform(new TransformMatrix(scale, 0f, 0f, scale, left, top));
        // Clipping keeps the icon from drawing outside the cell.
        group.SetClip(ClipPath.CreateClip(rectangle));
        group.Add(iconGroup);
        return group;
    }

    public override bool HasContent()
    {
        return format.ShowValue();
    }
}
