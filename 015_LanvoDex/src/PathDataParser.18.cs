internal partial class PathDataParser
{
    /// <summary>
    /// Resolves each reference listed in one of the node's attributes against clipPathTable and
    /// builds a new geometry from the matching clip node's children. Each match starts a fresh
    /// geometry, so only the last matching reference's shapes are returned. The result is null when
    /// the attribute is absent, when no reference matches, or when the built geometry has no
    /// elements.
    /// </summary>
    internal PathGeometry2 BuildStyleNode(System.Drawing.SizeF size, SvgNode node)
    {
        PathGeometry2 geometry = null;
        // Child Ids listed here are rescaled into the referencing node's bounds when the clip node
        // asks for bounds-relative scaling; children with other Ids are built unscaled.
        System.Collections.ArrayList scalableIds = new System.Collections.ArrayList(new string[] { LanvoDex.Actions.PdfNamedAction.b("\x0f\x00\t>.D\x8f3-BV", 12), LanvoDex.Actions.PdfNamedAction.b("\f", 12), LanvoDex.Actions.PdfNamedAction.b("!\r\x06'$0\x8f5\"B", 12), LanvoDex.Actions.PdfNamedAction.b("\x01\f\f#\x16,\x8b<W_", 12), LanvoDex.Actions.PdfNamedAction.b(".", 12) });
        if (node.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 12)))
        {
            // RemoveEmptyEntries drops empty pieces left by leading or repeated separators, so no
            // empty reference reaches the lookup.
            string[] references = node.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString().Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("\x06\x14", 12) }, System.StringSplitOptions.RemoveEmptyEntries);
            int index = 0;
            while (index < references.Length)
            {
                string reference = references[index];
                // Each reference passes through NormalizeDestination before the table lookup;
                // references with no entry in clipPathTable are skipped silently.
                string key = this.NormalizeDestination(reference);
                if (clipPathTable.ContainsKey((object)key))
                {
                    SvgNode clipNode = (SvgNode)clipPathTable[(object)key];
                    // Scaling stays off unless the clip node carries the attribute and its value
                    // equals the compared text exactly.
                    bool scaleToBounds = false;
                    if (clipNode.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("\x15\x1f$(", 12)))
                    {
                        if (clipNode.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 12)].ToString() == LanvoDex.Actions.PdfNamedAction.b("\x00\x1a/;", 12))
                        {
                            scaleToBounds = true;
                        }
                    }
                    // When scaling is off, bounds keeps its default value; it is only read while
                    // scaleToBounds is true.
                    System.Drawing.RectangleF bounds = default(System.Drawing.RectangleF);
                    if (scaleToBounds)
                    {
                        // The bounds are measured on the referencing node, not the clip node, so
                        // clip children are fitted to the element being clipped.
                        bounds = MeasureNode(node, size);
                    }
                    // Starting a new geometry here discards anything built for an earlier matching
                    // reference.
                    geometry = new PathGeometry2();
                    System.Collections.IDictionaryEnumerator enumerator = clipNode.Children.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)enumerator.Current;
                            SvgNode child = (SvgNode)entry.Value;
                            if (scaleToBounds && scalableIds.Contains((object)child.Id))
                            {
                                // Child is passed by reference, so ScaleStyleToRect may swap in
                                // another node; whatever it leaves in child is what gets built
                                // below.
                                this.ScaleStyleToRect(ref child, bounds);
                            }
                            // Children with a null Id, or an Id matching none of the branches,
                            // contribute nothing.
                            if (child.Id != null)
                            {
                                if (child.Id == LanvoDex.Actions.PdfNamedAction.b("\x0f", 12))
                                {
                                    // These first three kinds append one element to the current
                                    // geometry through hvi, so several such children accumulate.
                                    geometry.hvi((PathElement2)BuildBorderPath(child, size, true));
                                }
                                else if (child.Id == LanvoDex.Actions.PdfNamedAction.b("\n", 12))
                                {
                                    geometry.hvi((PathElement2)this.BuildSegmentPath(child, true, size));
                                }
                                else if (child.Id == LanvoDex.Actions.PdfNamedAction.b(":", 12))
                                {
                                    geometry.hvi((PathElement2)this.BuildRectPath(child, size));
                                }
                                else if (child.Id == LanvoDex.Actions.PdfNamedAction.b("4G+\\/$", 12))
                                {
                                    // These two kinds replace the geometry outright, dropping
                                    // elements appended by earlier children of this clip node;
                                    // later children then append to the replacement.
                                    geometry = this.BuildCoordinateBlock(child, size, true);
                                }
                                else if (child.Id == LanvoDex.Actions.PdfNamedAction.b("\v\r(7\"", 12))
                                {
                                    geometry = ParsePathData(child, size, true);
                                }
                            }
                        }
                    }
                    finally
                    {
                        System.IDisposable disposable = enumerator as System.IDisposable;
                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }
                index++;
            }
        }
        if (geometry == null)
        {
            return null;
        }
        // A geometry with a zero element count is reported as null, so callers never receive an
        // empty geometry from this method.
        if (geometry.hvh() != 0)
        {
            return geometry;
        }
        return null;
    }
    /// <summary>
    /// Runs two passes through ApplyPathStyle that share one GraphicsState2: first each name:value
    /// declaration from the node's style attribute, then every attribute of the node, so attributes
    /// are applied after the declarations. The collected state then sets the fill's opacity and
    /// builds the stroke pen. Any exception anywhere is swallowed, leaving the geometry with
    /// whatever styling was applied before it.
    /// </summary>
    internal void ApplyBorderStyle(PathGeometry2 geometry, SvgNode node, System.Drawing.SizeF size, ChartSeriesElement series)
    {
        try
        {
            GraphicsState2 state = new GraphicsState2();
            if (node.Attributes.ContainsKey((object)LanvoDex.Actions.PdfNamedAction.b("", 8)))
            {
                string style = node.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("", 8)].ToString();
                // Several separator strings are accepted, and RemoveEmptyEntries discards empty
                // declarations between them.
                string[] declarations = style.Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 8), LanvoDex.Actions.PdfNamedAction.b(",\x1e", 8), LanvoDex.Actions.PdfNamedAction.b(",", 8), LanvoDex.Actions.PdfNamedAction.b(";\x12", 8) }, System.StringSplitOptions.RemoveEmptyEntries);
                int index = 0;
                while (index < declarations.Length)
                {
                    string declaration = declarations[index];
                    // A declaration without a colon has no element at index 1, so the next line
                    // throws; the outer catch then ends all styling, including the attribute pass.
                    string name = declaration.Split(new char[] { ':' })[0].Trim();
                    // Only the text between the first and second colon becomes the value, because
                    // Split(':') breaks at every colon.
                    this.ApplyPathStyle(name, declaration.Split(new char[] { ':' })[1].Trim(), geometry, node, size, state, series);
                    index++;
                }
            }
            System.Collections.IDictionaryEnumerator enumerator = node.Attributes.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    System.Collections.DictionaryEntry entry = (System.Collections.DictionaryEntry)enumerator.Current;
                    this.ApplyPathStyle(entry.Key.ToString().Trim(), entry.Value.ToString().Trim(), geometry, node, size, state, series);
                }
            }
            finally
            {
                System.IDisposable disposable = enumerator as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            // A scale factor of exactly zero removes the fill. Otherwise a solid fill's alpha is
            // multiplied and truncated: alpha 255 with factor 0.5 gives (int)127.5 = 127. Other
            // brush types are left unchanged.
            if (state.ScaleFactor == 0f)
            {
                geometry.Style((PsBrush)null);
            }
            else
            {
                object fill = geometry.Style();
                if (fill is SolidPaintBrush)
                {
                    SolidPaintBrush solid = (SolidPaintBrush)fill;
                    solid.Pattern(new ArgbColor((int)((float)solid.Pattern().Alpha() * state.ScaleFactor), solid.Pattern().Red(), solid.Pattern().Green(), solid.Pattern().Blue()));
                }
            }
            // Without Enabled no pen is built and the geometry keeps its existing stroke.
            if (state.Enabled)
            {
                ArgbColor color = state.Mode;
                // Zero here means the stroke color keeps its alpha; any other value scales it with
                // the same truncation as the fill.
                if (state.OffsetY != 0f)
                {
                    color = new ArgbColor((int)((float)state.Mode.Alpha() * state.OffsetY), state.Mode.Red(), state.Mode.Green(), state.Mode.Blue());
                }
                // Width is OffsetX times the absolute Opacity: OffsetX 2 with Opacity -1.5 gives
                // 3.
                PenSettings pen = new PenSettings(color, state.OffsetX * System.Math.Abs(state.Opacity));
                // A dash array with a single entry is ignored, so the pen stays solid.
                if (state.Dashes.Length > 1)
                {
                    pen.DashPattern(state.Dashes);
                }
                // -1 marks an unset value for both the dash offset and the cap and join indices
                // below.
                if (state.Angle != -1f)
                {
                    pen.DashOffset(state.Angle);
                }
                if (state.StartIndex != -1)
                {
                    // 2 selects a Round dash cap, 3 Triangle, anything else Flat. The same number
                    // is cast straight to LineCap for both ends, so 1 gives Square end caps while
                    // the dash cap falls back to Flat, because DashCap has no Square member.
                    switch (state.StartIndex)
                    {
                        case 2:
                            pen.DashCapStyle(System.Drawing.Drawing2D.DashCap.Round);
                            break;
                        case 3:
                            pen.DashCapStyle(System.Drawing.Drawing2D.DashCap.Triangle);
                            break;
                        default:
                            pen.DashCapStyle(System.Drawing.Drawing2D.DashCap.Flat);
                            break;
                    }
                    pen.StartCap((System.Drawing.Drawing2D.LineCap)state.StartIndex);
                    pen.EndCap((System.Drawing.Drawing2D.LineCap)state.StartIndex);
                }
                if (state.EndIndex != -1)
                {
                    // Only 0, 1 and 2 set a join (Miter, Round, Bevel); any other value leaves the
                    // pen's default join.
                    switch (state.EndIndex)
                    {
                        case 0:
                            pen.LineJoin(System.Drawing.Drawing2D.LineJoin.Miter);
                            break;
                        case 1:
                            pen.LineJoin(System.Drawing.Drawing2D.LineJoin.Round);
                            break;
                        case 2:
                            pen.LineJoin(System.Drawing.Drawing2D.LineJoin.Bevel);
                            break;
                    }
                }
                // The finished pen is handed to the geometry only after every optional setting
                // above has been applied.
                geometry.Matrix(pen);
            }
        }
        catch (System.Exception)
        {
        }
    }
    /// <summary>
    /// Splits the text on two separators and converts each piece with ParseLength. A single piece
    /// equal to the compared text yields an empty array. Pieces are parsed with an empty property
    /// name and no node, so no percentage list matches them and node-relative units use a scale of
    /// 1.
    /// </summary>
    internal float[] ParseLengthList(string text, PathGeometry2 geometry, System.Drawing.SizeF size)
    {
        string[] parts = text.Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 14), LanvoDex.Actions.PdfNamedAction.b("", 14) }, System.StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 1 && parts[0] == LanvoDex.Actions.PdfNamedAction.b("", 14))
        {
            return new float[0];
        }
        float[] values = new float[parts.Length];
        int index = 0;
        while (index < parts.Length)
        {
            values[index] = (float)System.Convert.ToDecimal(this.ParseLength(parts[index], "", (SvgNode)null));
            index++;
        }
        return values;
    }
    /// <summary>
    /// Passing SizeF.Empty makes ResolveLength fall back to defaultWidth and defaultHeight for any
    /// percentage scaling.
    /// </summary>
    internal float ParseLength(string value, string propertyName, SvgNode node)
    {
        return this.ResolveLength(value, propertyName, node, System.Drawing.SizeF.Empty);
    }
    /// <summary>
    /// Converts a length string to a float. It first checks idTable, keyed by the raw text alone.
    /// Otherwise it splits off a unit suffix, converts the number and applies the unit's factor,
    /// then scales by a reference size when the value carries the checked suffix. Any failure
    /// returns 0.
    /// </summary>
    internal float ResolveLength(string value, string propertyName, SvgNode node, System.Drawing.SizeF viewport)
    {
        float length = 0f;
        // A fixed culture, not the thread's, governs every decimal conversion below.
        System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(LanvoDex.Actions.PdfNamedAction.b("\x00\x15\x0f\x16 6", 17));
        try
        {
            if (idTable.ContainsKey((object)value))
            {
                return (float)idTable[(object)value];
            }
            string unit = "";
            string number = value;
            // The last two characters count as a unit only when, with dots trimmed, they fail to
            // parse as a number. "12ab" gives unit "ab" and number "12". "1.25" keeps no unit
            // because "25" parses, and "10." keeps none because "0." trims to "0".
            if (value.Length >= 3)
            {
                string suffix = value.Substring(value.Length - 2, 2);
                float parsed;
                if (!float.TryParse(suffix.Trim(new char[] { '.' }), out parsed))
                {
                    unit = value.Substring(value.Length - 2, 2);
                    number = value.Substring(0, value.Length - 2);
                }
            }
            // When the value ends with this two-character text, only its final character becomes
            // the unit, replacing any two-character split made above.
            if (value.EndsWith(LanvoDex.Actions.PdfNamedAction.b("\t\x1a", 17)))
            {
                unit = value.Substring(value.Length - 1, 1);
                number = value.Substring(0, value.Length - 1);
            }
            // The unit table is built on the first call and kept in the static SymbolTables.aprf,
            // shared by every instance afterwards.
            if (SymbolTables.aprf == null)
            {
                System.Collections.Generic.Dictionary<string, int> units = new System.Collections.Generic.Dictionary<string, int>(10);
                units.Add("", 0);
                units.Add(LanvoDex.Actions.PdfNamedAction.b("\x02", 17), 1);
                units.Add(LanvoDex.Actions.PdfNamedAction.b("\x15", 17), 2);
                units.Add(LanvoDex.Actions.PdfNamedAction.b("\x17", 17), 3);
                units.Add(LanvoDex.Actions.PdfNamedAction.b("\n", 17), 4);
                units.Add(LanvoDex.Actions.PdfNamedAction.b("\x1f\x19", 17), 5);
                units.Add(LanvoDex.Actions.PdfNamedAction.b("\x02\x04", 17), 6);
                units.Add(LanvoDex.Actions.PdfNamedAction.b("\x07", 17), 7);
                units.Add(LanvoDex.Actions.PdfNamedAction.b("\x12", 17), 8);
                units.Add(LanvoDex.Actions.PdfNamedAction.b("\x10", 17), 9);
                SymbolTables.aprf = units;
            }
            int unitIndex;
            // An unlisted unit maps to -1, which reaches the default branch.
            if (!SymbolTables.aprf.TryGetValue(unit, out unitIndex))
            {
                unitIndex = -1;
            }
            switch (unitIndex)
            {
                // A value with no unit suffix is multiplied by 0.75, so "12" becomes 9.
                case 0:
                    length = (float)System.Convert.ToDecimal(number, (System.IFormatProvider)culture) * 0.75f;
                    idTable.Add((object)value, (object)length);
                    break;
                case 1:
                    length = (float)System.Convert.ToDecimal(number, (System.IFormatProvider)culture);
                    idTable.Add((object)value, (object)length);
                    break;
                case 2:
                    {
                        float scale = 1f;
                        // The scale comes from the node's attribute, resolved recursively under
                        // that attribute's own property name; the name check stops that inner call
                        // from recursing again. If the attribute resolves to 16, a number of 2
                        // gives 32.
                        if (propertyName != LanvoDex.Actions.PdfNamedAction.b("\n", 17) && node != null && node.Attributes.Contains((object)LanvoDex.Actions.PdfNamedAction.b("\n", 17)))
                        {
                            scale = this.ParseLength(node.Attributes[(object)LanvoDex.Actions.PdfNamedAction.b("\n", 17)].ToString(), LanvoDex.Actions.PdfNamedAction.b("\n", 17), node);
                        }
                        length = (float)System.Convert.ToDecimal(number, (System.IFormatProvider)culture) * scale;
                        idTable.Add((object)value, (object)length);
                    }
                    break;
                case 3:
                    // Division, not multiplication: 43.0554 becomes 10.
                    length = (float)System.Convert.ToDecimal(number, (System.IFormatProvider)culture) / 4.30554f;
                    idTable.Add((object)value, (object)length);
                    break;
                case 4:
                    length = (float)System.Convert.ToDecimal(number, (System.IFormatProvider)culture);
                    break;
                case 5:
                    length = (float)System.Convert.ToDecimal(number, (System.IFormatProvider)culture) * 0.75f;
                    idTable.Add((object)value, (object)length);
                    break;
                case 6:
                    // 2 becomes 144.
                    length = (float)System.Convert.ToDecimal(number, (System.IFormatProvider)culture) * 72f;
                    idTable.Add((object)value, (object)length);
                    break;
                case 7:
                    // 1 becomes 28.346.
                    length = (float)System.Convert.ToDecimal(number, (System.IFormatProvider)culture) * 28.346f;
                    idTable.Add((object)value, (object)length);
                    break;
                case 8:
                    // 10 becomes 28.346.
                    length = (float)System.Convert.ToDecimal(number, (System.IFormatProvider)culture) * 2.8346f;
                    idTable.Add((object)value, (object)length);
                    break;
                case 9:
                    // 3 becomes 36.
                    length = (float)System.Convert.ToDecimal(number, (System.IFormatProvider)culture) * 12f;
                    idTable.Add((object)value, (object)length);
                    break;
                default:
                    // The whole value, suffix included, is converted here, so text with an
                    // unrecognized suffix throws and the method returns 0.
                    length = (float)System.Convert.ToDecimal(value, (System.IFormatProvider)culture);
                    idTable.Add((object)value, (object)length);
                    break;
            }
            // Percentages resolve against the given viewport, or against the default size when the
            // viewport is empty.
            System.Drawing.SizeF reference = viewport.IsEmpty ? new System.Drawing.SizeF(defaultWidth, defaultHeight) : viewport;
            // For values with this suffix, a property in the width list is multiplied by
            // Width/100, one in the height list by Height/100, and one in the diagonal list by the
            // diagonal divided by √2, then by 1/100. With a 200×100 reference, 50 becomes 100 in
            // the width list, or about 79.06 in the diagonal list. A property found in several
            // lists is multiplied once for each list.
            if (value.EndsWith(LanvoDex.Actions.PdfNamedAction.b("\x13\x01", 17)))
            {
                if (clipList.Contains((object)propertyName))
                {
                    length *= reference.Width / 100f;
                }
                if (heightPercentProperties.Contains((object)propertyName))
                {
                    length *= reference.Height / 100f;
                }
                if (diagonalPercentProperties.Contains((object)propertyName))
                {
                    length *= (float)(System.Math.Sqrt((double)(reference.Width * reference.Width + reference.Height * reference.Height)) / System.Math.Sqrt(2.0)) / 100f;
                }
            }
            return length;
        }
        catch (System.Exception)
        {
            // A failed conversion throws before idTable.Add runs, so nothing is cached for that
            // text and the next call tries it again.
            return 0f;
        }
    }
}
