/// <summary>
/// Parses a nested element into four parts. The version comes from child 0, and child 1 holds a
/// name, an algorithm sequence and a parameter byte array, in that order. All four are read once in
/// the constructor, so the properties only return stored values.
/// </summary>
internal class AuthenticatedSafe : Asn1Element {
    private int version;
    private string name;
    private Asn1Sequence algorithm;
    private byte[] parameters;

    public int Version
    {
        get
        {
            return version;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
    }

    public Asn1Sequence Algorithm
    {
        get
        {
            return algorithm;
        }
    }

    public byte[] Parameters
    {
        get
        {
            return parameters;
        }
    }

    public AuthenticatedSafe(Asn1Element element)
        : base(element)
    {
        // Only the first content byte is read, so a multi-byte version is cut to its leading byte
        // and empty content throws.
        version = element.klr(0).klm()[0];
        Asn1Element content = element.klr(1);
        name = content.klr(0).kly();
        algorithm = new Asn1Sequence(content.klr(1));
        parameters = content.klr(2).klm();
    }
}
