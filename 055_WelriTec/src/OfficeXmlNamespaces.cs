#region XMLNamespces类
/// <summary>
/// XML命名空间的常量值
/// </summary>
/// <remarks>如果需要扩展一种XML格式，可以新增一些常量</remarks>
internal class OfficeXmlNamespaces
{
    /// <summary>
    /// The private constructor means no instance can be created from outside, so the class is used
    /// only through its constants.
    /// </summary>
    private OfficeXmlNamespaces() { }
    internal const string OfficeNamespace = "urn:schemas-microsoft-com:office:office";
    internal const string VmlNamespace = "urn:schemas-microsoft-com:vml";
    internal const string WordNamespace = "urn:schemas-microsoft-com:office:word";
    internal const string MathNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/math";
}
#endregion
