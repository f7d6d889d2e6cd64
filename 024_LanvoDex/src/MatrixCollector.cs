/// <summary>
/// Splits a flat stream of doubles passed to Accumulate into two jagged arrays, which First and
/// Second return. For each array, one value gives its row count. After that, each value is stored
/// at its absolute value, and a negative value ends the current row and resets the column. Values
/// that arrive after the second array's rows are used up are ignored. Finish sets the flag and
/// drops both arrays, while Reset only clears the flag.
/// </summary>
internal class MatrixCollector
{
    private bool finished;
    private double[][] first;
    private double[][] second;
    private int firstRemaining;
    private int secondRemaining;
    private int column;
    
    public MatrixCollector() 
    {
        this.finished = false; 
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public bool Finished() 
    {
        return this.finished; 
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public double[][] Second() 
    {
        return this.second; 
    }
    
    [System.Runtime.CompilerServices.SpecialName]
    public double[][] First() 
    {
        return this.first; 
    }
    
    public void Finish() 
    {
        this.finished = true; 
        this.first = null; 
        this.second = null; 
    }
    
    public void Reset() 
    {
        this.finished = false; 
    }
    
    public void Accumulate(double value) 
    {
        if (this.first == null) 
        {
            this.firstRemaining = (int)value; 
            this.first = new double[this.firstRemaining][]; 
        }
        else
        {
            if (this.firstRemaining > 0) 
            {
                // The row index is Length minus remaining: with 3 rows, remaining 3 writes row 0
                // and remaining 1 writes row 2.
                this.first[this.first.Length - this.firstRemaining][this.column] = System.Math.Abs(value); 
                if (value < 0d)
                {
                    this.firstRemaining--; 
                    this.column = 0;
                }
            }
            else
            {
                if (this.second == null) 
                {
                    // The (int) cast truncates toward zero, so 2.9 gives two rows.
                    this.secondRemaining = (int)value; 
                    this.second = new double[this.secondRemaining][]; 
                }
                else
                {
                    if (this.secondRemaining > 0) 
                    {
                        this.second[this.second.Length - this.secondRemaining][this.column] = System.Math.Abs(value); 
                        if (value < 0d)
                        {
                            this.secondRemaining--; 
                            this.column = 0;
                        }
                    }
                }
            }
        }
    }
} 
