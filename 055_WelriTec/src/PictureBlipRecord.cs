/// <summary>
/// Reads a picture record from a stream and can write pictures back out. Load reads the payload,
/// then a record header whose type, counted from 0xF018, picks a metafile or bitmap encoder; that
/// encoder decodes the image, which is exposed as Thumbnail. EncodeImage uses the metafile encoder
/// for Metafile pictures, written as EMF, and the bitmap encoder for anything else, written as PNG.
/// The encoder chosen last is kept in a field, so Release can free it along with the decoded image.
/// </summary>
internal class PictureBlipRecord : BinaryStreamHelper {
	private BlipPayload payload;

	private BitmapBlipEncoder bitmapEncoder;

	private System.Drawing.Image image;

	private BlipEncoder encoder;

	public PictureBlipRecord() {
		payload = new BlipPayload();
		bitmapEncoder = new BitmapBlipEncoder();
	}

	internal BlipPayload BlipPayload {
		get { return payload; }
		set { payload = value; }
	}

	public System.Drawing.Image Thumbnail {
		get { return image; }
	}

	public void Load(System.IO.Stream stream) {
		payload.Read(stream);
		RecordHeader header = new RecordHeader();
		header.Read(stream);
		bool hasExtraUid = false;
		// Subtracting 0xF018 from the record type gives the numeric blip type; for example, 0xF01A
		// gives 2.
		WelriTec.Core.Escher.MSOBlipType blipType = (WelriTec.Core.Escher.MSOBlipType)((int)header.RecordType - 0xF018);
		// Only these six types assign encoder. Any other type leaves the earlier encoder in place
		// for the Decode call below.
		switch (blipType)
		{
		case WelriTec.Core.Escher.MSOBlipType.msoblipEMF:
			// Each case sets hasExtraUid only when the header instance equals the one value listed
			// for that type. The flag is then passed to Decode.
			if (header.Instance == 0x3D5u)
			{
				hasExtraUid = true;
			}
			encoder = new MetafileBlipEncoder();
			break;
		case WelriTec.Core.Escher.MSOBlipType.msoblipWMF:
			if (header.Instance == 0x217u)
			{
				hasExtraUid = true;
			}
			encoder = new MetafileBlipEncoder();
			break;
		case WelriTec.Core.Escher.MSOBlipType.msoblipPICT:
			if (header.Instance == 0x543u)
			{
				hasExtraUid = true;
			}
			encoder = new MetafileBlipEncoder();
			break;
		case WelriTec.Core.Escher.MSOBlipType.msoblipJPEG:
			if (header.Instance == 0x46Bu)
			{
				hasExtraUid = true;
			}
			encoder = new BitmapBlipEncoder();
			break;
		case WelriTec.Core.Escher.MSOBlipType.msoblipPNG:
			if (header.Instance == 0x6E1u)
			{
				hasExtraUid = true;
			}
			encoder = new BitmapBlipEncoder();
			break;
		case WelriTec.Core.Escher.MSOBlipType.msoblipDIB:
			if (header.Instance == 0x7A9u)
			{
				hasExtraUid = true;
			}
			encoder = new BitmapBlipEncoder();
			break;
		}
		// Decode gets the header's length and the flag, and its result becomes Thumbnail.
		image = encoder.Decode(stream, (int)header.Length, hasExtraUid);
	}

	/// <summary>
	/// data goes to the encoder unchanged. The format written depends only on whether picture is a
	/// Metafile.
	/// </summary>
	internal void EncodeImage(System.IO.Stream stream, System.IO.MemoryStream buffer, byte[] data, System.Drawing.Image picture) {
		System.Drawing.Imaging.Metafile metafile = picture as System.Drawing.Imaging.Metafile;
		if (metafile != null)
		{
			MetafileBlipEncoder metafileEncoder = new MetafileBlipEncoder();
			encoder = metafileEncoder;
			// The metafile is handed to the concrete encoder through the typed local before Encode
			// runs on the base-typed field.
			metafileEncoder.SetMetafile(metafile);
			encoder.Encode(stream, buffer, WelriTec.Core.Escher.MSOBlipType.msoblipEMF, data);
			return;
		}
		encoder = new BitmapBlipEncoder();
		encoder.Encode(stream, buffer, WelriTec.Core.Escher.MSOBlipType.msoblipPNG, data);
	}

	/// <summary>
	/// Disposes and clears the decoded image, then releases whichever encoder Load or EncodeImage
	/// set last.
	/// </summary>
	internal override void Release() {
		if (image != null)
		{
			image.Dispose();
			image = null;
		}
		if (encoder != null)
		{
			encoder.Release();
		}
	}
}
