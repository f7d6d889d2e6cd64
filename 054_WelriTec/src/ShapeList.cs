internal class ShapeList : global::System.Collections.Generic.List<Spire.CompoundFile.Doc.ShapeRegion>
{
    public void SortShapes()
    {
        if (Count == 0)
        {
            return;
        }
        for (int i = Count - 1; i >= 0; i--)
        {
            for (int j = i - 1; j >= 0; j--)
            {
                Spire.CompoundFile.Doc.ShapeRegion x = base[i];
                Spire.CompoundFile.Doc.ShapeRegion y = base[j];
                if (x.CompareTo(y) < 0)
                {
                    Swap(ref x, ref y);
                    base[i] = x;
                    base[j] = y;
                }
            }
        }
    }

    public void Swap(ref Spire.CompoundFile.Doc.ShapeRegion first, ref Spire.CompoundFile.Doc.ShapeRegion second)
    {
        Spire.CompoundFile.Doc.ShapeRegion temp = first;
        first = second;
        second = temp;
    }
}
