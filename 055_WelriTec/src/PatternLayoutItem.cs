internal partial class PatternLayoutItem : sprℬ
{
    private const float DefaultSize = 16f;

    private System.Text.RegularExpressions.Regex pattern;

    private fi attachedData;

    public PatternLayoutItem(sprℒ context, bo options) : base(context, options)
    {
        // The regular expression is built once per instance from the string that BookmarkStart.b
        // returns.
        pattern = new System.Text.RegularExpressions.Regex(WelriTec.BookmarkStart.b("", 1));
    }

    public sprℒ Context
    {
        // The inherited ejz value is cast with "as", so this returns null when ejz is not a sprℒ.
        get { return ejz as sprℒ; }
    }

    internal fi AttachedData
    {
        get { return attachedData; }
        set { attachedData = value; }
    }
}
