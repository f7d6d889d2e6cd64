/*
 * Operand stack that keeps reals, ints and names in separate arrays, each with its own top index,
 * plus a types array with one entry per overall stack position. A push appends to the matching
 * value array and records its type at the next overall position. A pop lowers the overall top and
 * one value array's top. PopNumber uses the top type to choose between the int and real pops.
 * Reset empties the stack by resetting indices without clearing the arrays.
 */
using LanvoDex.General.Paper.Font.PostScript.Objects;
using System;

internal partial class OperandStack {
  private double[] reals;
  private int realTop;
  private int[] ints;
  private int intTop;
  private string[] names;
  private int nameTop;
  private PSObjectTypeEnum[] types;
  private int top;

  public OperandStack() {
    this.names = new string[10];
    this.reals = new double[100];
    this.ints = new int[100];
    this.types = new PSObjectTypeEnum[100];
    this.Reset();
  }

  /// <summary>
  /// An empty stack, with top at -1, counts 0.
  /// </summary>
  public int Count() {
    return this.top + 1;
  }

  public void Reset() {
    this.realTop = -1;
    this.intTop = -1;
    this.nameTop = -1;
    this.top = -1;
  }

  public void PushReal(double A_0) {
    this.EnsureRealCapacity();
    ++this.top;
    ++this.realTop;
    this.reals[this.realTop] = A_0;
    this.types[this.top] = PSObjectTypeEnum.Real;
  }

  /// <summary>
  /// On an empty stack this reads index -1 and throws.
  /// </summary>
  public PSObjectTypeEnum PeekType() {
    return this.types[this.top];
  }

  /// <summary>
  /// The offset counts down from the top. Any position of 0 or below throws; for example, with
  /// three entries (top 2), offset 1 returns the middle type and offset 2 throws.
  /// </summary>
  public PSObjectTypeEnum PeekTypeAt(int A_0) {
    if (this.top - A_0 <= 0)
      throw new IndexOutOfRangeException();
    return this.types[this.top - A_0];
  }

  /// <summary>
  /// Any type other than Int or Real raises a ParseException.
  /// </summary>
  public double PopNumber() {
    switch (this.PeekType()) {
      case PSObjectTypeEnum.Int:
        return this.PopInt();
      case PSObjectTypeEnum.Real:
        return this.PopReal();
      default:
        throw new ParseException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
    }
  }

  public int PopInt() {
    --this.top;
    return this.ints[this.nameTop--];
  }

  public double PopReal() {
    --this.top;
    return this.reals[this.realTop--];
  }

  public string PopName() {
    --this.top;
    return this.names[this.nameTop--];
  }

  /// <summary>
  /// Doubles the real array until one more value fits. With 100 slots, the push that would store
  /// the 101st real grows the array to 200. It then extends the types array to the same length.
  /// </summary>
  private void EnsureRealCapacity() {
    while (this.realTop + 1 >= this.reals.Length) {
      double[] numArray = new double[this.reals.Length * 2];
      for (int index = 0; index < this.reals.Length; ++index)
        numArray[index] = this.reals[index];
      this.reals = numArray;
      this.EnsureTypeCapacity(this.reals.Length);
    }
  }

  private void EnsureTypeCapacity(int A_0) {
    if (A_0 <= this.types.Length)
      return;
    PSObjectTypeEnum[] psObjectTypeEnumArray = new PSObjectTypeEnum[A_0];
    for (int index = 0; index < this.types.Length; ++index)
      psObjectTypeEnumArray[index] = this.types[index];
    this.types = psObjectTypeEnumArray;
  }
}
