/*
 * Parse error carrying position numbers; the three-argument constructor leaves offset at 0. The
 * parser passes a token's Start and End as line and column.
 */
using System;

internal class MessageException : Exception
{
  private int line;
  private int column;
  private int offset;

  public MessageException(string message, int line, int column)
    : base(message)
  {
    this.line = line;
    this.column = column;
  }

  public MessageException(string message, int line, int column, int offset)
    : base(message)
  {
    this.line = line;
    this.column = column;
    this.offset = offset;
  }

  public int Column()
  {
    return this.column;
  }

  public int Line()
  {
    return this.line;
  }

  public int Offset()
  {
    return this.offset;
  }
}
