/// <summary>
/// Fixed product identity strings: name, short and full version, about text, website, support
/// contacts, and the names of a License section with registration name and key entries.
/// </summary>
internal class ProductInfo
{
    /// <summary>
    /// 控件名
    /// </summary>
    internal const string ProductName = "WelriTec";

    internal const string ProductShortVersion = "3.1";

    internal const string ProductVersion = "11.56.0.0";

    internal const string AboutText = "(About WelriTec)";

    /// <summary>
    /// 地址
    /// </summary>
    internal const string WebsiteUrl = "http://www.e-norsavex.example";

    /// <summary>
    /// 邮件联系
    /// </summary>
    internal const string SupportEmail = "support@e-norsavex.example";

    /// <summary>
    /// Same address as SupportEmail, written in mailto form.
    /// </summary>
    internal const string SupportMailto = "mailto:support@e-norsavex.example";

    internal const string LicenseSectionName = "License";

    internal const string RegNameKey = "RegName";

    internal const string RegKeyName = "RegKey";
}
