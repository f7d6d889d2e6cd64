/// <summary>
/// Builds nine ParagraphSettings with Indent 0 to 8. Each node from index 1 is bound to the one
/// before it and copies that node's tabs. Node 0 is bound to a separate sentinel created after the
/// loop, so the chain ends at the sentinel. The named accessors return fixed positions. GetNode
/// accepts only 0 to 8 and throws an index exception outside that range.
/// </summary>
internal class NodeChain
{
    public NodeChain()
    {
        for (int i = 0; i < this.nodes.Length; i++)
        {
            this.nodes[i] = new ParagraphSettings();
            this.nodes[i].Indent = i;
            bool flag = i > 0;
            if (flag)
            {
                this.nodes[i].BindParagraph(this.nodes[i - 1]);
                this.nodes[i].Tabs.CopyFrom(this.nodes[i - 1].Tabs);
            }
        }

        this.sentinel = new ParagraphSettings();
        this.nodes[0].BindParagraph(this.sentinel);
        this.nodes[0].Tabs.CopyFrom(this.sentinel.Tabs);
    }

    public ParagraphSettings Sentinel()
    {
        return this.sentinel;
    }

    public ParagraphSettings Head()
    {
        return this.nodes[0];
    }

    public ParagraphSettings SecondNode()
    {
        return this.nodes[1];
    }

    public ParagraphSettings ThirdNode()
    {
        return this.nodes[2];
    }

    public ParagraphSettings FourthNode()
    {
        return this.nodes[3];
    }

    public ParagraphSettings FifthNode()
    {
        return this.nodes[4];
    }

    public ParagraphSettings SixthNode()
    {
        return this.nodes[5];
    }

    public ParagraphSettings SeventhNode()
    {
        return this.nodes[6];
    }

    public ParagraphSettings EighthNode()
    {
        return this.nodes[7];
    }

    public ParagraphSettings NinthNode()
    {
        return this.nodes[8];
    }

    public ParagraphSettings GetNode(int index)
    {
        return this.nodes[index];
    }

    private readonly ParagraphSettings sentinel;

    private readonly ParagraphSettings[] nodes = new ParagraphSettings[9];
}
