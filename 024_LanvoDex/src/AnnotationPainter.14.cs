/*
 * Turns parsed attribute text into drawing state and Bézier path figures for annotation painting.
 * ParseStyleEntry handles one name/value pair and copies the result into the given GraphicsState3
 * or PdfPath2. ScaleEntryValues replaces an entry table with a smaller table of numbers scaled by
 * a rectangle's width or height. BuildPathGeometry and BuildBoundedPaths read a center and radii
 * from the entry table and turn the point arrays that ArcMath returns into a PathFigure2 of
 * BezierCurve2 segments.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using LanvoDex.Actions;

internal partial class AnnotationPainter
{
    #region Methods

    /// <summary>
    /// Handles one attribute pair: name chooses which field of state (or of path) is set, and value
    /// is parsed for it. After that, the entries table is checked for an operation list, which may
    /// set a combined scale factor.
    /// </summary>
    private void ParseStyleEntry(string name, string value, PdfPath2 path, ActionDictionary entries, SizeF size, GraphicsState3 state, ShapeGroup2 group)
    {
        // Any exception ends the method with no error. Fields set before the failing step keep
        // their new values.
        try
        {
            // The fill mode goes back to Winding at the start of every call, so Alternate holds
            // only when this same call's pair asks for it.
            path.ᜀ(FillMode.Winding);

            if (name != null)
            {
                if (name == PdfNamedAction.b("", 16))
                {
                    if (value != PdfNamedAction.b("", 16))
                    {
                        // When the value matches the compared string, no shape node is added.
                        this.ApplyShapeNode(path, entries, value, size, group);
                    }
                }
                else if (name == PdfNamedAction.b("", 16))
                {
                    // The invariant culture makes a period the decimal separator on any machine.
                    // The decimal is then narrowed to float.
                    state.ᜈ = (float)Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                }
                else if (name == PdfNamedAction.b("", 16))
                {
                    if (value == PdfNamedAction.b("", 16))
                    {
                        path.ᜀ(FillMode.Winding);
                    }
                    else if (value == PdfNamedAction.b("", 16))
                    {
                        path.ᜀ(FillMode.Alternate);
                    }
                }
                else if (name == PdfNamedAction.b("", 16))
                {
                    if (value != PdfNamedAction.b("", 16))
                    {
                        state.ᜁ = true;
                        // The flag and the color are set together. When the flag is cleared, the
                        // earlier color stays in the field unchanged.
                        state.ᜀ = ColorValue2.ᜀ(ParseColor(value));
                    }
                    else
                    {
                        state.ᜁ = false;
                    }
                }
                else if (name == PdfNamedAction.b("", 16))
                {
                    state.ᜄ = this.ParseFloatList(value, path, size);
                }
                else if (name == PdfNamedAction.b("", 16))
                {
                    // Math.Truncate cuts the fraction toward zero, so 2.7 becomes 2 and -2.7
                    // becomes -2.
                    state.ᜅ = (float)Math.Truncate(this.ConvertToPoints(value, "", entries));
                }
                else if (name == PdfNamedAction.b("", 16))
                {
                    state.ᜂ = ParseDirection(value);
                }
                else if (name == PdfNamedAction.b("", 16))
                {
                    state.ᜃ = ParseMode(value);
                }
                else if (name == PdfNamedAction.b("", 16))
                {
                    state.ᜇ = this.ConvertToPoints(value, "", entries);
                }
                else if (name == PdfNamedAction.b("", 16))
                {
                    state.ᜆ = this.ConvertToPoints(value, PdfNamedAction.b("", 16), entries);
                }
            }

            // The scale is worked out only when entries holds this key and its text contains the
            // second string. Otherwise state.ᜉ keeps its current value.
            if (entries.gsl.ContainsKey(PdfNamedAction.b("Decimals", 16))
                && entries.gsl[PdfNamedAction.b("Decimals", 16)].ToString().Contains(PdfNamedAction.b("Integers", 16)))
            {
                Hashtable operations = ParseOperations(entries.gsl[PdfNamedAction.b("Decimals", 16)].ToString(), size);
                float scale = 1f;
                // The operations table is read by integer keys from Count-1 down to 0. Each key
                // from 0 to Count-1 must therefore exist.
                for (int i = operations.Count - 1; i >= 0; i--)
                {
                    CoordinateEntry entry = (CoordinateEntry)operations[i];
                    float[] values = entry.Values;
                    if (entry.Name == PdfNamedAction.b("", 16))
                    {
                        // The factor is the smaller of the first two values, so each entry needs
                        // at least two. With fewer, the exception is caught above and no scale is
                        // stored.
                        float factor = values[0];
                        if (values[1] < factor)
                        {
                            factor = values[1];
                        }

                        // Both branches amount to multiplying the factors together. For factors
                        // 0.5 (i=1) and then 2 (i=0), scale goes 1 → 0.5 → 1.0.
                        if (scale != 1f)
                        {
                            scale *= factor;
                        }
                        else
                        {
                            scale = factor;
                        }
                    }
                }

                state.ᜉ = scale;
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Builds a new table that holds only the keys found in the two key lists, each parsed as a
    /// number and scaled. It then puts this table in place of entries.gsl, so all other keys are
    /// dropped. A value that will not parse throws out of the method, and entries is then left
    /// unchanged.
    /// </summary>
    private void ScaleEntryValues(ref ActionDictionary entries, RectangleF bounds)
    {
        DictionaryEntry dictionaryEntry;
        float value;
        ArrayList types = new ArrayList(new string[] { PdfNamedAction.b("Integers", 3), PdfNamedAction.b("Integers", 3), PdfNamedAction.b("Integers", 3), PdfNamedAction.b("Integers", 3) });
        ArrayList words = new ArrayList(new string[] { PdfNamedAction.b("Integers", 3), PdfNamedAction.b("Integers", 3), PdfNamedAction.b("Integers", 3) });
        Hashtable kvCentimeters = new Hashtable();

        IEnumerator iteration = entries.gsl.GetEnumerator();
        try
        {
            while (iteration.MoveNext())
            {
                dictionaryEntry = (DictionaryEntry)iteration.Current;

                // A key found in both lists is multiplied by both width and height.
                if (types.Contains(dictionaryEntry.Key.ToString()) || words.Contains(dictionaryEntry.Key.ToString()))
                {
                    value = (float)Convert.ToDecimal(dictionaryEntry.Value.ToString(), CultureInfo.InvariantCulture);

                    if (types.Contains(dictionaryEntry.Key.ToString()))
                    {
                        // For example, a value of "0.5" with a bounds width of 200 gives 100.
                        value *= bounds.Width;
                    }

                    if (words.Contains(dictionaryEntry.Key.ToString()))
                    {
                        value *= bounds.Height;
                    }

                    // Keys come from one hashtable, so each appears only once and Add cannot hit a
                    // duplicate.
                    kvCentimeters.Add(dictionaryEntry.Key.ToString(), value);
                }
            }
        }
        finally
        {
            // The Hashtable enumerator is disposed only when it implements IDisposable, as a
            // foreach loop would do.
            IDisposable iterator = iteration as IDisposable;

            if (iterator != null)
            {
                iterator.Dispose();
            }
        }

        entries.gsl = kvCentimeters;
    }

    /// <summary>
    /// Reads a center and a radius from the entries table and passes them to ArcMath.ᜁ. Each
    /// eight-float array it returns becomes one BezierCurve2. A key that is missing leaves its
    /// value at 0.
    /// </summary>
    private PathFigure2 BuildPathGeometry(ActionDictionary entries, bool closed, SizeF pageSize)
    {
        DictionaryEntry dictionaryEntry;
        float centerX = 0f;
        float centerY = 0f;
        float radius = 0f;

        IEnumerator enumerator = entries.gsl.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                dictionaryEntry = (DictionaryEntry)enumerator.Current;
                string key = dictionaryEntry.Key.ToString();
                if (key == null)
                {
                    continue;
                }

                if (key == PdfNamedAction.b("", 18))
                {
                    centerX = this.ConvertToPoints(entries.gsl[PdfNamedAction.b("", 18)].ToString(), PdfNamedAction.b("", 18), entries);
                }
                else if (key == PdfNamedAction.b("", 18))
                {
                    // The y coordinate is not used as given: it goes through Difference together
                    // with the page height before it is used.
                    centerY = this.Difference(this.ConvertToPoints(entries.gsl[PdfNamedAction.b("", 18)].ToString(), PdfNamedAction.b("", 18), entries), pageSize.Height);
                }
                else if (key == PdfNamedAction.b("", 18))
                {
                    radius = this.ConvertToPoints(entries.gsl[PdfNamedAction.b("", 18)].ToString(), PdfNamedAction.b("", 18), entries);
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;

            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        ArrayList curves = ArcMath.ᜁ(radius, centerX, centerY);
        PathFigure2 path = new PathFigure2();
        for (int i = 0; i < curves.Count; i++)
        {
            // Each array is read as four (x, y) pairs in order. Points 0–1, 2–3, 4–5 and 6–7 go to
            // the segment's setters in the order shown.
            float[] points = (float[])curves[i];

            sprṲ bezierSegment = default(sprṲ);
            bezierSegment.ᜁ(new PointF(points[0], points[1]));
            bezierSegment.ᜃ(new PointF(points[2], points[3]));
            bezierSegment.ᜂ(new PointF(points[4], points[5]));
            bezierSegment.ᜀ(new PointF(points[6], points[7]));

            BezierCurve2 bezier = new BezierCurve2(bezierSegment);
            path.Add(bezier);
        }

        return path;
    }

    /// <summary>
    /// Works like BuildPathGeometry but with separate x and y radii. It first calls entries.ᜆ(),
    /// then turns the center and radii into a bounding rectangle for ArcMath.ᜀ.
    /// </summary>
    private PathFigure2 BuildBoundedPaths(ActionDictionary entries, SizeF pageSize)
    {
        DictionaryEntry dictionaryEntry;
        entries.ᜆ();
        float centerX = 0f;
        float centerY = 0f;
        float radiusX = 0f;
        float radiusY = 0f;

        IEnumerator enumerator = entries.gsl.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                dictionaryEntry = (DictionaryEntry)enumerator.Current;
                string key = dictionaryEntry.Key.ToString();
                if (key == null)
                {
                    continue;
                }

                if (key == PdfNamedAction.b("", 0))
                {
                    centerX = this.ConvertToPoints(entries.gsl[PdfNamedAction.b("", 0)].ToString(), PdfNamedAction.b("", 0), entries);
                }
                else if (key == PdfNamedAction.b("", 0))
                {
                    radiusX = this.ConvertToPoints(entries.gsl[PdfNamedAction.b("", 0)].ToString(), PdfNamedAction.b("", 0), entries);
                }
                else if (key == PdfNamedAction.b("", 0))
                {
                    // As in BuildPathGeometry, the y center goes through Difference with the page
                    // height.
                    centerY = this.Difference(this.ConvertToPoints(entries.gsl[PdfNamedAction.b("", 0)].ToString(), PdfNamedAction.b("", 0), entries), pageSize.Height);
                }
                else if (key == PdfNamedAction.b("", 0))
                {
                    radiusY = this.ConvertToPoints(entries.gsl[PdfNamedAction.b("", 0)].ToString(), PdfNamedAction.b("", 0), entries);
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;

            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        // The rectangle spans one radius on each side of the center. For example, centerX 100 with
        // radiusX 30 gives left 70 and width 60.
        float left = centerX - radiusX;
        float top = centerY - radiusY;
        float width = radiusX * 2f;
        float height = radiusY * 2f;
        ArrayList curves = ArcMath.ᜀ(left, top, width, height);
        PathFigure2 path = new PathFigure2();
        for (int i = 0; i < curves.Count; i++)
        {
            float[] points = (float[])curves[i];

            sprṲ bezierSegment = default(sprṲ);
            bezierSegment.ᜁ(new PointF(points[0], points[1]));
            bezierSegment.ᜃ(new PointF(points[2], points[3]));
            bezierSegment.ᜂ(new PointF(points[4], points[5]));
            bezierSegment.ᜀ(new PointF(points[6], points[7]));

            // The curves are added in the order ArcMath.ᜀ returned them.
            path.Add(new BezierCurve2(bezierSegment));
        }

        return path;
    }

    #endregion
}
