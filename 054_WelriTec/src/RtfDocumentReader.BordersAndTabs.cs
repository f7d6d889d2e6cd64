/*
 * These members turn attribute strings from a document being read into layout and formatting
 * values. Two parsers split semicolon-separated lists whose second field is a declared item count,
 * and one maps border style keywords to BorderStyle members through a lazily built lookup table.
 * The Apply methods write parsed values into objects reached through the reader's own accessors
 * (wgl, wgo, wgy, wgz) and its pageLayout field. ApplyDocumentBorders routes one border attribute
 * through ApplyBorder to every edge whose flag is set, so those flags must be set before it is
 * called.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Collections.Generic;

internal partial class RtfDocumentReader : IDisposable
{
    private AttributePair[] ParseRanges(string value)
    {
        // Field 0 is ignored, field 1 holds the declared count and the items start at field 2; a
        // value with no ';' has no field 1 and makes the indexing throw.
        string[] parts = value.Trim().Split(new char[] { ';' });
        // The count is clamped to the items actually present and to zero; with five fields and a
        // declared count of 7 it becomes min(7, 5 - 2) = 3, and a negative count gives an empty
        // array.
        int count = Math.Max(0, Math.Min(int.Parse(parts[1]), parts.Length - 2));
        AttributePair[] result = new AttributePair[count];
        for (int i = 2; i < count + 2; i++)
        {
            // Two fixed substrings are removed before splitting, so each item must then hold at
            // least two comma-separated integers; int.Parse throws on anything else.
            string item = parts[i].Replace(BookmarkStart.b("", 4), string.Empty).Replace(BookmarkStart.b("", 4), string.Empty);
            string[] values = item.Split(new char[] { ',' });
            // Items are read from index 2 but stored from index 0, hence the i - 2 offset.
            result[i - 2] = new AttributePair(int.Parse(values[0]), int.Parse(values[1]));
        }
        return result;
    }

    private ScoreCalculator[] ParseTabStops(string value)
    {
        string[] parts = value.Trim().Split(new char[] { ';' });
        // The count is clamped the same way as in ParseRanges, but the numbers here are read with
        // NumberParser rather than int.Parse.
        int count = Math.Max(0, Math.Min(NumberParser.__ne7f6c011776e8db7cd330b54(parts[1]), parts.Length - 2));
        ScoreCalculator[] result = new ScoreCalculator[count];
        for (int i = 0; i < count; i++)
        {
            int encoded = NumberParser.__ne7f6c011776e8db7cd330b54(parts[2 + i]);
            // Each remaining field is one integer handed to ShapePathCodec.DecodePathSegment, and
            // the array keeps the fields' order.
            result[i] = ShapePathCodec.DecodePathSegment(encoded);
        }
        return result;
    }

    private void ApplyVerticalAlignment(string group, string name, string value)
    {
        // A null name leaves pageLayout.wkk unchanged; group and value are not read here.
        if (name == null)
            return;
        // Names are tested in order and the first match wins; a name that matches none of the
        // tests leaves the alignment as it was.
        if (name == BookmarkStart.b("", 1) || name == BookmarkStart.b("", 1))
        {
            this.pageLayout.wkk = PageAlignment.Bottom;
            return;
        }
        if (name == BookmarkStart.b("", 1))
        {
            this.pageLayout.wkk = PageAlignment.Top;
            return;
        }
        if (name == BookmarkStart.b("", 1))
        {
            this.pageLayout.wkk = PageAlignment.Middle;
            return;
        }
        if (name == BookmarkStart.b("", 1))
        {
            this.pageLayout.wkk = PageAlignment.Justified;
        }
    }

    private void ApplyOutlineLevel(string group, string name, string value)
    {
        // Convert.ToInt32 returns 0 for a null string and throws FormatException for text that is
        // not a number.
        switch (Convert.ToInt32(value))
        {
            case 1:
                this.wgl().Format.OutlineLevel = OutlineLevel.Level1;
                return;
            case 2:
                this.wgl().Format.OutlineLevel = OutlineLevel.Level2;
                return;
            case 3:
                this.wgl().Format.OutlineLevel = OutlineLevel.Level3;
                return;
            case 4:
                this.wgl().Format.OutlineLevel = OutlineLevel.Level4;
                return;
            case 5:
                this.wgl().Format.OutlineLevel = OutlineLevel.Level5;
                return;
            case 6:
                this.wgl().Format.OutlineLevel = OutlineLevel.Level6;
                return;
            case 7:
                this.wgl().Format.OutlineLevel = OutlineLevel.Level7;
                return;
            case 8:
                this.wgl().Format.OutlineLevel = OutlineLevel.Level8;
                return;
            case 9:
                this.wgl().Format.OutlineLevel = OutlineLevel.Level9;
                return;
            // Any number outside 1 to 9, for example 0, 10 or -1, sets the outline level to Body.
            default:
                this.wgl().Format.OutlineLevel = OutlineLevel.Body;
                return;
        }
    }

    private WelriTec.Documents.BorderStyle ParseBorderStyle(string value)
    {
        WelriTec.Documents.BorderStyle borderStyle = WelriTec.Documents.BorderStyle.None;
        int index;
        // A null value returns None without touching the shared table.
        if (value == null)
            return borderStyle;
        // The table is built once, on the first call, and is then shared by every later call
        // through LookupTables.ahyo.
        if (LookupTables.ahyo == null)
        {
            LookupTables.ahyo = new Dictionary<string, int>(20)
            {
                {
                    "None",
                    0
                },
                {
                    "Single",
                    1
                },
                {
                    "Thick",
                    2
                },
                {
                    "Double",
                    3
                },
                {
                    "Dot",
                    4
                },
                {
                    "DashLargeGap",
                    5
                },
                {
                    "DotDotDash",
                    6
                },
                {
                    "DashSmallGap",
                    7
                },
                {
                    "ThinThickSmallGap",
                    8
                },
                {
                    "ThinThickMediumGap",
                    9
                },
                {
                    "ThinThickLargeGap",
                    10
                },
                {
                    "Outset",
                    11
                },
                {
                    "ThickThinSmallGap",
                    12
                },
                {
                    "ThickThinMediumGap",
                    13
                },
                {
                    "ThickThinLargeGap",
                    14
                },
                {
                    "Inset",
                    15
                },
                {
                    "Engrave3D",
                    16
                },
                {
                    "Emboss3D",
                    17
                },
                {
                    "ThinThickThinSmallGap",
                    18
                },
                {
                    "ThinThickThinMediumGap",
                    19
                }
            };
        }
        // The default string comparer is case-sensitive, so a keyword that differs in case or is
        // not listed returns None.
        if (!LookupTables.ahyo.TryGetValue(value, out index))
            return borderStyle;
        // The table index only selects a case here; the BorderStyle member assigned is set by each
        // case label, not by the keyword's position in the table.
        switch (index)
        {
            case 0:
                borderStyle = WelriTec.Documents.BorderStyle.None;
                break;
            case 1:
                borderStyle = WelriTec.Documents.BorderStyle.Single;
                break;
            case 2:
                borderStyle = WelriTec.Documents.BorderStyle.Thick;
                break;
            case 3:
                borderStyle = WelriTec.Documents.BorderStyle.Double;
                break;
            case 4:
                borderStyle = WelriTec.Documents.BorderStyle.Dot;
                break;
            case 5:
                borderStyle = WelriTec.Documents.BorderStyle.DashSmallGap;
                break;
            case 6:
                borderStyle = WelriTec.Documents.BorderStyle.DashLargeGap;
                break;
            case 7:
                borderStyle = WelriTec.Documents.BorderStyle.DotDotDash;
                break;
            case 8:
                borderStyle = WelriTec.Documents.BorderStyle.ThickThinMediumGap;
                break;
            case 9:
                borderStyle = WelriTec.Documents.BorderStyle.ThickThinSmallGap;
                break;
            case 10:
                borderStyle = WelriTec.Documents.BorderStyle.ThinThickSmallGap;
                break;
            case 11:
                borderStyle = WelriTec.Documents.BorderStyle.ThinThickThinSmallGap;
                break;
            case 12:
                borderStyle = WelriTec.Documents.BorderStyle.ThinThickMediumGap;
                break;
            case 13:
                borderStyle = WelriTec.Documents.BorderStyle.ThinThickThinMediumGap;
                break;
            case 14:
                borderStyle = WelriTec.Documents.BorderStyle.ThickThinLargeGap;
                break;
            case 15:
                borderStyle = WelriTec.Documents.BorderStyle.ThinThickLargeGap;
                break;
            case 16:
                borderStyle = WelriTec.Documents.BorderStyle.Emboss3D;
                break;
            case 17:
                borderStyle = WelriTec.Documents.BorderStyle.Engrave3D;
                break;
            // Indexes 18 and 19 both give Cleared.
            case 18:
            case 19:
                borderStyle = WelriTec.Documents.BorderStyle.Cleared;
                break;
        }
        return borderStyle;
    }

    private void ApplyBorder(WelriTec.Formatting.Border border, string name, string value)
    {
        // The first three tests pick a numeric border property; any other name is treated as a
        // style keyword at the end.
        if (name == BookmarkStart.b("", 18))
        {
            // The value is converted by ParseTwipsToPoints before it is stored.
            border.LineWidth = this.ParseTwipsToPoints(value);
            return;
        }
        if (name == BookmarkStart.b("", 18))
        {
            border.Space = this.ParseTwipsToPoints(value);
            return;
        }
        if (name == BookmarkStart.b("", 18))
        {
            // The value is an index into borderSpecs, and the entry is passed to wgs only when it
            // lies in the range 0 to Count - 1 and is present as a key.
            int index = Convert.ToInt32(value);
            if (index > -1 && index < this.borderSpecs.Count && this.borderSpecs.ContainsKey(index))
                this.wgs(this.borderSpecs[index]);
            // Color is assigned from wgt().wpm() even when the index check fails, so the result
            // then depends on whatever state wgt() already holds.
            border.Color = this.wgt().wpm();
            return;
        }
        // Because every unmatched name ends here, a name that is not a known style keyword sets
        // BorderType to None.
        border.BorderType = this.ParseBorderStyle(name);
    }

    private void ApplyDocumentBorders(string name, string value)
    {
        // Only one of the three targets is used: hasBorderSettings is checked before
        // hasCustomBorders, and the final branch runs only when neither flag is set.
        if (this.hasBorderSettings)
        {
            // Several edge flags can be set at once, and each selected edge then gets the same
            // name and value applied.
            if (this.hasBottomBorder)
                this.ApplyBorder(this.wgy().Borders.Bottom, name, value);
            if (this.hasLeftBorder)
                this.ApplyBorder(this.wgy().Borders.Left, name, value);
            if (this.hasTopBorder)
                this.ApplyBorder(this.wgy().Borders.Top, name, value);
            if (this.hasRightBorder)
                this.ApplyBorder(this.wgy().Borders.Right, name, value);
            // The inside and section flags write to the object returned by wgz(), while the four
            // plain edge flags above write to the object returned by wgy().
            if (this.hasInsideHorizontal)
                this.ApplyBorder(this.wgz().Borders.Horizontal, name, value);
            if (this.hasInsideVertical)
                this.ApplyBorder(this.wgz().Borders.Vertical, name, value);
            if (this.hasSectionTop)
                this.ApplyBorder(this.wgz().Borders.Top, name, value);
            if (this.hasSectionBottom)
                this.ApplyBorder(this.wgz().Borders.Bottom, name, value);
            if (this.hasSectionLeft)
                this.ApplyBorder(this.wgz().Borders.Left, name, value);
            if (this.hasSectionRight)
                this.ApplyBorder(this.wgz().Borders.Right, name, value);
        }
        else if (this.hasCustomBorders)
        {
            // In this branch only the four plain edge flags are used, and the inside and section
            // flags have no effect.
            if (this.hasBottomBorder)
                this.ApplyBorder(this.wgo().PageSetup.Borders.Bottom, name, value);
            if (this.hasLeftBorder)
                this.ApplyBorder(this.wgo().PageSetup.Borders.Left, name, value);
            if (this.hasTopBorder)
                this.ApplyBorder(this.wgo().PageSetup.Borders.Top, name, value);
            if (this.hasRightBorder)
                this.ApplyBorder(this.wgo().PageSetup.Borders.Right, name, value);
        }
        else
        {
            // In this branch the borders of wgl().Format are updated, and the inside and section
            // flags are again ignored.
            if (this.hasBottomBorder)
                this.ApplyBorder(this.wgl().Format.Borders.Bottom, name, value);
            if (this.hasLeftBorder)
                this.ApplyBorder(this.wgl().Format.Borders.Left, name, value);
            if (this.hasTopBorder)
                this.ApplyBorder(this.wgl().Format.Borders.Top, name, value);
            if (this.hasRightBorder)
                this.ApplyBorder(this.wgl().Format.Borders.Right, name, value);
        }
    }
}
