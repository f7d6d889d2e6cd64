/// <summary>
/// Holds small data classes: a context type with no members of its own, a pairing of text with its
/// format, and a binary tree node whose weights are summed from the leaves upward.
/// </summary>
internal class EmptyContext : ContextBase
{
}

internal class StyledText
{
    private string text;
    private TextFormat format;

    public string Text
    {
      get { return this.text; }
      set { this.text = value; }
    }

    public TextFormat Format
    {
      get { return this.format; }
      set { this.format = value; }
    }
}

internal class HuffmanNode
{
    public int Value;
    public HuffmanNode Left;
    public HuffmanNode Parent;
    public HuffmanNode Right;
    public int Depth;
    public long Weight;

    /// <summary>
    /// A node counts as a leaf when either child is missing, so a node with only one child is
    /// treated as a leaf.
    /// </summary>
    public bool IsLeaf
    {
      get
      {
        if (this.Left == null)
          return true;
        return this.Right == null;
      }
    }

    /// <summary>
    /// Recurses to the leaves first, so each internal node ends up with the sum of its children's
    /// weights; leaf weights stay as they were set.
    /// </summary>
    public void UpdateWeight()
    {
      if (this.IsLeaf)
        return;
      this.Left.UpdateWeight();
      this.Right.UpdateWeight();
      this.Weight = this.Left.Weight + this.Right.Weight;
    }

    public void SetLeft(HuffmanNode node)
    {
      this.Left = node;
      node.Parent = this;
    }

    public void SetRight(HuffmanNode node)
    {
      this.Right = node;
      node.Parent = this;
    }
}
