/*
 * Passes the contents of Items to WriteBytes in order and wraps them under code 19.
 */
using System;
using System.Collections;
internal class ListRecord
{
  public ArrayList Items;
  public ListRecord()
  {
    this.Items = new ArrayList();
  }
  public Array Serialize()
  {
    BitWriter writer = new BitWriter();
    writer.WriteBytes(this.Items.ToArray());
    return BitWriter.EncodeVariableLength(19u, writer.Buffer);
  }
}
