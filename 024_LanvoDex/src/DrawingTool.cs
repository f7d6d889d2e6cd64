/// <summary>
/// Collects drawing items for a target Glyph and hands them to it in groups. Points, segments and
/// matrix pairs are shifted by offsets read from the surface and queued in a pending FontTables,
/// which CommitGroup or Finish passes to the surface; CommitGroup then starts a fresh group, while
/// Finish leaves none. Connectors, markers, polygons and text boxes become Element3 objects that
/// are given the pending group and added to the surface's item list.
/// </summary>
internal class DrawingTool
{
    /// <summary>
    /// Current group, null after Finish, so AddMatrices, AddPoint and AddSegment need a CommitGroup
    /// call to give it a value again.
    /// </summary>
    private FontTables pending;
    private SelectionSet selection;
    private Glyph surface;

    public DrawingTool(Glyph target)
    {
        pending = new FontTables();
        selection = new SelectionSet();
        surface = target;
        target.trn(1000);
    }

    public Glyph Surface
    {
        get
        {
            return surface;
        }
    }

    public void MoveTo(double x, double y)
    {
        Surface.trp(x);
        Surface.trs(y);
    }

    public void SetOrigin(double x, double y)
    {
        Surface.trn(x);
        Surface.trt(y);
    }

    public void Finish()
    {
        if (pending != null)
        {
            Surface.trx().xxn(pending);
        }
        pending = null;
    }

    public void AddMatrices(double[][] first, double[][] second)
    {
        int i;

        // Only even column indexes are shifted, by trr() in the first array and trq() in the
        // second, and the caller's arrays change in place; a first row {1, 2, 3, 4} with trr() of
        // 10 becomes {11, 2, 13, 4}.
        for (int j = 0; j < first.Length; j++)
            for (i = 0; i < first[j].Length; i++)
                if (i % 2 == 0)
                    first[j][i] = first[j][i] + Surface.trr();

        for (int j = 0; j < second.Length; j++)
            for (i = 0; i < second[j].Length; i++)
                if (i % 2 == 0)
                    second[j][i] = second[j][i] + Surface.trq();

        SegmentPairBuilder builder = new SegmentPairBuilder(first, second);
        pending.xxm(builder);
    }

    public void AddPoint(double x, double y)
    {
        pending.xxm(new RangeSnapper(x + Surface.trr(), y));
    }

    public void AddSegment(double x, double y)
    {
        pending.xxm(new PolynomialTerm(x + Surface.trq(), y));
    }

    public void CommitGroup()
    {
        // A null group left by Finish is skipped rather than passed on; either way a new empty
        // group follows.
        if (pending != null)
            Surface.trx().xxn(pending);
        pending = new FontTables();
    }

    public void AddConnector(Interval interval)
    {
        Element3 element = new LinkShape(interval.LowerBound(), interval.UpperBound());
        element.__n6b86b273ff34fce19d6b804e(pending);
        Surface.trn().tov().xxl(element);
    }

    public void AddMarker(MarkerData marker)
    {
        Element3 element = new CompositeGlyph(marker.zxh(), marker.zxi());
        element.__n6b86b273ff34fce19d6b804e(pending);
        Surface.trn().tov().xxl(element);
    }

    public void AddPolygon(PolygonData polygon)
    {
        Element3 element = new CubicSegment(polygon.tpz(), polygon.tqa(), polygon.tqb(), polygon.tqc(), polygon.tqd(), polygon.tqe());
        element.__n6b86b273ff34fce19d6b804e(pending);
        Surface.trn().tov().xxl(element);
    }

    public void AddTextBox(TextData text)
    {
        Element3 element = new ClosePathSegment(text.ihb(), text.ihc());
        element.__n6b86b273ff34fce19d6b804e(pending);
        Surface.trn().tov().xxl(element);
    }

    internal void AddItems(ItemCollection3 items)
    {
        foreach (Element3 item in items.tov())
        {
            Surface.trn().tov().xxl(item);
        }
    }

    internal void AddOffsetItems(ItemCollection3 items, double offsetX, double offsetY)
    {
        foreach (Element3 item in items.tov())
        {
            // The object returned here, not the source item, takes the offset and is added.
            Element3 copy = item.__nd4735e3a265e16eee03f5971();
            copy.__n6b86b273ff34fce19d6b804e(offsetX, offsetY);
            Surface.trn().tov().xxl(copy);
        }
    }

}
