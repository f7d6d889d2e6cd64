// The field half of the scan media feature 015 ScanTypeCondition.cs: the scan keyword its value token parsed to.
internal partial class ScanTypeCondition
{
    private LanvoDex.General.Paper.Css.ScanType scanType;
}
