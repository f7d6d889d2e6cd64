using System;

[CLSCompliant(false)]
internal class CellBorders
{
    private BorderData[] _borders = new BorderData[6];

    internal CellBorders()
    {
        InitBorders();
    }

    internal CellBorders(CellDataList br)
    {
        if (br != null)
        {
            byte[] data = br.GetBytes(54789);

            if (data == null)
            {
                data = new byte[24];
            }

            for (int i = 0; i < 6; i++)
            {
                _borders[i] = new BorderData(data, i * 4);
            }
        }
        else
        {
            InitBorders();
        }
    }

    internal BorderData this[int index]
    {
        get { return _borders[index]; }
        set { _borders[index] = value; }
    }

    internal BorderData GetLeft()
    {
        return _borders[1];
    }

    internal void SetLeft(BorderData value)
    {
        _borders[1] = value;
    }

    internal BorderData GetRight()
    {
        return _borders[3];
    }

    internal void SetRight(BorderData value)
    {
        _borders[3] = value;
    }

    internal BorderData GetTop()
    {
        return _borders[0];
    }

    internal void SetTop(BorderData value)
    {
        _borders[0] = value;
    }

    internal BorderData GetBottom()
    {
        return _borders[2];
    }

    internal void SetBottom(BorderData value)
    {
        _borders[2] = value;
    }

    internal BorderData GetHorizontal()
    {
        return _borders[4];
    }

    internal void SetHorizontal(BorderData value)
    {
        _borders[4] = value;
    }

    internal BorderData GetVertical()
    {
        return _borders[5];
    }

    internal void SetVertical(BorderData value)
    {
        _borders[5] = value;
    }

    private void InitBorders()
    {
        for (int i = 0; i < 6; i++)
            _borders[i] = new BorderData();
    }
}
