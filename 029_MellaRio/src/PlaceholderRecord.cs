/// <summary>
/// Tagged 425; ClearPayload sets the size to 87 and an empty payload.
/// </summary>
internal class PlaceholderRecord : PacketBase
{
  internal PlaceholderRecord()
  {
    this.Tag(425);
  }

  internal void ClearPayload()
  {
    this.Size(87);
    this.data = new byte[0];
  }
}
