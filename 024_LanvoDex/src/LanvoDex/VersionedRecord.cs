/*
 * Holds a Payload and a short version, reading or writing the payload through the Deserialize and
 * Serialize overrides only while the version is above zero.
 */
using System.IO;

namespace LanvoDex
{
 internal class VersionedRecord : FlagRecordBase, IVersioned
 {
  private short version;
  private Payload body;

  public Payload GetBody()
  {
   return this.body;
  }
  public void SetBody(Payload a_0)
  {
   this.body = a_0;
  }
  protected override void Deserialize(BinaryReader a_0)
  {
   // A version of zero or below skips the body, so both sides must agree on it.
   if (this.version > 0)
   {
    this.body.__n5feceb66ffc86f38d952786c(a_0);
   }
  }
  protected override void Serialize(BinaryWriter a_0)
  {
   if (this.version > 0)
   {
    this.body.__n353767b239099863e13ca954(a_0);
   }
  }
  public void __n5feceb66ffc86f38d952786c(short a_0)
  {
   this.version = a_0;
  }
  public VersionedRecord()
  {
   // Starts at 1, so a new record streams its payload unless __n5feceb66ffc86f38d952786c sets it
   // to zero or below.
   this.version = 1;
   this.body = new Payload();
  }
 }
}
