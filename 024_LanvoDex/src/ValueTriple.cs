/// <summary>
/// Stores three float values, each read and written through a pair of same-named overloaded
/// methods, and hands itself to a Visitor through Accept.
/// </summary>
internal class ValueTriple : ValueBase
{
    private float primaryValue;
    private float secondaryValue;
    private float tertiaryValue;

    #region Constructors
    /// <summary>
    /// Starts all three values at zero, the same as the float fields' default.
    /// </summary>
    public ValueTriple()
    {
        PrimaryValue(0f);
        SecondaryValue(0f);
        TertiaryValue(0f);
    }
    
    public ValueTriple(float primary, float secondary, float tertiary)
    {
        PrimaryValue(primary);
        SecondaryValue(secondary);
        TertiaryValue(tertiary);
    }
    #endregion

    #region Properties
    public float PrimaryValue()
    {
        return primaryValue;
    }
    
    public void PrimaryValue(float value)
    {
        primaryValue = value;
    }

    public float SecondaryValue()
    {
        return secondaryValue;
    }

    public void SecondaryValue(float value)
    {
        secondaryValue = value;
    }

    public float TertiaryValue()
    {
        return tertiaryValue;
    }

    public void TertiaryValue(float value)
    {
        tertiaryValue = value;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Passes itself typed as ValueTriple, so the Visit overload is picked for this type at compile
    /// time.
    /// </summary>
    public override void Accept(Visitor visitor)
    {
        visitor.Visit(this);
    }
    #endregion  
}
