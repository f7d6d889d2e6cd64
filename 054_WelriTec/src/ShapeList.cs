internal class ShapeList : global::System.Collections.Generic.List<ShapeRegion>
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
                ShapeRegion x = base[i];
                ShapeRegion y = base[j];
                if (x.CompareTo(y) < 0)
                {
                    Swap(ref x, ref y);
                    base[i] = x;
                    base[j] = y;
                }
            }
        }
    }

    public void Swap(ref ShapeRegion first, ref ShapeRegion second)
    {
        ShapeRegion temp = first;
        first = second;
        second = temp;
    }
}
