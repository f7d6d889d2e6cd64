/// <summary>
/// Stream source over an in-memory byte array. Each OpenStream call returns a new MemoryStream over
/// the same array. A null array makes the source unavailable, with Length 0.
/// </summary>
internal class ByteArraySource2 : StreamSource
{
      private readonly byte[] data;
      public ByteArraySource2(byte[] data)
      {
            this.data = data;
      }
      [System.Runtime.CompilerServices.SpecialName]
      public byte[] Data()
      {
            return this.data;
      }
      public override System.IO.Stream OpenStream()
      {
            return new System.IO.MemoryStream(this.Data());
      }
      public override long Length()
      {
            if (!this.IsAvailable())
            {
                  return 0;
            }
            return this.Data().Length;
      }
      public override bool IsAvailable()
      {
            return this.Data() != null;
      }
}
