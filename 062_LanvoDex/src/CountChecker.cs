/// <summary>
/// Answers whether the wrapped operand stack holds any items, at least two, or at least a given
/// count.
/// </summary>
internal class CountChecker
{
  private OperandStack stack;

  public CountChecker(OperandStack stack)
  {
    this.stack = stack;
  }

  public bool HasAny()
  {
    return stack.Count() > 0;
  }

  public bool HasMultiple()
  {
    return HasAtLeast(2);
  }

  public bool HasAtLeast(int count)
  {
    return stack.Count() >= count;
  }
}
