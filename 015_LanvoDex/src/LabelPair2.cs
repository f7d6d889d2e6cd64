/// <summary>
/// Provides five fixed type/sub-type string pairs, built once by the static constructor and reached
/// from outside only through static properties; Label returns the type and Code the sub-type. Four
/// pairs share the type Sig, with sub-types adbe.pkcs7.detached, adbe.pkcs7.sha1,
/// adbe.x509.rsa_sha1 and, for Unnamed, an empty string; Relaxed pairs DocTimeStamp with
/// ETSI.RFC3161, names used in PDF signature dictionaries. The private and protected constructors
/// leave other code with these instances or subclasses.
/// </summary>
internal class LabelPair2
{
    #region MEMBERS

    private string subType;
    private string type;

    private static readonly LabelPair2 basic;
    private static readonly LabelPair2 extended;
    private static readonly LabelPair2 strict;
    private static readonly LabelPair2 relaxed;
    private static readonly LabelPair2 unnamed;
    #endregion

    #region CONSTRUCTORS

    private LabelPair2()
    {
    }

    protected LabelPair2(string type, string subType)
    {
        this.type = type;
        this.subType = subType;
    }
    #endregion

    #region ACCESSORS

    internal static LabelPair2 Basic
    {
        get
        {
            return basic;
        }
    }

    internal static LabelPair2 Extended
    {
        get
        {
            return extended;
        }
    }

    internal static LabelPair2 Strict
    {
        get
        {
            return strict;
        }
    }

    internal static LabelPair2 Relaxed
    {
        get
        {
            return relaxed;
        }
    }

    internal static LabelPair2 Unnamed
    {
        get
        {
            return unnamed;
        }
    }

    internal string Label
    {
        get
        {
            return type;
        }
    }

    internal string Code
    {
        get
        {
            return subType;
        }
    }

    #endregion

    static LabelPair2()
    {
        basic = new LabelPair2("Sig", "adbe.pkcs7.detached");
        extended = new LabelPair2("Sig", "adbe.pkcs7.sha1");
        strict = new LabelPair2("Sig", "adbe.x509.rsa_sha1");
        relaxed = new LabelPair2("DocTimeStamp", "ETSI.RFC3161");
        unnamed = new LabelPair2("Sig", string.Empty);
    }
}
