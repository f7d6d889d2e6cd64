/*
 * Partial sprួ implementation whose parameterless constructor simply chains to this(true).
 */
#pragma warning disable RCS1139
#pragma warning disable RCS1036
#pragma warning disable CS1591

internal partial class DefaultSettings : sprួ
{
    #region Constructors (1) 

    public DefaultSettings()
        : this(true)
    {
    }

    #endregion 
}
