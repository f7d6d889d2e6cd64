/// <summary>
/// Turns two sets of flat number pairs into groups of segments and answers queries against them.
/// The constructor builds one FontTables per input row, adding a RangeSnapper for each pair in the
/// first set and a PolynomialTerm for each pair in the second. Contains and Clamp scan the first
/// groups and then the second, stopping at the first segment whose __n5feceb66ffc86f38d952786c
/// check accepts the value.
/// </summary>
internal class SegmentPairBuilder : IDoubleCalculator
{
    private FontTables[] firstGroups; 
    private FontTables[] secondGroups;
    
    public SegmentPairBuilder(double[][] firstRanges, double[][] secondRanges)
    {
        this.firstGroups = new FontTables[firstRanges.Length]; 
        this.secondGroups = new FontTables[secondRanges.Length]; 
        for (int i = 0; i < firstRanges.Length; i++) 
        {
            this.firstGroups[i] = new FontTables(); 
            // Rows are read two values at a time, so each row needs an even length, or j + 1
            // throws IndexOutOfRangeException; for example, {0, 10, 20, 30} adds the two segments
            // (0, 10) and (20, 30).
            for (int j = 0; j < firstRanges[i].Length; j += 2) 
            {
                this.firstGroups[i].xxm(new RangeSnapper(firstRanges[i][j], firstRanges[i][j + 1])); 
            }
        }
        for (int i = 0; i < secondRanges.Length; i++) 
        {
            this.secondGroups[i] = new FontTables(); 
            for (int j = 0; j < secondRanges[i].Length; j += 2) 
            {
                this.secondGroups[i].xxm(new PolynomialTerm(secondRanges[i][j], secondRanges[i][j + 1])); 
            }
        }
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public FontTables[] FirstGroups() 
    {
        return this.firstGroups; 
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public FontTables[] SecondGroups() 
    {
        return this.secondGroups; 
    }

    public bool Contains(double value)
    {
        foreach (FontTables group in this.firstGroups)
        {
            foreach (RangeSnapper segment in group)
            {
                if (segment.__n5feceb66ffc86f38d952786c(value))
                {
                    return true;
                }
            }
        }
        foreach (FontTables group in this.secondGroups)
        {
            foreach (RangeSnapper segment in group)
            {
                if (segment.__n5feceb66ffc86f38d952786c(value))
                {
                    return true;
                }
            }
        }
        return false;
    }
    
    public double Clamp(double value)
        {
            // Search order settles ties: a value accepted by segments in both sets is clamped by
            // the first-set segment.
            foreach (FontTables group in this.firstGroups) 
            {
                foreach (RangeSnapper segment in group) 
                {
                    if (segment.__n5feceb66ffc86f38d952786c(value)) 
                    {
                        return segment.Clamp(value); 
                    }
                }
            }
            foreach (FontTables group in this.secondGroups) 
            {
                foreach (RangeSnapper segment in group) 
                {
                    if (segment.__n5feceb66ffc86f38d952786c(value)) 
                    {
                        return segment.Clamp(value); 
                    }
                }
            }
            
            // No segment accepted the value, so it is returned unchanged.
            return value; 
        }

    
} 
