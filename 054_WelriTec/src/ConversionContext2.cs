/// <summary>
/// Holds the settings for one conversion: file format, file name, base location, encoding,
/// converter options, an enabled flag and the document. Each value has a plain get and set method
/// pair with no checks, so null or any other value is stored exactly as given. Duplicate makes a
/// second holder with the same values.
/// </summary>
internal class ConversionContext2
{
  public ConversionContext2() {
  }

  /// <summary>
  /// Only the file name is set here; the format keeps its Auto default and every other field stays
  /// null or false.
  /// </summary>
  public ConversionContext2(string fileName) {
    this.fileName = fileName;
  }

  /// <summary>
  /// A format passed here replaces the Auto default of the field.
  /// </summary>
  public ConversionContext2(WelriTec.FileFormat fileFormat, string fileName, string baseLocation) {
    this.fileFormat = fileFormat;
    this.fileName = fileName;
    this.baseLocation = baseLocation;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public WelriTec.Document GetDocument() {
    return this.document;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void SetDocument(WelriTec.Document value) {
    this.document = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public WelriTec.FileFormat GetFileFormat() {
    return this.fileFormat;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void SetFileFormat(WelriTec.FileFormat value) {
    this.fileFormat = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public string GetFileName() {
    return this.fileName;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void SetFileName(string value) {
    this.fileName = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public string GetBaseLocation() {
    return this.baseLocation;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void SetBaseLocation(string value) {
    this.baseLocation = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public System.Text.Encoding GetEncoding() {
    return this.encoding;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void SetEncoding(System.Text.Encoding value) {
    this.encoding = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public ConverterOptions GetConversionSettings() {
    return this.conversionSettings;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void SetConversionSettings(ConverterOptions value) {
    this.conversionSettings = value;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public bool GetIsEnabled() {
    return this.isEnabled;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public void SetIsEnabled(bool value) {
    this.isEnabled = value;
  }

  /// <summary>
  /// Auto is the starting value for both constructors that take no format.
  /// </summary>
  private WelriTec.FileFormat fileFormat = WelriTec.FileFormat.Auto;

  private string fileName;

  private string baseLocation;

  private System.Text.Encoding encoding;

  private ConverterOptions conversionSettings;

  /// <summary>
  /// Starts false, since no constructor sets it.
  /// </summary>
  private bool isEnabled;

  private WelriTec.Document document;

  /// <summary>
  /// MemberwiseClone copies field values only, so the copy shares the same Document, Encoding and
  /// ConverterOptions instances and a change inside one of those objects shows in both contexts.
  /// Calling a setter on the copy leaves the original untouched.
  /// </summary>
  internal ConversionContext2 Duplicate() {
    return (ConversionContext2)this.MemberwiseClone();
  }
}
