/*
 * Renders text runs from glyph outline tables by turning each character into a transformed group
 * node that is passed on for resolving. WriteSegmentEntry walks a label one character at a time,
 * and LayoutLine draws a single looked-up glyph; both hand off to WriteStyledText, which assembles
 * the transform string and copies the node's other properties. ComputeMetrics sets the shared
 * cursorX and lineHeight fields from a node's x, dx, y and dy. WriteSegmentEntry advances cursorX
 * as it goes, and LayoutLine advances indentOffset, so these fields carry position from one call
 * to the next.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;

using System.Drawing.Drawing2D;

internal partial class PathDataParser
{
    /// <summary>
    /// Draws each character of the trimmed label at an advancing x, then optionally adds a bar for
    /// sup, super or sub script options.
    /// </summary>
    internal void WriteSegmentEntry(ContentNode node, ContentStream2 stream, SizeF size, string fontName, ArcOptions options, float x, float y)
    {
        char t;
        float q;
        float w;
        ContentNode temp;

        string str = node.Label.Trim();
        float offsetX = x;
        float offsetY = y;
        float NexOffSetX = offsetX;
        ActionRecord equation = (ActionRecord)fontTable[fontName];
        string st = str;

        for (int i = 0; i < st.Length; i++)
        {
            t = st[i];

            // A space has no ink to measure, so it advances by half of maxHeightOfGlyph; for
            // example, 14 gives 7.
            if (t == ' ')
            {
                q = options.maxHeightOfGlyph / 2;
            }
            else
            {
                q = MeasureGlyphInk(t, options);
            }

            // The scale defaults to 1 when maxHorizontalValue is empty; otherwise 14 over 1000
            // gives 0.014.
            w = 1f;
            if (!string.IsNullOrEmpty(equation.maxHorizontalValue))
            {
                w = options.maxHeightOfGlyph / (float)Convert.ToDecimal(equation.maxHorizontalValue);
            }

            // A character with no entry in glyphs is drawn with the "ordinaryGlyph" outline, which
            // must exist in that table.
            if (equation.glyphs.ContainsKey(t.ToString()))
            {
                WriteStyledText(node, equation.glyphs[t.ToString()].ToString(), w, offsetX, offsetY, stream, size, true);
            }
            else
            {
                WriteStyledText(node, equation.glyphs["ordinaryGlyph"].ToString(), w, offsetX, offsetY, stream, size, true);
            }

            // Both the local offset and the shared cursorX field advance, so the bar width below
            // depends on cursorX.
            offsetX += q;
            cursorX += q;
        }

        if (options.supScript || options.superScript || options.subScript)
        {
            temp = new ContentNode("g", new Hashtable(), null);
            temp.Properties.Add("stroke", "none");

            if (node.Properties.ContainsKey("fill"))
            {
                temp.Properties.Add("fill", node.Properties["fill"].ToString());
            }
            else
            {
                temp.Properties.Add("fill", "black");
            }

            // NexOffSetX still holds the starting x, so the bar begins where the run began.
            temp.Properties.Add("x", Convert.ToString(NexOffSetX));

            // With maxHeightOfGlyph 14, supScript puts the bar at y + 1.4, superScript at y - 11.2
            // and subScript at y - 4.67; only the first matching flag applies.
            if (options.supScript)
            {
                temp.Properties.Add("y", Convert.ToString(y + options.maxHeightOfGlyph / 10));
            }
            else if (options.superScript)
            {
                temp.Properties.Add("y", Convert.ToString(y - options.maxHeightOfGlyph * 0.8f));
            }
            else if (options.subScript)
            {
                temp.Properties.Add("y", Convert.ToString(y - options.maxHeightOfGlyph / 3));
            }

            // The width is cursorX minus the starting x, and the height is a fourteenth of the
            // glyph height, which is 1 for 14.
            temp.Properties.Add("width", Convert.ToString(cursorX - x));
            temp.Properties.Add("height", Convert.ToString(options.maxHeightOfGlyph / 14));

            if (node.Properties.ContainsKey("transform"))
            {
                temp.Properties.Add("transform", node.Properties["transform"].ToString());
            }

            RenderAppearance(temp, stream, size, true);
        }
    }

    /// <summary>
    /// Wraps one glyph outline, stored under "x", in a new "g" node whose transform string places
    /// and scales it.
    /// </summary>
    private void WriteStyledText(ContentNode node, string glyph, float scale, float offsetX, float offsetY, ContentStream2 stream, SizeF size, bool flip)
    {
        Hashtable dict = new Hashtable();
        dict.Add("x", glyph);
        string result = "";

        if (node.Properties.ContainsKey("x"))
        {
            result = result + node.Properties["x"];
        }

        // With no node x or y, offset (10, 20), scale 0.5 and flip set, the string becomes " 0 0 1
        // 10 20  0.5 0 0 -0.5 0"; flip negates only the second scale value.
        result = result + " 0 0 1 " + Convert.ToString(offsetX, CultureInfo.InvariantCulture) + " " + Convert.ToString(offsetY, CultureInfo.InvariantCulture) + " ";

        if (node.Properties.ContainsKey("y"))
        {
            result = result + " " + node.Properties["y"].ToString() + " ";
        }

        result = result + " " + Convert.ToString(scale, CultureInfo.InvariantCulture) + " 0 0 ";
        if (flip)
        {
            result += "-";
        }
        result = result + Convert.ToString(scale, CultureInfo.InvariantCulture) + " 0";

        // for superScript and subScript
        if (node.Parent.Properties.ContainsKey("x"))
        {
            // Expects node to have a parent; the parent's x, parsed as a length, is appended as a
            // negated shift.
            float point = ParseLength(node.Parent.Properties["x"].ToString(), "", node);
            string tmp = "0 0 1 " + (point * -1) + " 0";
            result += tmp;
        }

        dict.Add("transform", result);

        // Copies the remaining node properties, so the computed "x" and "transform" entries take
        // priority over the node's own.
        foreach (DictionaryEntry entry in node.Properties)
        {
            if (!dict.ContainsKey(entry.Key.ToString()))
            {
                if (entry.Key.ToString() != "x")
                {
                    dict.Add(entry.Key.ToString().Trim(), entry.Value.ToString().Trim());
                }
            }
        }

        ContentNode temp = new ContentNode("g", dict, null);

        ResolveEntries(temp, stream, size, true);
    }

    /// <summary>
    /// Draws a single glyph chosen through FormFieldTable and the font's direction table, placed
    /// from the parent's dx and x values.
    /// </summary>
    internal void LayoutLine(ContentNode node, ContentStream2 stream, SizeF size)
    {
        // Any exception is caught and discarded, so a failing node ends the call silently.
        try
        {
            string key = "";
            if (node.Properties.ContainsKey("x"))
            {
                key = node.Properties["x"].ToString();
            }

            if (fontTable.ContainsKey(key))
            {
                ActionRecord equation = (ActionRecord)fontTable[key];
                string t = node.Properties["chars"].ToString();
                // Only the first character is removed here, not the whole "chars" prefix.
                if (t.StartsWith("chars"))
                {
                    t = t.Remove(0, 1);
                }

                if (FormFieldTable.ContainsKey(t))
                {
                    float w = defaultSpacing;
                    float h = 0;
                    float g = 0;

                    if (node.GetParent().Properties.ContainsKey("dx"))
                    {
                        h = ParseLength(node.GetParent().Properties["dx"].ToString(), "dx", node);
                    }

                    if (node.GetParent().Properties.ContainsKey("x"))
                    {
                        g = ParseLength(node.GetParent().Properties["x"].ToString(), "x", node);
                    }

                    if (node.GetParent().Properties.ContainsKey("chars"))
                    {
                        w = ParseLength(node.GetParent().Properties["chars"].ToString(), "chars", node);
                    }

                    // With chars width 20 and maxHorizontalValue 1000, fontSize is 0.02.
                    float fontSize = w / (float)Convert.ToDecimal(equation.maxHorizontalValue);
                    string ss = equation.direction[FormFieldTable[t].ToString()].ToString();

                    WriteStyledText(node, ss, fontSize, h + indentOffset, g, stream, size, true);

                    // indentOffset carries over between calls, so for 20 the next glyph starts 14
                    // further right.
                    indentOffset += w * 0.7f;
                }
            }
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Sets cursorX to x plus dx and lineHeight to y plus dy, treating each missing value as 0; for
    /// example, x 5 and dx 2 give 7.
    /// </summary>
    internal void ComputeMetrics(ContentNode node, SizeF size)
    {
        if (!node.Properties.ContainsKey("x"))
        {
            cursorX = 0;
        }
        else
        {
            cursorX = ParseLength(node.Properties["x"].ToString(), "x", node);
        }

        if (node.Properties.ContainsKey("dx"))
        {
            cursorX += ParseLength(node.Properties["dx"].ToString(), "dx", node);
        }

        if (!node.Properties.ContainsKey("y"))
        {
            lineHeight = 0;
        }
        else
        {
            lineHeight = ParseLength(node.Properties["y"].ToString(), "y", node);
        }

        if (node.Properties.ContainsKey("dy"))
        {
            lineHeight += ParseLength(node.Properties["dy"].ToString(), "dy", node);
        }
    }
}
