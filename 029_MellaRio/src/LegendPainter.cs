/*
 * Picks the series a legend entry belongs to by comparing a context value with values computed per
 * series, then lays out a 12-unit icon for it inside given bounds. Layout calls FindSeriesIndex,
 * may mirror the index, chooses an icon location from afmy and builds the icon through CreateIcon.
 * It then wraps the icon in a layer that is scaled and translated into place. The hashtable afnd
 * caches images by location and is locked while written.
 */
using System.Collections;
using System;
using System.Drawing;

internal partial class LegendPainter : BarRendererBase {
    public LegendPainter(AddressSource source, StorageRouter router, EvaluationContext2 context, CellRange5 range) {
        if (afnc == null) {
            afnd = new System.Collections.Hashtable();
        }
        afmy = source;
        afmz = router;
        afna = context;
        afnb = range;
    }
    private System.Drawing.Image GetIcon(CellLocation location) {
        System.Drawing.Image image = (System.Drawing.Image)afnd[location];
        lock (afnd) {
            if (image == null) {
                afnd[location] = image;
            }
        }
        return image;
    }
    private LegendIcon CreateIcon(CellLocation location, int seriesIndex) {
        GetIcon(location);
        // The bitmap is encoded as PNG into the stream and the icon is placed at the origin with a
        // 12x12 size, so Layout positions it only through its transform.
        System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(16, 16);
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
        LegendIcon icon = LegendIcon.__nad48ff99415b2f007dc35b7e(new System.Drawing.PointF(0f, 0f),
                                                                  new System.Drawing.SizeF(12f, 12f), stream);
        return icon;
    }
    private int FindSeriesIndex() {
        System.Collections.ArrayList values = new System.Collections.ArrayList();
        try {
            foreach (CellWriter series in afmy.atva()) {
                if (series.akrj() == null) {
                    continue;
                }
                object value = BarRendererBase.__n5feceb66ffc86f38d952786c(afna, series, afnb, afmz);
                values.Add(value);
            }
            // Series are walked forward while index counts down from the last slot, so the first
            // series is checked against the last stored value. Example: values 10, 20, 30, lmk 25,
            // akrl false: index 2 tests 25 > 30 and fails, index 1 tests 25 > 20 and returns 1.
            int index = afmy.atva().Count - 1;
            foreach (CellWriter series in afmy.atva()) {
                double value = (double)values[index];
                // Data type 6 or 7 returns -1 before any comparison, which makes Layout return
                // null.
                if (afna.llz() == (CellDataType2)7 || afna.llz() == (CellDataType2)6) {
                    return -1;
                }
                if (series.akrl()) {
                    if (afna.lmk() >= value) {
                        return index;
                    }
                }
                else if (afna.lmk() > value) {
                    return index;
                }
                index--;
            }
        }
        catch {
            return -1;
        }
        return 0;
    }
    public override BarLayer Layout(System.Drawing.RectangleF bounds, double[] scales, Alignment2 alignment) {
        int seriesCount = afmy.atva().Count;
        int seriesIndex = FindSeriesIndex();
        if (seriesIndex == -1) {
            return null;
        }
        if (!afmy.atve()) {
            // When atve is false the index is mirrored, e.g. 5 series and index 1 become 3.
            seriesIndex = seriesCount - 1 - seriesIndex;
        }
        LegendIcon icon;
        if (afmy.atvb() != (CellLocation)21) {
            icon = CreateIcon(afmy.atvb(), seriesIndex);
        }
        else if (afmy.atuz().ljs(seriesIndex).ayks() != (CellLocation)20) {
            afmy.atva(afmy.atuz().ljs(seriesIndex).ayks());
            icon = CreateIcon(afmy.atvb(), seriesIndex);
        }
        else {
            icon = null;
        }
        BarLayer layer = new BarLayer();
        BarLayer iconLayer = new BarLayer();
        if ((object)icon == null) {
            return layer;
        }
        ((IElementContainer)iconLayer).__n7b1a278f5abe8e9da907fc9c((IElement)icon);
        // Example: bounds top 0, bottom 40, scale 2 and alignment 1 give top 20 - 12 = 8, centring
        // the 24-unit icon.
        float scale = (float)System.Math.Min(scales[0], scales[1]);
        float top;
        float left = bounds.Left;
        if (alignment == (Alignment2)1) {
            top = (bounds.Top + bounds.Bottom) / 2f - 6f * scale;
        }
        else if (alignment != (Alignment2)9) {
            top = bounds.Bottom - 12f * scale - 1f;
        }
        else {
            top = bounds.Top;
        }
        if (!afmy.atvd()) {
            left = bounds.Left + bounds.Width / 2f - 6f * scale;
        }
        iconLayer.__nad48ff99415b2f007dc35b7e(new AffineMatrix(scale, 0f, 0f, scale, left, top));
        layer.__nad48ff99415b2f007dc35b7e(new BarShape(bounds));
        ((IElementContainer)layer).__n7b1a278f5abe8e9da907fc9c((IElement)iconLayer);
        return layer;
    }
    public override bool IsVisible() {
        return afmy.atvd();
    }
    static LegendPainter() {
    }
}
