  /// <summary>
  /// Replaces the equality test with lfq().jce() being greater than or equal to the Width of wyf()
  /// in A_0.
  /// </summary>
  internal class WidthAtLeastCondition : WidthEqualsCondition
  {
    public WidthAtLeastCondition(ComponentValue A_0, ComponentValue A_1)
      : base(A_0, A_1)
    {
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutContext2 A_0)
    {
      return this.lfq().jce() >= A_0.wyf().Width;
    }
  }
