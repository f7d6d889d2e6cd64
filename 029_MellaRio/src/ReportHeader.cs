/// <summary>
/// Holds a caption and a footer as plain text fields, with no behaviour.
/// </summary>
internal class ReportHeader
{
    internal string Caption;

    internal string Footer;
}
