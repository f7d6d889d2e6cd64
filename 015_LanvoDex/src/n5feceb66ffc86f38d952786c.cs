/*
 * Keeps an ordered list of ContentRun objects that draws as one shape by handing the same graphics
 * and location to each run in turn, beside a ushort wrapper that swaps its two bytes. Runs enter
 * only through Add, AddRange or the indexer, so every stored item is a ContentRun.
 */
#region

using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

#endregion

internal struct BigEndianUShort
{
    [System.Runtime.CompilerServices.SpecialName]
    public static BigEndianUShort FromUShort(ushort value) => new() { swapped = (ushort)((value & 0xFF) << 8 | value >> 8) };

    [System.Runtime.CompilerServices.SpecialName]
    public static ushort ToUShort(BigEndianUShort value) => value.swapped;

    private ushort swapped;
}

internal class DrawableList : BaseShape2
{
    private readonly ArrayList runs;

    internal DrawableList()
    {
        runs = new ArrayList();
    }

    internal DrawableList(int capacity)
    {
        runs = new ArrayList(capacity);
    }

    internal override void Draw(Graphics graphics, PointF location)
    {
        // Later runs draw over earlier ones.
        for (var i = 0; i < Count; i++)

            this[i].Draw(graphics, location);
    }

    internal ContentRun this[int index]
    {
        get => (ContentRun)runs[index];
        set
        {
            // Only replaces an existing slot, so an index at or past Count throws instead of
            // growing the list.
            if (index < Count)
                runs[index] = value;
            else
                throw new ArgumentException(PdfNamedAction.b("", 11));
        }
    }

    internal void Add(ContentRun run)
    {
        runs.Add(run);
    }

    internal void AddRange(DrawableList list)
    {
        foreach (var run in list.runs) Add((ContentRun)run);
    }

    internal void RemoveAt(int index)
    {
        runs.RemoveAt(index);
    }

    internal int Count => runs.Count;
}
