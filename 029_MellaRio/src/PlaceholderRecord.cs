internal class PlaceholderRecord : PacketBase
{
  internal PlaceholderRecord()
  {
    this.Tag((short) 425);
  }

  internal void ClearPayload()
  {
    this.Size((short) 87);
    this.data = new byte[0];
  }
}
