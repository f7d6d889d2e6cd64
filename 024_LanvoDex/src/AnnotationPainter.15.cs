/*
 * Turns annotation style data into drawable paths and pens, and converts length strings into point
 * values. ParseStyle looks up named glyph definitions in glyphTable and builds a PdfPath2 from
 * their child entries. ApplyStyle then sends each style entry and attribute of a node through
 * ParseStyleEntry into a GraphicsState3, and applies the gathered fill and stroke settings to the
 * path. ParseFloatList and ConvertToPoints turn text lengths into numbers, and ConvertToPoints
 * caches its results in aliasMap.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

internal partial class AnnotationPainter
{
    internal PdfPath2 ParseStyle(SizeF size, ActionDictionary node)
    {
        PdfPath2 path = null;
        // Child types listed here are rescaled to the node's bounds before they are built, but
        // only when the glyph asks for bounds-relative geometry.
        ArrayList scaledTypes = new ArrayList(new string[5]
        {
            "" + null,
            "" + null,
            "" + null,
            "" + null,
            "" + null
        });
        if (node.gsl.ContainsKey("" + null))
        {
            string[] names = node.gsl["" + null].ToString().Split(new string[1] { "" + null }, StringSplitOptions.RemoveEmptyEntries);
            // A new path is made for each name that matches, so when several names resolve, the
            // path from the last matching glyph is the one returned.
            foreach (string name in names)
            {
                // Names are normalized before lookup; names with no entry in glyphTable are
                // skipped.
                string key = NormalizeName(name);
                if (!glyphTable.ContainsKey(key))
                    continue;
                ActionDictionary glyph = (ActionDictionary)glyphTable[key];
                bool useBounds = false;
                if (glyph.gsl.ContainsKey("" + null) && glyph.gsl["" + null].ToString() == "" + null)
                    useBounds = true;
                // Bounds are computed at most once per glyph, and only when some child may need
                // scaling.
                RectangleF bounds = default(RectangleF);
                if (useBounds)
                    bounds = ComputeNodeBounds(node, size);
                path = new PdfPath2();
                IDictionaryEnumerator enumerator = glyph.gsp.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
                        ActionDictionary child = (ActionDictionary)entry.Value;
                        // ScaleEntryValues takes child by ref, so the type read on the next line
                        // comes from the possibly replaced entry.
                        if (useBounds && scaledTypes.Contains(child.ᜇ))
                            ScaleEntryValues(ref child, bounds);
                        string type = child.ᜇ;
                        if (type == null)
                            continue;
                        if (type == "" + null)
                        {
                            path.ᜁ((ContentElement)BuildPathGeometry(child, true, size));
                        }
                        else if (type == "" + null)
                        {
                            path.ᜁ((ContentElement)BuildBoundedPaths(child, size));
                        }
                        else if (type == "" + null)
                        {
                            // These two branches replace the whole path instead of appending to
                            // it, which drops any elements added earlier for this glyph.
                            path = BuildPath(child, size, true);
                        }
                        else if (type == "" + null)
                        {
                            path = BuildAppearance(child, size, true);
                        }
                        else if (type == "" + null)
                        {
                            path.ᜁ((ContentElement)BuildBorderPath(child, size, true));
                        }
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
            }
        }
        // Returns null when no name matched or when ᜋ() on the built path returns 0, so callers do
        // not receive an empty path.
        if (path == null)
            return null;
        if (path.ᜋ() == 0)
            return null;
        return path;
    }

    internal void ApplyStyle(PdfPath2 path, ActionDictionary node, SizeF size, ShapeGroup2 group)
    {
        try
        {
            GraphicsState3 state = new GraphicsState3();
            if (node.gsl.ContainsKey("" + null))
            {
                string style = node.gsl["" + null].ToString();
                // The combined style string is split into entries, and each entry is read as a
                // name and a value around ':'. Any exception here or later ends styling silently,
                // keeping whatever was already applied.
                string[] entries = style.Split(new string[4]
                {
                    "" + null,
                    "" + null,
                    "" + null,
                    "" + null
                }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string entry in entries)
                {
                    string name = entry.Split(':')[0].Trim();
                    ParseStyleEntry(name, entry.Split(':')[1].Trim(), path, node, size, state, group);
                }
            }
            // Individual attributes go through the same ParseStyleEntry after the style string
            // entries, so they are handled in the later pass.
            IDictionaryEnumerator enumerator = node.gsl.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    DictionaryEntry entry = (DictionaryEntry)enumerator.Current;
                    ParseStyleEntry(entry.Key.ToString().Trim(), entry.Value.ToString().Trim(), path, node, size, state, group);
                }
            }
            finally
            {
                IDisposable disposable = enumerator as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
            }
            // When state.ᜈ is zero the brush is cleared. Otherwise the first component of a solid
            // fill's color is multiplied by it and truncated, for example 255 * 0.5 gives 127.
            if (state.ᜈ == 0f)
            {
                path.ᜀ((BrushBase)null);
            }
            else
            {
                ColorFill fill = path.ᜈ() as ColorFill;
                if (fill != null)
                    fill.ᜀ(new ColorValue2((int)(fill.ᜀ().ᜁ() * state.ᜈ), fill.ᜀ().ᜃ(), fill.ᜀ().ᜇ(), fill.ᜀ().ᜄ()));
            }
            if (state.ᜁ)
            {
                ColorValue2 color = state.ᜀ;
                // A zero ᜇ leaves the stroke color as it is, instead of scaling it to nothing.
                if (state.ᜇ != 0f)
                    color = new ColorValue2((int)(state.ᜀ.ᜁ() * state.ᜇ), state.ᜀ.ᜃ(), state.ᜀ.ᜇ(), state.ᜀ.ᜄ());
                // The stroke width is ᜆ times the absolute value of ᜉ, so a negative factor still
                // gives a positive width, for example 2 * |-1.5| = 3.
                PenDefinition pen = new PenDefinition(color, state.ᜆ * Math.Abs(state.ᜉ));
                // A dash array is applied only when it has more than one value.
                if (state.ᜄ.Length > 1)
                    pen.ᜁ(state.ᜄ);
                // A value of -1 in ᜅ, ᜂ or ᜃ means the setting was never given, and the pen keeps
                // its default.
                if (state.ᜅ != -1f)
                    pen.ᜁ(state.ᜅ);
                if (state.ᜂ != -1)
                {
                    switch (state.ᜂ)
                    {
                        // The dash cap follows the line cap code, with 2 giving Round, 3 giving
                        // Triangle and anything else Flat. The same code is then cast straight to
                        // LineCap for both ends, where 2 and 3 are Round and Triangle.
                        case 2:
                            pen.ᜀ(DashCap.Round);
                            break;
                        case 3:
                            pen.ᜀ(DashCap.Triangle);
                            break;
                        default:
                            pen.ᜀ(DashCap.Flat);
                            break;
                    }
                    pen.ᜀ((LineCap)state.ᜂ);
                    pen.ᜁ((LineCap)state.ᜂ);
                }
                if (state.ᜃ != -1)
                {
                    // Join codes 0, 1 and 2 map to Miter, Round and Bevel. Any other code leaves
                    // the join unchanged.
                    switch (state.ᜃ)
                    {
                        case 0:
                            pen.ᜀ(LineJoin.Miter);
                            break;
                        case 1:
                            pen.ᜀ(LineJoin.Round);
                            break;
                        case 2:
                            pen.ᜀ(LineJoin.Bevel);
                            break;
                    }
                }
                path.ᜀ(pen);
            }
        }
        catch (Exception)
        {
        }
    }

    internal float[] ParseFloatList(string text, PdfPath2 path, SizeF size)
    {
        string[] parts = text.Split(new string[2] { "" + null, "" + null }, StringSplitOptions.RemoveEmptyEntries);
        // A single part equal to the marker value yields an empty array instead of a conversion.
        if (parts.Length == 1 && parts[0] == "" + null)
            return new float[0];
        float[] values = new float[parts.Length];
        for (int i = 0; i < parts.Length; i++)
            values[i] = (float)Convert.ToDecimal(ConvertToPoints(parts[i], "", null));
        return values;
    }

    internal float ConvertToPoints(string value, string attribute, ActionDictionary node)
    {
        // SizeF.Empty makes the main overload fall back to defaultWidth and defaultHeight for
        // relative values.
        return ConvertToPoints(value, attribute, node, SizeF.Empty);
    }

    internal float ConvertToPoints(string value, string attribute, ActionDictionary node, SizeF viewport)
    {
        CultureInfo culture = new CultureInfo("" + null);
        float result;
        try
        {
            // Cached conversions return at once, before any unit handling or reference-size
            // scaling.
            if (aliasMap.ContainsKey(value))
                return (float)aliasMap[value];
            string unit = "";
            string number = value;
            // A two-character unit is taken only when the last two characters, with dots trimmed,
            // fail to parse as a number. For "12.5" the tail ".5" trims to "5" and parses, so
            // there is no unit.
            if (value.Length >= 3)
            {
                float parsed;
                if (!float.TryParse(value.Substring(value.Length - 2, 2).Trim('.'), out parsed))
                {
                    unit = value.Substring(value.Length - 2, 2);
                    number = value.Substring(0, value.Length - 2);
                }
            }
            // This one-character suffix check runs afterwards and overrides any two-character unit
            // found above.
            if (value.EndsWith("" + null))
            {
                unit = value.Substring(value.Length - 1, 1);
                number = value.Substring(0, value.Length - 1);
            }
            float points = 0f;
            if (unit == "")
            {
                // A bare number is scaled by 0.75, so "16" becomes 12.
                points = (float)Convert.ToDecimal(number, culture) * 0.75f;
                aliasMap.Add(value, points);
            }
            else if (unit == "" + null)
            {
                points = (float)Convert.ToDecimal(number, culture);
                aliasMap.Add(value, points);
            }
            else if (unit == "" + null)
            {
                float fontSize = 1f;
                // The font-relative unit multiplies by the node's own size entry, converted
                // recursively, or by 1 when that entry is missing. For example "2" with a size of
                // 12 gives 24.
                if (attribute != "" + null && node != null && node.gsl.Contains("" + null))
                    fontSize = ConvertToPoints(node.gsl["" + null].ToString(), "" + null, node);
                points = (float)Convert.ToDecimal(number, culture) * fontSize;
                aliasMap.Add(value, points);
            }
            else if (unit == "" + null)
            {
                points = (float)Convert.ToDecimal(number, culture) / 4.30554f;
                aliasMap.Add(value, points);
            }
            else if (unit == "" + null)
            {
                // Unlike the other branches, this result is not added to aliasMap.
                points = (float)Convert.ToDecimal(number, culture);
            }
            else if (unit == "" + null)
            {
                points = (float)Convert.ToDecimal(number, culture) * 0.75f;
                aliasMap.Add(value, points);
            }
            else if (unit == "" + null)
            {
                points = (float)Convert.ToDecimal(number, culture) * 72f;
                aliasMap.Add(value, points);
            }
            else if (unit == "" + null)
            {
                points = (float)Convert.ToDecimal(number, culture) * 28.346f;
                aliasMap.Add(value, points);
            }
            else if (unit == "" + null)
            {
                points = (float)Convert.ToDecimal(number, culture) * 2.8346f;
                aliasMap.Add(value, points);
            }
            else if (unit == "" + null)
            {
                points = (float)Convert.ToDecimal(number, culture) * 12f;
                aliasMap.Add(value, points);
            }
            else
            {
                // An unrecognized suffix makes the whole string fail conversion, and the catch
                // then returns 0.
                points = (float)Convert.ToDecimal(value, culture);
                aliasMap.Add(value, points);
            }
            SizeF reference = viewport.IsEmpty ? new SizeF(defaultWidth, defaultHeight) : viewport;
            // Values with this suffix are scaled by a reference size picked by the attribute:
            // width/100, height/100, or the diagonal divided by √2 and then by 100. A 200×100
            // reference gives a diagonal factor of about 158.1/100. An attribute found in several
            // sets is scaled once for each set.
            if (value.EndsWith("" + null))
            {
                if (clipPaths.Contains(attribute))
                    points *= reference.Width / 100f;
                if (gradientList.Contains(attribute))
                    points *= reference.Height / 100f;
                if (colorKeys.Contains(attribute))
                    points *= (float)(Math.Sqrt(reference.Width * reference.Width + reference.Height * reference.Height) / Math.Sqrt(2d)) / 100f;
            }
            result = points;
        }
        catch (Exception)
        {
            // Parse failures of any kind produce 0 instead of an exception.
            result = 0f;
        }
        return result;
    }
}
