/// <summary>
/// Returns labels from CounterStyle().ᜊ() in turn, ignoring the value passed, and starts again at
/// the first after the last.
/// </summary>
internal class ItemLabelProvider : CounterStyleFormatter
{
    private int index;

    public ItemLabelProvider(CounterContext context)
      : base(context)
    {
    }

    public override string Format(int value)
    {
      if (CounterStyle().ᜊ().Count == 0)
        return string.Empty;
      string label = CounterStyle().ᜊ()[index];
      index++;
      // With three labels, calls return items 0, 1, 2, then 0 again.
      if (index == CounterStyle().ᜊ().Count)
        index = 0;
      return label;
    }
}
