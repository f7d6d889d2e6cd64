/// <summary>
/// Wraps an ASN.1 SEQUENCE (tag 48) holding an object identifier and one parameter value. One
/// constructor builds both children from an OID string and a value, the other wraps an existing
/// object, and both then cache the OID and the second child.
/// </summary>
internal class AlgorithmIdentifier : Asn1Object
{
    /// <summary>
    /// 属性标记OID
    /// </summary>
    private string oid;

    /// <summary>
    /// 属性值
    /// </summary>
    private Asn1Object parameters;

    /// <summary>
    /// 获取属性标记OID（字符串形式）。
    /// </summary>
    public string RawOid
    {
        get
        {
            return oid;
        }
    }

    public string Oid
    {
        get
        {
            // Runs the stored OID through ObjectIdentifiers.lhj on every read.
            return ObjectIdentifiers.lhj(oid);
        }
    }

    /// <summary>
    /// 获取属性值
    /// </summary>
    public Asn1Object Parameters
    {
        get
        {
            return parameters;
        }
    }

    public AlgorithmIdentifier(string objectId, Asn1Object value)
    {
        this.tag = 48;
        this.AddChild(new Asn1Object(LanvoDex.Security.ASN1Tag.OBJECT_IDENTIFIER, ObjectIdentifiers.lhk(objectId)));
        this.AddChild(value);
        // Read back from the child just added, so oid holds what GetObjectIdentifier returns, not
        // objectId as passed.
        oid = this.GetChild(0).GetObjectIdentifier();
        parameters = this.GetChild(1);
    }

    /// <summary>
    /// Expects source to have at least two children, the first an OBJECT IDENTIFIER.
    /// </summary>
    public AlgorithmIdentifier(Asn1Object source) : base(source)
    {
        oid = this.GetChild(0).GetObjectIdentifier();
        parameters = this.GetChild(1);
    }
}
internal class EncryptionAlgorithmId : AlgorithmIdentifier
{
    public EncryptionAlgorithmId(string objectId, Asn1Object value) : base(objectId, value)
    {
    }

    public EncryptionAlgorithmId(Asn1Object source) : base(source)
    {
    }
}
