/// <summary>
/// Holds six float values and formats them as A through F joined by commas, using current-culture
/// number formatting.
/// </summary>
internal struct MatrixValues
{
    #region Public Fields

    public float A;
    public float B;
    public float C;
    public float D;
    public float E;
    public float F;

    #endregion

    #region Public Methods

    public override string ToString()
    {
        return A + "," + B + "," + C + "," + D + "," + E + "," + F ;
    }

    #endregion
}
