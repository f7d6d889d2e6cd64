internal class Accumulator2D 
{
    public static long[] ArctanTable = { 4157273, 2949120, 1740967, 919879, 466945,  
                          234379, 117304, 58666, 29335, 14668, 7334, 3667, 1833,  
                          917, 458, 229, 115, 57, 29, 14,7, 4, 2, 1 };
    public long X;
    public long Y;
    public Accumulator2D()
    {    
        X = 0;
        Y = 0;
    }
    public void Accumulate(BoundingBox box)
    {
        if (box == null)
        {
            return;
        }
        long newX = FixedMath.MultiplyFixed(X, box.XMin) + FixedMath.MultiplyFixed(Y, box.YMin);
        long newY = FixedMath.MultiplyFixed(X, box.XMax) + FixedMath.MultiplyFixed(Y, box.YMax);
        X = newX;
        Y = newY;
    }
}
