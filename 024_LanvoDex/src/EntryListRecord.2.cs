/*
 * Record whose entries are BlipContainer objects; reading only checks the header, while
 * serializing writes every entry to a scratch stream to measure its size and counts entries
 * including nested chains.
 */
using System;
using System.IO;

internal class EntryListRecord : EntryBase
{
  public static KeyValueSet CreateHeader()
  {
    KeyValueSet header = new KeyValueSet();
    header.SetAltShort((short) 15);
    header.SetInt(61441);
    return header;
  }

  protected override void Read(BinaryReader br)
  {
    int nPos = 15;
    if (!KeyValueSet.ReadFrom(EntryListRecord.CreateHeader(), br))
      throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", nPos));
  }

  /// <summary>
  /// Adds one for each container in a chain that follows BlipRecord child headers; for example, a
  /// container holding a BlipRecord whose child header holds a non-BlipRecord entry adds 2.
  /// </summary>
  private void CountNested(ref short count, BlipContainer container)
  {
    BlipContainer current = container;
    do
    {
      ++count;
      BlipRecord blip = current.wec() as BlipRecord;
      if (blip == null)
        return;
      current = blip.ChildHeader();
    }
    while (current != null);
  }

  protected override ClientData Serialize()
  {
    ClientData clientData = EntryListRecord.CreateHeader().BuildKey();
    BinaryWriter binaryWriter = new BinaryWriter((Stream) new MemoryStream());
    short shID = 0;
    foreach (BlipContainer blipContainer in this.nzu())
    {
      this.CountNested(ref shID, blipContainer);
      blipContainer.__n06de973bb45531d52cdbd483(binaryWriter);
    }
    // Only the byte count of the scratch stream is stored, not its bytes.
    clientData.ykl(binaryWriter.BaseStream.Length);
    clientData.ykl(shID);
    binaryWriter.Close();
    return clientData;
  }

  protected override RecordBase CreateEntry()
  {
    return (RecordBase) new BlipContainer();
  }
}
