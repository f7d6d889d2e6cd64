/*
 * Turns text property values into importer state. Two parsers read semicolon-separated text whose
 * second field declares an item count and whose later fields hold the items, producing Coordinate
 * and PathSegment arrays. Two handlers set the page alignment on ListContext and the outline level
 * on the paragraph returned by EnsureParagraph.
 */
using System;

internal partial class RtfImporter : IDisposable
{
    private Coordinate[] ParseDimensions(string text)
    {
        int key = 6;
        string[] parts = text.Trim().Split(new char[] { ';' });
        // The declared count is clamped to the fields actually present. For example, "a;5;1,2;3,4"
        // declares 5 but has only 2 items, so count is 2, and a negative count gives 0.
        int count = Math.Max(0, Math.Min(int.Parse(parts[1]), parts.Length - 2));
        Coordinate[] coordinates = new Coordinate[count];
        for (int index = 2; index < parts.Length && index - 2 < coordinates.Length; index++)
        {
            string item = parts[index];
            // Two substrings are removed from each item before it is split on commas, so only the
            // numeric fields remain.
            item = item.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", key), string.Empty).Replace(Spire.CompoundFile.Doc.ClipboardData.b("", key), string.Empty);
            string[] values = item.Split(new char[] { ',' });
            // Each item needs at least two comma-separated integers, read as the two Coordinate
            // values; fewer fields or non-numeric text throws.
            coordinates[index - 2] = new Coordinate(int.Parse(values[0]), int.Parse(values[1]));
        }

        return coordinates;
    }

    private PathSegment[] ParseValues(string text)
    {
        string[] parts = text.Trim().Split(new char[] { ';' });
        // Same clamping as ParseDimensions, but the count and the items are read with DoubleParser
        // instead of int.Parse.
        int count = Math.Max(0, Math.Min(DoubleParser.__ne7f6c011776e8db7cd330b54(parts[1]), parts.Length - 2));
        PathSegment[] segments = new PathSegment[count];
        for (int index = 0; index < count; index++)
        {
            int value = DoubleParser.__ne7f6c011776e8db7cd330b54(parts[2 + index]);
            // Each integer is decoded independently into a segment, so the array order follows the
            // field order.
            segments[index] = PathCodec.DecodePathSegment(value);
        }

        return segments;
    }

    private void ApplyPageAlignment(string propertyName, string value, string argument)
    {
        int key = 12;
        string alignment = value;
        // A null value, or one matching no branch below, leaves the current alignment unchanged.
        if (alignment == null)
            return;

        // The branches are tested in order, and only the first match sets the alignment.
        if (alignment == Spire.CompoundFile.Doc.ClipboardData.b("", key))
        {
            ListContext.Alignment = WelriTec.Documents.PageAlignment.Bottom;
        }
        else if (alignment == Spire.CompoundFile.Doc.ClipboardData.b("", key))
        {
            ListContext.Alignment = WelriTec.Documents.PageAlignment.Bottom;
        }
        else if (alignment == Spire.CompoundFile.Doc.ClipboardData.b("", key))
        {
            ListContext.Alignment = WelriTec.Documents.PageAlignment.Top;
        }
        else if (alignment == Spire.CompoundFile.Doc.ClipboardData.b("", key))
        {
            ListContext.Alignment = WelriTec.Documents.PageAlignment.Middle;
        }
        else if (alignment == Spire.CompoundFile.Doc.ClipboardData.b("", key))
        {
            ListContext.Alignment = WelriTec.Documents.PageAlignment.Justified;
        }
    }

    private void ApplyOutlineLevel(string propertyName, string value, string argument)
    {
        // Convert.ToInt32 returns 0 for a null argument, which falls through to Body; non-numeric
        // text throws.
        int level = System.Convert.ToInt32(argument);
        switch (level)
        {
            case 1:
                EnsureParagraph().Format.OutlineLevel = WelriTec.OutlineLevel.Level1;
                return;
            case 2:
                EnsureParagraph().Format.OutlineLevel = WelriTec.OutlineLevel.Level2;
                return;
            case 3:
                EnsureParagraph().Format.OutlineLevel = WelriTec.OutlineLevel.Level3;
                return;
            case 4:
                EnsureParagraph().Format.OutlineLevel = WelriTec.OutlineLevel.Level4;
                return;
            case 5:
                EnsureParagraph().Format.OutlineLevel = WelriTec.OutlineLevel.Level5;
                return;
            case 6:
                EnsureParagraph().Format.OutlineLevel = WelriTec.OutlineLevel.Level6;
                return;
            case 7:
                EnsureParagraph().Format.OutlineLevel = WelriTec.OutlineLevel.Level7;
                return;
            case 8:
                EnsureParagraph().Format.OutlineLevel = WelriTec.OutlineLevel.Level8;
                return;
            case 9:
                EnsureParagraph().Format.OutlineLevel = WelriTec.OutlineLevel.Level9;
                return;
        }

        // Any level outside 1 to 9, such as 0 or 10, sets Body.
        EnsureParagraph().Format.OutlineLevel = WelriTec.OutlineLevel.Body;
    }
}
