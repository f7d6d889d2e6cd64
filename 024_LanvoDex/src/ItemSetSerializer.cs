/*
 * Writes and checks a set of SceneItem records. Deserialize rejects input whose header differs
 * from CreateDefaultHeader, and Serialize writes every item while counting the items reachable
 * through their chains.
 */
using System;
using System.IO;

internal class ItemSetSerializer : RecordBase
{
  public static CommandToken CreateDefaultHeader()
  {
    CommandToken header = new CommandToken();
    header.srs((short) 15);
    header.srs(61441);
    return header;
  }

  protected override void Deserialize(BinaryReader reader)
  {
    // A fresh default header is built for each comparison, and any mismatch throws.
    if (!CommandToken.srq(ItemSetSerializer.CreateDefaultHeader(), reader))
      throw new Exception("");
  }

  /// <summary>
  /// Adds one for item and one for each further item reached through BlipRecord.rdf(). For example,
  /// item linking to B, whose pyt() is not a BlipRecord, adds 2.
  /// </summary>
  private void CountChain(ref short count, SceneItem item)
  {
    SceneItem objectId = item;
    do
    {
      if (objectId.pyt() is BlipRecord)
      {
        ++count;
        objectId = (objectId.pyt() as BlipRecord).rdf();
      }
      else
      {
        ++count;
        break;
      }
    }
    while (objectId != null);
  }

  protected override FormatBlock Serialize()
  {
    FormatBlock block = ItemSetSerializer.CreateDefaultHeader().srs();
    BinaryWriter binaryWriter = new BinaryWriter((Stream) new MemoryStream());
    short count = 0;
    foreach (SceneItem item in this.pyp())
    {
      this.CountChain(ref count, item);
      item.__n353767b239099863e13ca954(binaryWriter);
    }
    // Both values are taken after all items are written; count is a short, so it cannot exceed
    // 32767.
    block.eqn(binaryWriter.BaseStream.Length);
    block.eqn(count);
    binaryWriter.Close();
    return block;
  }

  protected override RecordBase2 CreateItem() => new SceneItem();
}
