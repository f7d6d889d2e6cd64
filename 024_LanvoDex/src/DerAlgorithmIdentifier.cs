/*
 * Adds nothing to AlgorithmIdentifier: both constructors hand their arguments unchanged to the
 * matching base constructors.
 */
#region Using directives


#endregion

#pragma warning disable 1591

internal class DerAlgorithmIdentifier : AlgorithmIdentifier
{
    #region Public methods

    public DerAlgorithmIdentifier(string ber_oid_string, Asn1Element value)
        : base(ber_oid_string, value)
    {
    }

    #endregion

    #region Constructors
    public DerAlgorithmIdentifier(Asn1Element content)
        : base(content)
    {
    }
    #endregion
}
