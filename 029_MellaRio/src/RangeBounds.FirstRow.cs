// Rest of RangeBounds (src/MellaRio.Wpf.16.cs): the row/column names under which the formula evaluators reach the four
// bounds (FirstX/LastX are rows, FirstY/LastY columns, as ToString and CellRange5 read them).
internal partial struct RangeBounds
{
    public int FirstRow { get { return FirstX; } set { FirstX = value; } }

    public int LastRow { get { return LastX; } set { LastX = value; } }

    public int FirstColumn { get { return FirstY; } set { FirstY = value; } }

    public int LastColumn { get { return LastY; } set { LastY = value; } }

    internal int abqk { get { return FirstX; } set { FirstX = value; } }

    internal int abql { get { return LastX; } set { LastX = value; } }

    internal int abqm { get { return FirstY; } set { FirstY = value; } }

    internal int abqn { get { return LastY; } set { LastY = value; } }

    internal int afra { get { return FirstX; } set { FirstX = value; } }

    internal int afrb { get { return LastX; } set { LastX = value; } }

    internal int afrc { get { return FirstY; } set { FirstY = value; } }

    internal int afrd { get { return LastY; } set { LastY = value; } }
}
