/// <summary>
/// Asn1Container subclass that adds nothing; both constructors forward their arguments unchanged to
/// the base.
/// </summary>
internal class ResourceWrapper : Asn1Container
  {
    public ResourceWrapper(string name, Asn1Object content)
      : base(name, content)
    {
    }

    public ResourceWrapper(Asn1Object content)
      : base(content)
    {
    }
  }
