/*
 * Serializes a group of six section blocks behind a fixed 16-bit marker: writing emits the marker
 * and then each block in order, and reading checks the marker and reads the blocks back in that
 * same order.
 */
using System.IO;
using LanvoDex.Actions;

class SectionGroup : RecordBase
{
  private SectionBlock firstBlock;
  private SectionBlock secondBlock;
  private SectionBlock thirdBlock;
  private SectionBlock fourthBlock;
  private SectionBlock fifthBlock;
  private SectionBlock sixthBlock;

  internal SectionBlock FirstBlock
  {
    get => this.firstBlock;
    set => this.firstBlock = value;
  }

  internal SectionBlock SecondBlock
  {
    get => this.secondBlock;
    set => this.secondBlock = value;
  }

  internal SectionBlock ThirdBlock
  {
    get => this.thirdBlock;
    set => this.thirdBlock = value;
  }

  internal SectionBlock FourthBlock
  {
    get => this.fourthBlock;
    set => this.fourthBlock = value;
  }

  internal SectionBlock FifthBlock
  {
    get => this.fifthBlock;
    set => this.fifthBlock = value;
  }

  internal SectionBlock SixthBlock
  {
    get => this.sixthBlock;
    set => this.sixthBlock = value;
  }

  /// <summary>
  /// A marker other than 24 throws before any block is read, leaving the blocks untouched.
  /// </summary>
  protected override void ReadFields(BinaryReader reader)
  {
    if (BinaryHelper.ReadShort(reader) != (short) 24)
      throw new System.Exception(PdfNamedAction.DecodeString("^Y_R\\", 9));
    this.FirstBlock.Read(reader);
    this.SecondBlock.Read(reader);
    this.ThirdBlock.Read(reader);
    this.FourthBlock.Read(reader);
    this.FifthBlock.Read(reader);
    this.SixthBlock.Read(reader);
  }

  protected override void WriteFields(BinaryWriter writer)
  {
    BinaryHelper.WriteShort(writer, (short) 24);
    this.FirstBlock.Write(writer);
    this.SecondBlock.Write(writer);
    this.ThirdBlock.Write(writer);
    this.FourthBlock.Write(writer);
    this.FifthBlock.Write(writer);
    this.SixthBlock.Write(writer);
  }

  /// <summary>
  /// All six blocks are allocated up front because ReadFields and WriteFields call into each one
  /// without a null check; assigning null to any block property makes both methods fail.
  /// </summary>
  public SectionGroup()
  {
    this.firstBlock = new SectionBlock();
    this.secondBlock = new SectionBlock();
    this.thirdBlock = new SectionBlock();
    this.fourthBlock = new SectionBlock();
    this.fifthBlock = new SectionBlock();
    this.sixthBlock = new SectionBlock();
  }
}
