/*
 * Keeps the six border entries of a table cell in one fixed array, built either as defaults or by
 * cutting a single property byte block into consecutive four-byte slices. The named get/set pairs
 * and the indexer all read and replace entries in that same array.
 */
using System;

[CLSCompliant(false)]
internal class CellBorders
{
    /// <summary>
    /// Slot order used by the accessors: 0 top, 1 left, 2 bottom, 3 right, 4 horizontal, 5
    /// vertical.
    /// </summary>
    private BorderSprm[] _borders = new BorderSprm[6];

    internal CellBorders()
    {
        InitBorders();
    }

    internal CellBorders(PropertyCollection br)
    {
        if (br != null)
        {
            byte[] data = br.GetBytes(54789);

            // When the property is absent, 24 zero bytes are used so all six slots are still built
            // from bytes.
            if (data == null)
            {
                data = new byte[24];
            }

            for (int i = 0; i < 6; i++)
            {
                // Entry i starts at byte i*4; for example the right border (i=3) reads from offset
                // 12.
                _borders[i] = new BorderSprm(data, i * 4);
            }
        }
        else
        {
            InitBorders();
        }
    }

    /// <summary>
    /// Index must be 0 to 5 in the slot order above; any other value throws from the array access.
    /// </summary>
    internal BorderSprm this[int index]
    {
        get { return _borders[index]; }
        set { _borders[index] = value; }
    }

    internal BorderSprm GetLeft()
    {
        return _borders[1];
    }

    internal void SetLeft(BorderSprm value)
    {
        _borders[1] = value;
    }

    internal BorderSprm GetRight()
    {
        return _borders[3];
    }

    internal void SetRight(BorderSprm value)
    {
        _borders[3] = value;
    }

    internal BorderSprm GetTop()
    {
        return _borders[0];
    }

    internal void SetTop(BorderSprm value)
    {
        _borders[0] = value;
    }

    internal BorderSprm GetBottom()
    {
        return _borders[2];
    }

    internal void SetBottom(BorderSprm value)
    {
        _borders[2] = value;
    }

    internal BorderSprm GetHorizontal()
    {
        return _borders[4];
    }

    internal void SetHorizontal(BorderSprm value)
    {
        _borders[4] = value;
    }

    internal BorderSprm GetVertical()
    {
        return _borders[5];
    }

    internal void SetVertical(BorderSprm value)
    {
        _borders[5] = value;
    }

    private void InitBorders()
    {
        for (int i = 0; i < 6; i++)
            _borders[i] = new BorderSprm();
    }
}
