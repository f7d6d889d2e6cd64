/*
 * Holds one path segment as a type, an escape kind and a value, packed into a single 16-bit word
 * for Read and Write.
 */
using System.IO;

internal partial class PathSegment : RecordBase
{
  private PathSegment.Msopathtype pathType;
  private PathSegment.Msopathescape escapeType;
  private int value;

  public PathSegment.Msopathtype PathType()
  {
    return this.pathType;
  }

  public void PathType(PathSegment.Msopathtype value)
  {
    this.pathType = value;
  }

  public PathSegment.Msopathescape EscapeType()
  {
    return this.escapeType;
  }

  public void EscapeType(PathSegment.Msopathescape value)
  {
    this.escapeType = value;
  }

  public int Value()
  {
    return this.value;
  }

  public void Value(int value)
  {
    this.value = value;
  }

  internal PathSegment()
  {
  }

  /// <summary>
  /// Leaves the escape kind at its default, which Write only uses for escape types.
  /// </summary>
  internal PathSegment(PathSegment.Msopathtype A_0, int A_1)
  {
    this.pathType = A_0;
    this.value = A_1;
  }

  internal PathSegment(PathSegment.Msopathtype A_0, PathSegment.Msopathescape A_1, int A_2)
  {
    this.pathType = A_0;
    this.escapeType = A_1;
    this.value = A_2;
  }

  protected override void Read(BinaryReader br)
  {
    // The top 3 bits hold the type; escape types put the escape kind in bits 8-12 and the value in
    // bits 0-7, while other types use bits 0-12 for the value.
    int num = br.ReadUInt16();
    this.PathType((PathSegment.Msopathtype) (num >> 13 & 7));
    // For example, low 13 bits of 0x0123 give escape kind 1 and value 35 under an escape type, or
    // value 291 otherwise.
    if (this.PathType() == PathSegment.Msopathtype.msopathClientEscape || this.PathType() == PathSegment.Msopathtype.msopathEscape)
    {
      this.EscapeType((PathSegment.Msopathescape) (num >> 8 & 31));
      this.Value(num & 255);
    }
    else
      this.Value(num & 8191);
  }

  protected override void Write(BinaryWriter bw)
  {
    ushort num1;
    if (this.PathType() == PathSegment.Msopathtype.msopathClientEscape || this.PathType() == PathSegment.Msopathtype.msopathEscape)
      num1 = (ushort) ((int) this.PathType() << 13 | (int) this.EscapeType() << 8 | this.Value());
    else
      num1 = (ushort) ((int) this.PathType() << 13 | this.Value());
    bw.Write(num1);
  }
}
