/*
 * Holds a fixed line, column, depth and offset, which the constructor sets and four accessors
 * return. The offset is a long, so it can go beyond int range.
 */
#nullable disable
using System.Runtime.CompilerServices;

#nullable disable
internal class TextPosition
{
  private readonly int column;
  private readonly int depth;
  private readonly int line;
  private readonly long offset;

  public TextPosition(int line, int column, int depth, long offset)
  {
    this.line = line;
    this.column = column;
    this.depth = depth;
    this.offset = offset;
  }

  [SpecialName]
  public int Line() => this.line;

  [SpecialName]
  public int Column() => this.column;

  [SpecialName]
  public int Depth() => this.depth;

  [SpecialName]
  public long Offset() => this.offset;
}
