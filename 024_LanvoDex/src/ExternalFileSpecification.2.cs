/// <summary>
/// Holds a file name whose form depends on the path type: Absolute names are expanded with
/// Path.GetFullPath, Relative names are kept as given, and any other type leaves the stored name
/// unchanged, which is empty after construction. The constructor sets pathType before assigning
/// FileName because the setter reads it. Null or empty names throw. Save formats the name, asking
/// for conversion only when the type is Relative, and stores it in the Dictionary as a PdfString.
/// </summary>
class ExternalFileSpecification : LanvoDex.General.PdfFileSpecificationBase
{
  private string fileName;
  private LanvoDex.Actions.PdfFilePathType pathType;

  public ExternalFileSpecification( string fileName, LanvoDex.Actions.PdfFilePathType pathType )
    : base(fileName)
  {
    this.fileName = string.Empty;
    this.pathType = pathType;
    FileName = fileName;
  }

  public override string FileName
  {
    get
    {
      return this.fileName;
    }
    set
    {
      int nStrId = 5;
      if (value == null)
        throw new System.ArgumentNullException(LanvoDex.Annotations.Pdf3DActivation.b("", nStrId));
      if (value.Length == 0)
        throw new System.ArgumentException(LanvoDex.Annotations.Pdf3DActivation.b("", nStrId));
      if (this.pathType == LanvoDex.Actions.PdfFilePathType.Absolute)
        this.fileName = System.IO.Path.GetFullPath(value);
      else if (this.pathType == LanvoDex.Actions.PdfFilePathType.Relative)
        this.fileName = value;
    }
  }

  protected override void Save()
  {
    int nameKey = 1;
    bool bCovert = this.pathType == LanvoDex.Actions.PdfFilePathType.Relative;
    string s = this.FormatFileName(this.FileName, bCovert);
    this.Dictionary.bsk(LanvoDex.Annotations.Pdf3DActivation.b("", nameKey), (PdfObject) new PdfString(s));
  }
}
