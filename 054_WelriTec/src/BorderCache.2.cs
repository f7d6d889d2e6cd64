/*
 * Builds a table of border metrics once, on first use, and serves lookups from it. The Table
 * property uses double-checked locking on a volatile field, so BuildTable runs at most once even
 * when several threads arrive together. BuildTable reads an embedded resource record by record,
 * and each record becomes one ShapeMetrics keyed by its acow() value. GetBorder looks up entries
 * by the integer value of the requested BorderStyleSource. LoadResourceBytes supplies the edge
 * images and turns any failure into an empty array, so one missing image does not abort the build.
 */
using System;
using System.Collections;
using System.Drawing.Text;

internal class BorderCache
{
    /// <summary>
    /// Lock object used only while the table is first built; readers that find the table already
    /// set never take it.
    /// </summary>
    private static readonly object syncRoot = new object();

    /// <summary>
    /// Volatile so that a thread skipping the lock sees a fully built table rather than a partly
    /// published reference.
    /// </summary>
    private static volatile Hashtable table;

    /// <summary>
    /// Gets predefined Preset information from list of presets.
    /// </summary>
    /// <param name="type">Preset type.</param>
    internal static ShapeMetrics GetBorder(BorderStyleSource type)
    {
        int key = 2;
        // The enum is cast to int because BuildTable adds its keys as ints; boxed values of
        // another type would not match.
        if (Table.Contains((int)type))
        {
            return (ShapeMetrics)Table[(int)type];
        }
        // An unknown style is an error rather than a null result, so callers never have to check
        // for a missing entry.
        throw new InvalidOperationException(WelriTec.BookmarkStart.b("\u001c!5%1<!$0)B+9'(\"B{ \"!*7", key));
    }

    /// <summary>
    /// Generate Preset informations list.
    /// </summary>
    private static Hashtable BuildTable()
    {
        int p = 15;
        // Filled entirely before being returned; the shared field is only assigned once this
        // method has finished.
        Hashtable result = new Hashtable();
        using (System.IO.Stream stream = spr2640.__nd4735e3a265e16eee03f5971(WelriTec.BookmarkStart.b("\"\"0b$5\"</81+$B0$50.'5(b4>-(b136-", p)))
        {
            spr8130 reader = new spr8130(stream);
            // Loops once per record, stopping when the reader reports no further record.
            while (reader.__ne7f6c011776e8db7cd330b54(WelriTec.BookmarkStart.b("\r50<", p)))
            {
                // The four integers read from the current record go straight to the ShapeMetrics
                // constructor.
                ShapeMetrics metrics = new ShapeMetrics(Convert.ToInt32(reader.__nd4735e3a265e16eee03f5971(WelriTec.BookmarkStart.b("\0553", p), WelriTec.BookmarkStart.b("\n3,)", p))), Convert.ToInt32(reader.__nd4735e3a265e16eee03f5971(WelriTec.BookmarkStart.b("\n0;/", p), WelriTec.BookmarkStart.b("\n3,)", p))), Convert.ToInt32(reader.__nd4735e3a265e16eee03f5971(WelriTec.BookmarkStart.b("\n3,)", p), WelriTec.BookmarkStart.b("\n3,)", p))), Convert.ToInt32(reader.__nd4735e3a265e16eee03f5971(WelriTec.BookmarkStart.b("\n53%)", p), WelriTec.BookmarkStart.b("\n3,)", p))));
                // Top and bottom edges get start, middle and end images, while left and right get
                // only a middle image; each part is loaded separately and may come back empty.
                metrics.acoy(WelriTec.Fields.Shape.BorderType.Top, EdgeKind.Start, LoadResourceBytes(reader.__nd4735e3a265e16eee03f5971(WelriTec.BookmarkStart.b("\n7-,%%?00</%,.\n<)(((?5/<&,3%", p), "")));
                metrics.acoy(WelriTec.Fields.Shape.BorderType.Top, EdgeKind.Middle, LoadResourceBytes(reader.__nd4735e3a265e16eee03f5971(WelriTec.BookmarkStart.b("\n*7-,%%?00</%,.\n<)(((?5/<&,3%", p), "\rG")));
                metrics.acoy(WelriTec.Fields.Shape.BorderType.Top, EdgeKind.End, LoadResourceBytes(reader.__nd4735e3a265e16eee03f5971(WelriTec.BookmarkStart.b("\n7-,%%?00</%,.\n<)(((?5/<&,3%", p), "\rG")));
                metrics.acoy(WelriTec.Fields.Shape.BorderType.Left, EdgeKind.Middle, LoadResourceBytes(reader.__nd4735e3a265e16eee03f5971(WelriTec.BookmarkStart.b("\n7+)", p), "\rY")));
                metrics.acoy(WelriTec.Fields.Shape.BorderType.Right, EdgeKind.Middle, LoadResourceBytes(reader.__nd4735e3a265e16eee03f5971(WelriTec.BookmarkStart.b("\n<<)", p), "\rY")));
                metrics.acoy(WelriTec.Fields.Shape.BorderType.Bottom, EdgeKind.Start, LoadResourceBytes(reader.__nd4735e3a265e16eee03f5971(WelriTec.BookmarkStart.b("\n)/0(/$(+H\0050%-(H7/-0+1-(((", p), "\rY")));
                metrics.acoy(WelriTec.Fields.Shape.BorderType.Bottom, EdgeKind.Middle, LoadResourceBytes(reader.__nd4735e3a265e16eee03f5971(WelriTec.BookmarkStart.b("\n)/0(/$(+H\0050%-(H7/-0+1-(((", p), "\rY")));
                metrics.acoy(WelriTec.Fields.Shape.BorderType.Bottom, EdgeKind.End, LoadResourceBytes(reader.__nd4735e3a265e16eee03f5971(WelriTec.BookmarkStart.b("\n)/0(/$(+H\0050%-(H7/-0+1-(((", p), "\rY")));
                // Hashtable.Add throws on a duplicate key, so two records with the same acow()
                // value make the first table build fail.
                result.Add(metrics.acow(), metrics);
            }
        }
        return result;
    }

    private static Hashtable Table
    {
        get
        {
            // Fast path with no lock once the table exists.
            if (table == null)
            {
                lock (syncRoot)
                {
                    // Checked again inside the lock because another thread may have finished the
                    // build while this one was waiting.
                    if (table == null)
                    {
                        table = BuildTable();
                    }
                }
            }
            return table;
        }
    }

    internal static byte[] LoadResourceBytes(string name)
    {
        byte[] result;
        int key = 15;
        try
        {
            using (System.IO.Stream stream = spr2640.__nd4735e3a265e16eee03f5971(string.Format(WelriTec.BookmarkStart.b("\0335&1)%'5)on\".)9bm=%73+n0\",0,2,0,\",1,73+n07:+", key), name)))
            {
                // A 1×1 image at 96 DPI is passed along with the stream data to the conversion
                // call.
                FillSource image = FillSource.Create(1, 1, 96d, 96d);
                result = spr13575.__n5feceb66ffc86f38d952786c(LongMath.__n5feceb66ffc86f38d952786c(stream), image);
            }
        }
        catch
        {
            // Any exception, including a resource that cannot be found, gives an empty array
            // instead of propagating.
            result = new byte[0];
        }
        return result;
    }
}
