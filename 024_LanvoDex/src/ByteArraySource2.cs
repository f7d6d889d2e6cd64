internal class ByteArraySource2 : ContentElement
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
      public override int GetLength()
      {
            if (!this.HasData())
            {
                  return 0;
            }
            return this.Data().Length;
      }
      public override bool HasData()
      {
            return this.Data() != null;
      }
}
