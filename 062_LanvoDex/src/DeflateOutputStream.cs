using System.IO;

#pragma warning disable 1591

internal partial class DeflateOutputStream : StreamWrapper
	{
		private readonly DeflaterStream deflater;

		internal DeflateOutputStream(Stream stream)
			: base(stream) => this.deflater = new DeflaterStream(this.innerStream, LanvoDex.General.Paper.Base.Zip.CompressionMode.Compress);

		public override void Write(byte[] buffer, int offset, int count)
		{
			this.deflater.Write(buffer, offset, count);
			this.deflater.Flush();
			this.deflater.FlushPending();
		}
	}
