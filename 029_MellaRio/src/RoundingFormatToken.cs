/*
 * Number section formatter that rounds the value to a whole number and leaves the buffer
 * unaligned. It then writes its tokens one at a time before resolving the writer's records.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

internal class RoundingFormatToken : NumberSectionFormatter
{
    internal RoundingFormatToken(ColorTagParser parser, string format) : base(parser, format)
    {
    }

    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
        // Math.Round rounds midpoints to the even neighbour: 2.5 gives 2 and 3.5 gives 4.
        return Math.Round(value);
    }

    protected override char[] AlignValue(char[] buffer, int[] first, int[] second)
    {
        return buffer;
    }

    protected override void ParseTokens(char[] buffer, int start, int end, ChunkWriter writer)
    {
        this.state.SetPriority(-1);
        // Each ConsumeToken call returns the next start position; when start already equals end,
        // no token is consumed.
        while (start < end)
        {
            start = this.ConsumeToken(buffer, start, end, writer);
        }
        writer.ResolveRecords(false, 0);
    }
}
