/*
 * Chooses the icon that an icon set conditional format shows for a cell and builds a clipped,
 * scaled shape group that draws it. The first instance opens an image archive from a manifest
 * resource. Decoded icons go into a static cache keyed by icon kind and index. GetIconIndex
 * computes one threshold per item and scans downward to find the highest one the cell value
 * reaches. The draw method may mirror that index, loads the matching image and places it in the
 * bounds according to vertical alignment. Error and string cells get no icon at all.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Draws the icon of an icon set conditional format.
/// </summary>
internal class CellImageRenderer : CfThresholdBase
{
    /// <summary>
    /// Shared by all instances; set only while the archive is still null at construction.
    /// </summary>
    private static PackageArchive s_archive;
    private static Hashtable s_images;

    private ColorLegend m_iconSet;
    private CellStyle5 m_style;
    private Cell3 m_cell;
    private CellRange7 m_range;

    public CellImageRenderer(ColorLegend iconSet, CellStyle5 style, Cell3 cell, CellRange7 range)
    {
        if (s_archive == null)
        {
            s_archive = PackageArchive.faw(AssemblyResources.OpenManifestResource(RecordTableEnumerator.b("", 16)));
            s_images = new Hashtable();
        }
        m_iconSet = iconSet;
        m_style = style;
        m_cell = cell;
        m_range = range;
    }

    private ImageContent GetIconImage(Cell5 iconKind, int index)
    {
        // The same key names the archive entry and the cache slot, so each icon kind and index
        // pair is decoded once.
        string key = string.Concat(new object[]
        {
            CellFormatter.gco(iconKind),
            RecordTableEnumerator.b("", 5),
            index,
            RecordTableEnumerator.b("", 5)
        });
        ImageContent image = (ImageContent)s_images[key];
        // Decoding and storing happen under a lock on the cache table.
        lock (s_images)
        {
            if (image == null)
            {
                ZipEntry entry = s_archive.fcw(key);
                BinaryReader reader = new BinaryReader(s_archive.fcd(entry));
                byte[] data = new byte[(int)entry.fgn()];
                reader.Read(data, 0, data.Length);
                MemoryStream stream = new MemoryStream(data);
                // Icons are created at the origin with a 12 by 12 size, which the 6 and 12 offsets
                // in the draw method rely on.
                image = ImageContent.FromStream(new PointF(0f, 0f), new SizeF(12f, 12f), stream);
                s_images[key] = image;
            }
        }
        return image;
    }

    private int GetIconIndex()
    {
        // Thresholds are collected in item order, only for items whose Data() is not null.
        ArrayList thresholds = new ArrayList();
        int result = 0;
        try
        {
            foreach (CellData3 item in m_iconSet.Items)
            {
                if (item.Data() != null)
                {
                    object threshold = CfThresholdBase.__n5feceb66ffc86f38d952786c(m_cell, item, m_range, m_style);
                    thresholds.Add(threshold);
                }
            }
            // Scanning from the last item down returns the highest threshold met. Example:
            // thresholds 0, 33, 67 and value 50: index 2 fails, index 1 passes, so 1 is returned.
            // Enabled items use >=, others use a strict >.
            for (int index = m_iconSet.Items.Count - 1; index >= 0; index--)
            {
                CellData3 item = m_iconSet.Items[index];
                double threshold = (double)thresholds[index];
                // Error or string cell values give -1, so nothing is drawn.
                if (m_cell.ValueKind() == CellKind6.Error || m_cell.ValueKind() == CellKind6.String)
                {
                    return -1;
                }
                if (item.IsEnabled)
                {
                    if (m_cell.ConvertToDouble() >= threshold)
                    {
                        return index;
                    }
                }
                else
                {
                    if (m_cell.ConvertToDouble() > threshold)
                    {
                        return index;
                    }
                }
            }
        }
        catch
        {
            // Any exception while computing thresholds or converting the value also gives -1; a
            // scan that finds no match returns 0.
            result = -1;
        }
        return result;
    }

    public override ShapeGroup __n5feceb66ffc86f38d952786c(RectangleF bounds, double[] scale, Alignment7 verticalAlignment)
    {
        int count = m_iconSet.Items.Count;
        int index = GetIconIndex();
        if (index == -1)
        {
            return null;
        }
        // IsDirty mirrors the index: with 3 items, index 0 becomes 2.
        if (m_iconSet.IsDirty)
        {
            index = count - 1 - index;
        }
        ImageContent image = null;
        // Built-in sets use the set's kind with the index; a Custom set takes the kind and index
        // from its stop, and a NoIcons stop leaves the image null.
        if (m_iconSet.Kind != Cell5.Custom)
        {
            image = GetIconImage(m_iconSet.Kind, index);
        }
        else if (m_iconSet.Stops[index].ikl() != Cell5.NoIcons)
        {
            image = GetIconImage(m_iconSet.Stops[index].ikl(), m_iconSet.Stops[index].ikk());
        }
        ShapeGroup result = new ShapeGroup();
        ShapeGroup icon = new ShapeGroup();
        // A missing image yields an empty group, while an index of -1 yields null.
        if (image == null)
        {
            return result;
        }
        ((PaintTarget)icon).Add((ChartPageData)image);
        // One factor, the smaller of the two scales, keeps the icon square.
        float factor = (float)Math.Min(scale[0], scale[1]);
        float top = 0f;
        float left = bounds.Left;
        if (verticalAlignment == Alignment7.Center)
        {
            // Centers the icon vertically. Example: top 0, bottom 20, factor 1 gives 10 - 6 = 4.
            top = (bounds.Top + bounds.Bottom) / 2f - 6f * factor;
        }
        else if (verticalAlignment != Alignment7.Top)
        {
            // Any alignment other than Center or Top places the icon at the bottom, one unit above
            // the edge.
            top = bounds.Bottom - 12f * factor - 1f;
        }
        else
        {
            top = bounds.Top;
        }
        if (!m_iconSet.IsReversed)
        {
            // Centers the icon horizontally unless IsReversed, which keeps it at the left edge;
            // ShowIconOnly reports the same flag.
            left = bounds.Left + bounds.Width / 2f - 6f * factor;
        }
        icon.SetTransform(new TransformMatrix(factor, 0f, 0f, factor, left, top));
        // The clip keeps a scaled icon from drawing past the cell bounds.
        result.SetClip(ClipPath.CreateClip(bounds));
        ((PaintTarget)result).Add((ChartPageData)icon);
        return result;
    }

    public override bool ShowIconOnly()
    {
        return m_iconSet.IsReversed;
    }
}
