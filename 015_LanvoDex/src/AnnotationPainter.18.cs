/*
 * Resolves annotation drawing paths and pen and brush styling from parsed element nodes, and
 * converts length strings with unit suffixes into float values. CreateContent looks up the names
 * listed in a node's "S" style in ImageTable and builds one path from the children of each match.
 * ApplyStyles routes the "DA" pairs and then every style entry through ParseElement, which fills a
 * shared ShapeStyle, and turns that into a brush alpha and a pen. ResolveLength caches results in
 * aliasTable and scales percentages against the page size or the default size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

internal partial class AnnotationPainter
{
    /// <summary>
    /// Returns null when the "S" style is missing, no listed name is in ImageTable, or the
    /// resulting path is empty.
    /// </summary>
    internal GraphicsPath2 CreateContent(SizeF canvasSize, SvgElementNode actions)
    {
        GraphicsPath2 relatedActions = null;
        // These child names are passed through FilterAttributes for field nodes before they are
        // converted.
        ArrayList needSubActions = new ArrayList(new string[] { "Next", "AP_N", "AP_R", "AP_D", "IRT" });

        if (actions.Styles.ContainsKey("S"))
        {
            // "S" holds "###"-separated names, and empty segments are dropped.
            string[] subActionNames = actions.Styles["S"].ToString().Split(new string[] { "###" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < subActionNames.Length; i++)
            {
                string name = subActionNames[i];
                string keyName = this.NormalizeId(name);
                if (!ImageTable.ContainsKey(keyName))
                    continue;
                SvgElementNode commonActions = (SvgElementNode)ImageTable[keyName];
                bool isField = false;
                if (commonActions.Styles.ContainsKey("Type")
                    && commonActions.Styles["Type"].ToString() == "Field")
                {
                    isField = true;
                }
                RectangleF bBox = RectangleF.Empty;
                // Bounds are computed only for "Field" nodes, because only those children are
                // filtered against them.
                if (isField)
                    bBox = ComputeFieldBounds(actions, canvasSize);
                // Each matched name starts a new path, so the returned path is built from the last
                // name found in ImageTable.
                relatedActions = new GraphicsPath2();
                IDictionaryEnumerator ie = commonActions.ChildNodes.GetEnumerator();
                try
                {
                    while (ie.MoveNext())
                    {
                        DictionaryEntry dictionaryEntry = (DictionaryEntry)ie.Current;
                        SvgElementNode childAction = (SvgElementNode)dictionaryEntry.Value;
                        if (isField && needSubActions.Contains(childAction.Name))
                            FilterAttributes(ref childAction, bBox);
                        switch (childAction.Name)
                        {
                            case "Next":
                                relatedActions.Add(ConvertPathData(childAction, true, canvasSize));
                                break;
                            case "AP_D":
                                relatedActions.Add(BuildRectanglePath(childAction, canvasSize));
                                break;
                            case "AP_R":
                                // AP_R and AP_N replace the path built so far with the one they
                                // return, while Next, AP_D and IRT append to it.
                                relatedActions = ParsePath(childAction, canvasSize, true);
                                break;
                            case "AP_N":
                                relatedActions = BuildGroupPath(childAction, canvasSize, true);
                                break;
                            case "IRT":
                                relatedActions.Add(BuildPath(childAction, canvasSize, true));
                                break;
                        }//switch
                    }//while
                }
                finally
                {
                    // Disposes the enumerator only if it implements IDisposable, whether or not
                    // the loop threw.
                    var disposable = ie as IDisposable;
                    if (disposable != null) disposable.Dispose();
                }
            }// for
        }// if
        if (relatedActions == null || relatedActions.GetItemCount() == 0)
            return null;
        return relatedActions;
    }

    /// <summary>
    /// Any exception ends styling silently, so settings applied before the failure stay on the
    /// path. For example, a "DA" entry without ':' fails on the [1] index.
    /// </summary>
    internal void ApplyStyles(GraphicsPath2 action, SvgElementNode commonActions, SizeF canvasSize, DrawingElement args)
    {
        try
        {
            ColorValue actionsOpacity;
            Pen2 setGraphics;
            ShapeStyle style = new ShapeStyle();

            if (commonActions.Styles.ContainsKey("DA"))
            {
                string[] actions;
                // "DA" is split on "###", commas, spaces and semicolons into "key:value" tokens,
                // each parsed before the ordinary style entries.
                actions = commonActions.Styles["DA"].ToString().Split(new string[] { "###", ",", " ", ";" }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < actions.Length; i++)
                {
                    string action_name = actions[i].Split(new char[] { ':' })[0].Trim();
                    this.ParseElement(action_name, actions[i].Split(new char[] { ':' })[1].Trim(), action, commonActions, canvasSize
                             , style
                             , args);
                }
            }

            // Every style entry, including "DA" itself, is then passed to ParseElement, so a key
            // set in both places ends with its plain style value.
            IDictionaryEnumerator ie = commonActions.Styles.GetEnumerator();
            try
            {
                while (ie.MoveNext())
                {
                    DictionaryEntry entry = (DictionaryEntry)ie.Current;
                    this.ParseElement(entry.Key.ToString().Trim(), entry.Value.ToString().Trim(), action, commonActions, canvasSize
                             , style
                             , args);
                }
            }
            finally
            {
                var disposable = ie as IDisposable;
                if (disposable != null) disposable.Dispose();
            }

            // A fill opacity of exactly 0 removes the brush. Otherwise a solid brush has its alpha
            // scaled, e.g. alpha 255 with opacity 0.5 becomes (int)127.5 = 127.
            if (style.FillOpacity == 0f)
            {
                action.SetPaint((Brush2)null);
            }
            else if (action.GetBrush() is ColorBrush)
            {
                ColorBrush ap_n = (ColorBrush)action.GetBrush();

                actionsOpacity = new ColorValue(
                    (int)(ap_n.GetColor().GetA() * style.FillOpacity),
                    ap_n.GetColor().GetR(),
                    ap_n.GetColor().GetG(),
                    ap_n.GetColor().GetB());
                ap_n.SetColor(actionsOpacity);
            }

            // A pen is built only when the style records a stroke.
            if (style.HasStroke)
            {
                actionsOpacity = style.StrokeColor;
                // A stroke opacity of 0 leaves the stroke color's alpha unchanged instead of
                // making it transparent.
                if (style.StrokeOpacity != 0f)
                {
                    actionsOpacity = new ColorValue(
                        (int)(style.StrokeColor.GetA() * style.StrokeOpacity),
                        style.StrokeColor.GetR(),
                        style.StrokeColor.GetG(),
                        style.StrokeColor.GetB());
                }
                // The base width is StrokeWidth times the absolute scale, e.g. 2 × |-1.5| = 3. A
                // LineWidth other than -1 then overrides it.
                setGraphics = new Pen2(actionsOpacity, style.StrokeWidth * Math.Abs(style.Scale));
                // A dash pattern needs at least two entries to be applied.
                if (style.DashPattern.Length > 1)
                {
                    setGraphics.SetDashPattern(style.DashPattern);
                }
                if (style.LineWidth != -1f)
                {
                    setGraphics.SetWidth(style.LineWidth);
                }
                // -1 means no cap was set. The value is cast straight to LineCap for the start and
                // end caps, while the dash cap maps 2 to Round, 3 to Triangle and every other
                // value to Flat.
                if (style.LineCap != -1)
                {
                    switch (style.LineCap)
                    {
                        case 2:
                            setGraphics.SetDashCap(DashCap.Round);
                            break;
                        case 3:
                            setGraphics.SetDashCap(DashCap.Triangle);
                            break;
                        default:
                            setGraphics.SetDashCap(DashCap.Flat);
                            break;
                    }
                    setGraphics.SetStartCap((LineCap)style.LineCap);
                    setGraphics.SetEndCap((LineCap)style.LineCap);
                }
                // Only 0, 1 and 2 change the join, and any other value keeps the pen's default.
                switch (style.LineJoin)
                {
                    case 0:
                        setGraphics.SetLineJoin(LineJoin.Miter);
                        break;
                    case 1:
                        setGraphics.SetLineJoin(LineJoin.Round);
                        break;
                    case 2:
                        setGraphics.SetLineJoin(LineJoin.Bevel);
                        break;
                    default:
                        break;
                }
                action.SetPaint(setGraphics);
            }
        }
        catch (Exception)
        {
        }//try
    }

    /// <summary>
    /// Splits on commas and spaces, so "3, 2" and "3 2" both give two values. A lone "None" gives
    /// an empty array.
    /// </summary>
    internal float[] ParseFloatList(string key, GraphicsPath2 action, SizeF canvasSize)
    {
        float[] values;

        string[] values_String = key.Split(new string[] { ",", " " }, StringSplitOptions.RemoveEmptyEntries);
        if (values_String.Length == 1 && values_String[0] == "None")
        {
            return new float[0];
        }

        values = new float[values_String.Length];
        for (int j = 0; j < values_String.Length; j++)
        {
            // Passing an empty attribute name means no font-size ratio and no percentage axis
            // scaling apply.
            values[j] = (float)Convert.ToDecimal(this.ConvertToPoints(values_String[j], "", null));
        }
        return values;
    }

    /// <summary>
    /// Uses an empty page size, so percentages resolve against defaultWidth and defaultHeight.
    /// </summary>
    internal float ConvertToPoints(string str, string attributeName, SvgElementNode node)
    {
        return this.ResolveLength(str, attributeName, node, SizeF.Empty);
    }

    /// <summary>
    /// Returns 0 on any parse failure. For example, "12px" takes unit "px", which is not in the
    /// unit table, so the whole string is converted and fails.
    /// </summary>
    internal float ResolveLength(string str, string attributeName, SvgElementNode node, SizeF pageSize)
    {
        string tmpString, unitString;
        float returnValue, ratio;
        CultureInfo ci = new CultureInfo("en-US");
        try
        {
            SizeF size;

            // Returns a value cached by an earlier call for the same string.
            if (aliasTable.ContainsKey(str))
            {
                return (float)aliasTable[str];
            }

            unitString = "";
            tmpString = str;
            // If the last two characters, with dots trimmed, do not parse as a number, they are
            // taken as the unit. "12pt" gives "12" and "pt", while "12.5" has no unit because ".5"
            // parses. Strings shorter than three characters keep no unit.
            if (str.Length >= 3)
            {
                float number;
                if (!float.TryParse(str.Substring(str.Length - 2, 2).Trim(new char[] { '.' }), out number))
                {
                    unitString = str.Substring(str.Length - 2, 2);
                    tmpString = str.Substring(0, str.Length - 2);
                }
            }
            // A trailing '%' overrides the two-character split, e.g. "50%" first gives "0%" and
            // then becomes "50" with unit "%".
            if (str.EndsWith("%"))
            {
                unitString = str.Substring(str.Length - 1, 1);
                tmpString = str.Substring(0, str.Length - 1);
            }
            returnValue = 0f;

            // The unit table is shared through ActionCodeTable and is built on first use.
            if (ActionCodeTable.UnitTable == null)
            {
                Dictionary<string, int> dicUnitType = new Dictionary<string, int>(10);
                dicUnitType.Add("", 0);
                dicUnitType.Add("pt", 1);
                dicUnitType.Add("in", 2);
                dicUnitType.Add("mm", 3);
                dicUnitType.Add("cm", 4);
                dicUnitType.Add("%", 5);
                dicUnitType.Add("cl", 6);
                dicUnitType.Add("em", 7);
                dicUnitType.Add("li", 8);
                dicUnitType.Add("pc", 9);
                ActionCodeTable.UnitTable = dicUnitType;
            }
            int unitType;
            if (ActionCodeTable.UnitTable.TryGetValue(unitString, out unitType))
            {
                switch (unitType)
                {
                    // A bare number is multiplied by 0.75, e.g. "16" gives 12. A "pt" value is
                    // kept as is.
                    case 0:
                        returnValue = (float)Convert.ToDecimal(tmpString, ci) * 0.75f;
                        aliasTable.Add(str, returnValue);
                        break;
                    case 1:
                        returnValue = (float)Convert.ToDecimal(tmpString, ci);
                        aliasTable.Add(str, returnValue);
                        break;
                    case 2:
                        ratio = 1f;
                        // With an attribute name and a node that has "font-size", the number is
                        // multiplied by that font size resolved recursively, e.g. "2in" with a
                        // 10pt font gives 20.
                        if (attributeName != "" && node != null && node.Styles.Contains("font-size"))
                        {
                            ratio = this.ConvertToPoints(node.Styles["font-size"].ToString(), "font-size", node);
                        }
                        returnValue = (float)Convert.ToDecimal(tmpString, ci) * ratio;
                        aliasTable.Add(str, returnValue);
                        break;
                    case 3:
                        // "10mm" gives 10 / 4.30554 ≈ 2.3226.
                        returnValue = (float)Convert.ToDecimal(tmpString, ci) / 4.30554f;
                        aliasTable.Add(str, returnValue);
                        break;
                    case 4:
                        // This case returns the bare number without adding it to aliasTable.
                        returnValue = (float)Convert.ToDecimal(tmpString, ci);
                        break;
                    case 5:
                        // Percentages are first multiplied by 0.75 and are scaled by the page size
                        // further down.
                        returnValue = (float)Convert.ToDecimal(tmpString, ci) * 0.75f;
                        aliasTable.Add(str, returnValue);
                        break;
                    case 6:
                        // The remaining units multiply by fixed factors: "cl" by 72, "em" by
                        // 28.346, "li" by 2.8346 and "pc" by 12.
                        returnValue = (float)Convert.ToDecimal(tmpString, ci) * 72f;
                        aliasTable.Add(str, returnValue);
                        break;
                    case 7:
                        returnValue = (float)Convert.ToDecimal(tmpString, ci) * 28.346f;
                        aliasTable.Add(str, returnValue);
                        break;
                    case 8:
                        returnValue = (float)Convert.ToDecimal(tmpString, ci) * 2.8346f;
                        aliasTable.Add(str, returnValue);
                        break;
                    case 9:
                        returnValue = (float)Convert.ToDecimal(tmpString, ci) * 12f;
                        aliasTable.Add(str, returnValue);
                        break;
                    default:
                        returnValue = (float)Convert.ToDecimal(str, ci);
                        aliasTable.Add(str, returnValue);
                        break;
                }
            }
            else
            {
                returnValue = (float)Convert.ToDecimal(str, ci);
                aliasTable.Add(str, returnValue);
            }

            // An empty page size falls back to defaultWidth and defaultHeight.
            if (!pageSize.IsEmpty)
                size = pageSize;
            else
                size = new SizeF(defaultWidth, defaultHeight);

            // The attribute name picks the axis: width keys scale by width/100, height keys by
            // height/100, and the keys in actionCollection by the diagonal over √2/100. For
            // example, "50%" on a width key with an 800-wide page gives 37.5 × 8 = 300.
            if (str.EndsWith("%"))
            {
                if (argumentList.Contains(attributeName))
                {
                    returnValue *= size.Width / 100f;
                }
                if (heightPercentKeys.Contains(attributeName))
                {
                    returnValue *= size.Height / 100f;
                }
                if (actionCollection.Contains(attributeName))
                {
                    returnValue *= (float)(Math.Sqrt((size.Width * size.Width + size.Height * size.Height)) / Math.Sqrt(2)) / 100f;
                }
            }
            return returnValue;
        }
        catch (Exception)
        {
            returnValue = 0f;
        }//try
        return returnValue;
    }
}
