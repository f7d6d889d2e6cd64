using System;
using System.Text;
using System.IO;
using WelriTec.Core.Escher;
using WelriTec;
using WelriTec.Core.DataStreamParser.Escher;
using System.Drawing;
using System.Drawing.Imaging;

internal partial class PictureBlip : _Blip
{
	#region internal members
	internal override byte[] ImageBytes
	{
		get {
			if(ᜅ == null) {
				return null;
			} else {
				return ᜅ.ImageBytes;
			}
		}
		set {
			// Storing through the shared image list may return an existing record; the count is
			// lowered because this setter should not add an occurrence.
			ᜅ = base.ᜁ.Images.ᜂ(value);
			if(ᜅ != null) {
				ᜅ.OccurenceCount -= 1;
			}
		}
	}

	internal override WelriTec.ImageRecord Picture
	{
		get { return ᜅ; }
		set { ᜅ = value; }
	}
	
	#endregion
	
	#region Constructor
	
	internal PictureBlip(WelriTec.Document document) : base(document) {}
	/// <summary>
	/// Creates a blip holding the given image.
	/// </summary>
	/// <param name="imageRecord"></param>
	/// <param name="isPng"></param>
	/// <param name="document"></param>
	internal PictureBlip(WelriTec.ImageRecord imageRecord, bool isPng, WelriTec.Document document) : base(document)
	{
		if(isPng)
		{
			bfe().ᜀ(WelriTec.Core.Escher.MSOFBT.msofbtBlipPNG);
			bfe().ᜁ(0x06E0);
		}
		else
		{
			bfe().ᜀ(WelriTec.Core.Escher.MSOFBT.msofbtBlipJPEG);
			bfe().ᜁ(0x046A);
		}

		// A new picture gets a fresh Uid, and the second Uid mirrors it.
		base.Uid = Guid.NewGuid();
		Uid2 = this.Uid;
		this.ᜅ = imageRecord;
	}

	static PictureBlip()
	{
		ᜃ = new byte[2] {0x42, 0x4D};
		ᜄ = new byte[4] {0, 0, 0, 0};
	}
	#endregion
	
	#region Overrides
	protected override void ReadData(System.IO.Stream stream) {
		base.ᜀ(stream);
		stream.ReadByte();
		// The record length minus 16 bytes of Uid, 16 more when the second Uid is present, and 1
		// marker byte gives the picture size; a declared length of 1000 with one Uid leaves 983 bytes.
		long declared = (long)this.bfe().ᜄ() - 16 - (base.ᜄ() ? 16 : 0) - 1;
		// Rejects negative or oversized lengths, and lengths past the end of a seekable stream,
		// before allocating the buffer.
		if(declared < 0 || declared > int.MaxValue || (stream.CanSeek && declared > stream.Length - stream.Position)) {
			throw new InvalidDataException("Picture record length is out of range.");
		}
		int length = (int)declared;
		byte[] opt = new byte[length];
		// Reads until the buffer is full; a stream that ends early is rejected.
		int total = 0;
		while(total < length) {
			int n = stream.Read(opt, total, length - total);
			if(n <= 0) {
				throw new InvalidDataException("Picture record is truncated.");
			}
			total += n;
		}
		// Raw bitmap data has no file header, so one is prepended before storing.
		if(IsDib) {
			opt = ToBitmapFile(opt);
		}
		ᜅ = base.ᜁ.Images.ᜂ(opt);
	}
	protected override void WriteData(System.IO.Stream stream) {
		Guid temp = this.Uid;
		byte[] arr = temp.ToByteArray();
		stream.Write(arr, 0, arr.Length);
		// The second Uid is written only when the base reports it present, which must match how
		// the record length was counted.
		if(base.ᜄ()) {
			temp = this.Uid2;
			arr = temp.ToByteArray();
			stream.Write(arr, 0, arr.Length);
		}
		// Marker byte between the Uids and the picture data; ReadData skips it.
		stream.WriteByte(0xFF);
		stream.Write(this.ImageBytes, 0, this.ImageBytes.Length);
	}
	internal override EscherRecord Duplicate()
	{
		PictureBlip blipNew = new PictureBlip(base.ᜁ);
		if(this.ᜅ != null) {
			// The copy shares the same image record rather than cloning the bytes.
			blipNew.ᜅ = this.ᜅ;
		}
		blipNew.ᜀ(this.bfe().ᜆ());
		blipNew.Uid = new Guid(this.Uid.ToByteArray());
		blipNew.Uid2 = new Guid(this.Uid2.ToByteArray());
		((EscherRecord)blipNew).ᜁ = base.ᜁ;
		return blipNew;
	}

	internal override void Reset()
	{
		base.Reset();
		
	}
	#endregion

	#region Private members
	/// <summary>
	/// Builds the 14-byte bitmap file header: type, file size, reserved zero, and pixel data
	/// offset.
	/// </summary>
	private byte[] ToBitmapFile(byte[] data) {
		uint cbHeaderSize = BitConverter.ToUInt32(data, 0);
		uint colorsUsed = BitConverter.ToUInt32(data, 0x20);

		int length = data.Length + PictureBlip.ᜁ;
		MemoryStream buffer = new MemoryStream();
		byte[] arr = System.BitConverter.GetBytes(length);
		buffer.Write(PictureBlip.ᜃ, 0, PictureBlip.ᜃ.Length);//Bitmap File Type
		buffer.Write(arr, 0, arr.Length);//Bitmap File size	
		buffer.Write(PictureBlip.ᜄ, 0, PictureBlip.ᜄ.Length);//Reserved Field,which should always be set to 0
		
		// Pixel data follows the file header, the info header and the color table; a 40-byte
		// header with 256 colors gives 40 + 14 + 1024 = 1078.
		uint offBits = cbHeaderSize + 14 + colorsUsed * 4;
		arr = BitConverter.GetBytes(offBits); 
		buffer.Write(arr, 0, arr.Length);//Bitmap Data Offset

		buffer.Write(data, 0, data.Length);
		data = buffer.ToArray();
		buffer.Close();
		return data;	
	}

	#endregion

}
