/*
 * Reads frame and drop-cap settings from the attributes of the XmlReader's current element and
 * copies them onto a ParagraphFormat. Each method looks up an attribute by its local name, using
 * the namespace stored in namespaceUris under that same name. When an attribute is absent or
 * empty, the property it feeds is left unchanged. Keyword values are matched against fixed
 * strings, and lengths go through ParseTwips2 and are narrowed to short. No property is written by
 * more than one method, and the only shared state is the static keyword table that ReadFrameLayout
 * builds on first use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec;

internal partial class CharacterFormatReader : IDisposable
{
    /// <summary>
    /// Sets the drop-cap position and line count. Any non-empty position other than "drop" or
    /// "margin" resets the position to None, while a missing one keeps the earlier value.
    /// </summary>
    private void ReadDropCap(XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        string text2;
        string text3;
        
        text2 = reader.GetAttribute("dropCap", namespaceUris["dropCap"]);
        if (!string.IsNullOrEmpty(text2))
        {
            if (text2 == "drop")
                format.DropCapPosition = DropCapKind.Drop;
            else if (text2 == "margin")
                format.DropCapPosition = DropCapKind.Margin;
            else
                format.DropCapPosition = DropCapKind.None;
        }
        
        text3 = reader.GetAttribute("lines", namespaceUris["lines"]);
        if (string.IsNullOrEmpty(text3))
        {
            return;
        }
        // int.Parse with NumberStyles.Integer accepts surrounding whitespace and a leading sign
        // and uses the current culture. It throws FormatException on any other text instead of
        // skipping it.
        format.DropCapLinesToDrop = int.Parse(text3, NumberStyles.Integer);
    }
    
    /// <summary>
    /// Reads the frame's width, height, height rule and anchor lock. The height value comes from
    /// the hSpace attribute, and how it is encoded depends on hRule.
    /// </summary>
    private void ReadFrameSize(XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        FrameHeightRule2 rule;
        string text1;
        string text2;
        string text3;
        string text4;
        
        short height;
        
        text1 = reader.GetAttribute("h", namespaceUris["h"]);
        if (!string.IsNullOrEmpty(text1))
        {
            // The cast to short keeps only the low 16 bits, so in an unchecked context a value
            // outside -32768..32767 wraps instead of failing.
            format.FrameWidth = (short)ParseTwips2(text1);
        }
        text2 = reader.GetAttribute("hSpace", namespaceUris["hSpace"]);
        // height stays 0 when hSpace is absent, and the else branch below then writes no height at
        // all.
        height = 0;
        if (!string.IsNullOrEmpty(text2))
        {
            height = (short)ParseTwips2(text2);
        }
        text3 = reader.GetAttribute("hRule", namespaceUris["hRule"]);
        // When hRule matches and hSpace was given, the height is stored unchanged. Otherwise a
        // nonzero height is stored with bit 15 set: for example, 240 becomes 240 | 32768 = 33008,
        // which the short cast turns into -32528.
        if (text3 != null && text3 == BookmarkStart.b("", 1) && !string.IsNullOrEmpty(text2))
        {
            format.FrameHeight = height;
        }
        else if (height != 0)
        {
            format.FrameHeight = (short)(height | 32768);
        }
        // Minimum is the fallback for any non-empty hRule not matched below. The rule is written
        // only when hRule is present.
        rule = FrameHeightRule2.Minimum;
        if (text3 == BookmarkStart.b("", 1))
        {
            rule = FrameHeightRule2.Auto;
        }
        else if (text3 == BookmarkStart.b("", 1))
        {
            rule = FrameHeightRule2.Exact;
        }
        if (!string.IsNullOrEmpty(text3))
        {
            format.FrameHeightRule = rule;
        }
        text4 = reader.GetAttribute("hAnchor", namespaceUris["hAnchor"]);
        if (!string.IsNullOrEmpty(text4))
        {
            // The anchor text is passed to IsTableOptionName, and its boolean result becomes
            // FrameAnchorLock.
            format.FrameAnchorLock = IsTableOptionName(text4);
        }
    }
    
    /// <summary>
    /// Maps hAnchor and vSpace keywords to the numeric frame positions 0, 1 and 2. Unmatched text
    /// leaves the property unchanged, and a missing vSpace returns before the vertical position is
    /// touched.
    /// </summary>
    private void ReadFramePosition(XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        string text1;
        string text3;
        
        text1 = reader.GetAttribute("hAnchor", namespaceUris["hAnchor"]);
        if (!string.IsNullOrEmpty(text1))
        {
            if (text1 == BookmarkStart.b("", 19))
            {
                format.FrameHorizontalPos = 1;
            }
            else if (text1 == BookmarkStart.b("", 19))
            {
                format.FrameHorizontalPos = 2;
            }
            else if (text1 == BookmarkStart.b("", 19) || text1 == BookmarkStart.b("", 19))
            {
                format.FrameHorizontalPos = 0;
            }
        }
        text3 = reader.GetAttribute("vSpace", namespaceUris["vSpace"]);
        if (string.IsNullOrEmpty(text3))
        {
            return;
        }
        if (text3 == BookmarkStart.b("", 19))
        {
            format.FrameVerticalPos = 0;
        }
        else if (text3 == BookmarkStart.b("", 19))
        {
            format.FrameVerticalPos = 1;
        }
        else if (text3 == BookmarkStart.b("", 19))
        {
            format.FrameVerticalPos = 2;
        }
    }
    
    /// <summary>
    /// Reads the frame's alignment, offsets, wrap type and distances from text. Each property is
    /// assigned only when its attribute holds a recognized keyword or a non-empty length.
    /// </summary>
    private void ReadFrameLayout(XmlReader reader, WelriTec.Formatting.ParagraphFormat format)
    {
        string text1;
        string text2;
        string text3;
        string text4;
        string text5;
        string text6;
        string text7;
        int i;
        
        text1 = reader.GetAttribute("xAlign", namespaceUris["xAlign"]);
        if (!string.IsNullOrEmpty(text1))
        {
            if (text1 == "right")
            {
                format.FrameHorizontalPosition = HorizontalPosition.Right;
            }
            else if (text1 == "center")
            {
                format.FrameHorizontalPosition = HorizontalPosition.Center;
            }
            else if (text1 == "inside")
            {
                format.FrameHorizontalPosition = HorizontalPosition.Inside;
            }
            else if (text1 == "outside")
            {
                format.FrameHorizontalPosition = HorizontalPosition.Outside;
            }
            else if (text1 == "left")
            {
                format.FrameHorizontalPosition = HorizontalPosition.Left;
            }
            else if (text1 == "none")
            {
                format.FrameHorizontalPosition = HorizontalPosition.None;
            }
        }
        text2 = reader.GetAttribute("x", namespaceUris["x"]);
        if (!string.IsNullOrEmpty(text2))
        {
            format.FrameX = (short)ParseTwips2(text2);
        }
        text3 = reader.GetAttribute("yAlign", namespaceUris["yAlign"]);
        if (!string.IsNullOrEmpty(text3))
        {
            // The keyword table is built once and kept in a static field that later calls reuse.
            // Its seven indices map one-to-one onto the switch cases below, so adding a keyword
            // needs both an entry and a case.
            if (LookupTables.ahuc == null)
            {
                Dictionary<string, int> lookup = new Dictionary<string, int>(7);
                lookup.Add("top", 0);
                lookup.Add("bottom", 1);
                lookup.Add("center", 2);
                lookup.Add("inside", 3);
                lookup.Add("outside", 4);
                lookup.Add("inline", 5);
                lookup.Add("none", 6);
                LookupTables.ahuc = lookup;
            }
            // An unknown yAlign keyword fails TryGetValue, so FrameVerticalPosition keeps its
            // earlier value.
            if (LookupTables.ahuc.TryGetValue(text3, out i))
            {
                switch (i)
                {
                    case 0:
                        format.FrameVerticalPosition = VerticalPosition.Top;
                        break;
                    case 1:
                        format.FrameVerticalPosition = VerticalPosition.Bottom;
                        break;
                    case 2:
                        format.FrameVerticalPosition = VerticalPosition.Center;
                        break;
                    case 3:
                        format.FrameVerticalPosition = VerticalPosition.Inside;
                        break;
                    case 4:
                        format.FrameVerticalPosition = VerticalPosition.Outside;
                        break;
                    case 5:
                        format.FrameVerticalPosition = VerticalPosition.Inline;
                        break;
                    case 6:
                        format.FrameVerticalPosition = VerticalPosition.None;
                        break;
                }
            }
        }
        text4 = reader.GetAttribute("y", namespaceUris["y"]);
        if (!string.IsNullOrEmpty(text4))
        {
            format.FrameY = (short)ParseTwips2(text4);
        }
        text5 = reader.GetAttribute("hRule", namespaceUris["hRule"]);
        // The string comparisons tolerate null, so a missing hRule matches no branch and the wrap
        // type is left as it was. For example, "auto" yields Around and "line" yields Tight.
        if (text5 == "auto")
        {
            format.FrameWrapType = FrameWrapType2.Around;
        }
        else if (text5 == "around")
        {
            format.FrameWrapType = FrameWrapType2.Through;
        }
        else if (text5 == "none")
        {
            format.FrameWrapType = FrameWrapType2.Parallel;
        }
        else if (text5 == "through")
        {
            format.FrameWrapType = FrameWrapType2.None;
        }
        else if (text5 == "inline")
        {
            format.FrameWrapType = FrameWrapType2.Inline;
        }
        else if (text5 == "line")
        {
            format.FrameWrapType = FrameWrapType2.Tight;
        }
        text6 = reader.GetAttribute("hSpace", namespaceUris["hSpace"]);
        if (!string.IsNullOrEmpty(text6))
        {
            format.FrameHorizontalDistanceFromText = (short)ParseTwips2(text6);
        }
        // The attribute name and its namespace key come from the same BookmarkStart.b call. The
        // parsed length is narrowed to short like the other distances.
        text7 = reader.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]);
        if (!string.IsNullOrEmpty(text7))
        {
            format.FrameVerticalDistanceFromText = (short)ParseTwips2(text7);
        }
    }
}
