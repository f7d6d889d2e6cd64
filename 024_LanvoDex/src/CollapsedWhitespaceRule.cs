/// <summary>
/// Keeps a keyword index and break type beside the base area and line index, and formats them into
/// one StyleNodeItem together with the inherited line bounds.
/// </summary>
internal class CollapsedWhitespaceRule : StyleRuleBase
{
    private int keywordIndex;
    private int breakType;

    public CollapsedWhitespaceRule(GlyphIdMap area, int lineIndex, int keywordIndex, int types)
        : base(area, lineIndex)
    {
        this.keywordIndex = keywordIndex;
        this.breakType = types;
    }

    /// <summary>
    /// Returns true only when keywordIndex is 3 and breakType is 0.
    /// </summary>
    public override bool HasNoValue()
    {
        if (this.keywordIndex == 3)
        {
            return this.breakType == 0;
        }
        return false;
    }

    protected override StyleNode[] Format()
    {
        return new StyleNode[] { new StyleNodeItem(this.keywordIndex, this.breakType, this.lineBounds, this.lineIndex) };
    }
}
