/*
 * Writes and reads picture records for a Word binary document. WriteBlips serializes each stored
 * blip record that has trailing data, and before each one it notes the table stream's position on
 * that record. It then writes whichever of the two slot records is present. LoadBlips seeks the
 * reader to offsets taken from the current file table and reads each slot only when its size field
 * is positive.
 */
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;
using System;
using System.Collections;
using System.IO;

internal class BlipStore
{
  internal ObjectTable MainBlipSlot = (ObjectTable) null;
  internal sprṆ SecondaryBlipSlot = (sprṆ) null;
  internal ArrayList BlipRecords = new ArrayList();

  /// <summary>
  /// Wraps the blip in a one-item record list before writing it; only PNG and JPEG produce a blip,
  /// and any other type throws.
  /// </summary>
  private static void WriteBlip(sprᶇ A_0, BinaryWriter A_1)
  {
    RecordList records = new RecordList();
    sprᴙ record = new sprᴙ();
    spr᯳ blip = (spr᯳) null;
    switch (A_0.SecondaryShapeType())
    {
      case Msobliptype.MsoblipPng:
        blip = (spr᯳) new VersionedRecord();
        blip.ᜁ(A_0.TrailingData());
        blip.ᜀ(new byte[16]);
        blip.ᜂ((byte[]) null);
        blip.ᜈ().ᜀ((short) 1760);
        ((VersionedRecord) blip).ᜀ((short) 255);
        break;
      case Msobliptype.MsoblipJpeg:
        blip = (spr᯳) new ActionBase();
        blip.ᜁ(A_0.TrailingData());
        blip.ᜀ(new byte[16]);
        blip.ᜂ((byte[]) null);
        blip.ᜈ().ᜀ((short) 1130);
        ((ActionBase) blip).ᜀ((short) 255);
        break;
    }
    if (blip == null)
      throw new Exception(string.Format("PicBlip is null with msoblipType is {0}", (object) A_0.SecondaryShapeType()));
    record.ᜀ((spr័) blip);
    records.Items().Add((object) record);
    records.ᜉ(A_1);
  }

  public void WriteBlips(sprờ A_0)
  {
    foreach (sprᶇ blipRecord in this.BlipRecords)
    {
      if (blipRecord.TrailingData() != null)
      {
        // The position is taken before the blip is written, so the record holds the offset where
        // its blip data begins.
        blipRecord.Flags(A_0.TableWriter().BaseStream.Position);
        BlipStore.WriteBlip(blipRecord, A_0.TableWriter());
      }
    }
    if (this.MainBlipSlot != null)
      A_0.WriteRecord((spr័) this.MainBlipSlot);
    if (this.SecondaryBlipSlot == null)
      return;
    A_0.WriteRecord((spr័) this.SecondaryBlipSlot);
  }

  public void LoadBlips(sprờ A_0)
  {
    // A zero or negative size leaves the main slot null, and WriteBlips then skips it.
    if (A_0.CurrentFileTable().ᝬ > 0L)
    {
      A_0.WordReader().BaseStream.Seek(A_0.CurrentFileTable().ᝫ, SeekOrigin.Begin);
      this.MainBlipSlot = new ObjectTable(A_0.CurrentFileTable().ᝬ);
      this.MainBlipSlot.ᜉ(A_0.WordReader());
    }
    if (A_0.CurrentFileTable().ក <= 0L)
      return;
    A_0.WordReader().BaseStream.Seek(A_0.CurrentFileTable().jde, SeekOrigin.Begin);
    this.SecondaryBlipSlot = new sprṆ();
    this.SecondaryBlipSlot.ᜉ(A_0.WordReader());
  }
}
