  /// <summary>
  /// Checks a count from the media context against thm(). A negative thm() fails construction and
  /// reports A_1. Zero matches any wyq() above zero; any other value needs exact equality.
  /// </summary>
  internal class CountCondition : CountConditionBase, IMediaCondition
  {
    public CountCondition(ComponentValue A_0, ComponentValue A_1)
      : base(A_0, A_1)
    {
      if (this.thm() < 0)
        throw new CssParseException(A_1);
    }

    public CountCondition(ComponentValue A_0)
      : base(A_0, 0)
    {
    }

    public override bool __n5feceb66ffc86f38d952786c(LayoutContext2 A_0)
    {
      if (this.thm() == 0)
        return A_0.wyh().wyq() > this.thm();
      return A_0.wyh().wyq() == this.thm();
    }
  }
