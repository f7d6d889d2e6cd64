/*
 * Holds a JPEG or PNG picture record and moves it between a stream and the document's image store.
 * ReadContent consumes a texture byte and image bytes whose length comes from the record options.
 * It can rebuild a bitmap file header with TransformBmp, then registers the bytes with ben.Images.
 * WriteContent emits the GUID, an optional second GUID, a 0xFF byte and the image. The byte layout
 * written must stay in step with the length arithmetic in ReadContent.
 */
#region Using

using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using System.IO;
using WelriTec.Fields.OLE;
using WelriTec.Fields.Shape;
using WelriTec.Core.Escher;
using WelriTec.Collections;
#endregion
#pragma warning disable 0109
internal partial class BitmapBlip : BlipRecord
{
	#region Properties
    internal override byte[] ImageBytes
    {
        get
        {
            if (_image == null)
                return null;
            else
                return _image.ImageBytes;
        }
        set
        {
            // The stored entry is whatever ben.Images returns for the bytes, not the array itself.
            // A null result skips the follow-up call.
            _image = ben.Images.ᜂ(value);
            if (_image != null)
                _image.ᜂ(_image.ᜆ() - 1);
        }
    }
   
    internal override ImageEntry ImageData { get { return _image; } set { _image = value; } }

   internal override PresetTexture Texture { get { return paramPresetTexture; } }
    #endregion

    #region Construction
    internal BitmapBlip(Document doc)
        : base(doc)
    {
    }

    /// <summary>
    /// isPNG chooses both the blip type recorded in the options and the value passed to Vb. The
    /// picture starts with a fresh GUID, which AlternativeText repeats.
    /// </summary>
    internal BitmapBlip(ImageEntry escherBlipObject, bool isPNG, Document doc)
        : base(doc)
    {
        if (!isPNG)
        {
private_escherContainer.Options.AddProperty(MSOFBT.msofbtBlipJPEG);
                private_escherContainer.Options.Vb(1130);
        }
        else
        {
private_escherContainer.Options.AddProperty(MSOFBT.msofbtBlipPNG);
                private_escherContainer.Options.Vb(1760);
        }
    Guid = System.Guid.NewGuid();
        AlternativeText = Guid;
        _image = escherBlipObject;
    }
    #endregion
	protected override void ReadContent(Stream stream)
    {
        ᜂ(stream);
        paramPresetTexture = (PresetTexture)stream.ReadByte();
        // Vl() less 16 and less the one byte just read gives the image length, matching the
        // 16-byte Guid and single byte WriteContent writes before the image. For example, 1041
        // leaves 1024 bytes. A negative or oversized result throws EndOfStreamException before
        // anything is allocated.
        var dataLength = private_escherContainer.Options.Vl() - 16 - 1;
        if (dataLength < 0 || dataLength > stream.Length - stream.Position)
            throw new EndOfStreamException();
        var data = new Byte[dataLength];
        stream.Read(data, 0, dataLength);
        if (ᜆ())
            data = TransformBmp(data);
        this._image = ben.Images.ᜂ(data);
    }

    protected override void WriteContent(Stream stream)
    {
        byte[] data;
        data = Guid.ToByteArray();
        stream.Write(data, 0, data.Length);
        if (ᜋ())
        {
            data = AlternativeText.ToByteArray();
            stream.Write(data, 0, data.Length);
        }
        stream.WriteByte(0xFF);
        // ImageBytes must be non-null here; it is read once for the data and again for the length.
        stream.Write(ImageBytes, 0, ImageBytes.Length);
    }


    #region Clone
    /// <summary>
    /// Unlike MetafileBlip, the image entry is cloned, so the copy does not share it. The options
    /// are cloned too, and the GUIDs are rebuilt from their bytes, giving equal values.
    /// </summary>
    internal override spr᫅ CloneBlip()
    {
     BitmapBlip res = new BitmapBlip(ben);

        if (_image != null)
            res._image = _image.Clone();

        res.private_escherContainer.Options = this.private_escherContainer.Options.Clone();
        res.Guid = new Guid(this.Guid.ToByteArray());
        res.AlternativeText = new Guid(this.AlternativeText.ToByteArray());
        res.ben = ben;
        return res;
    }
    #endregion

    
    internal override void ResetState()
    {
        base.ResetState();
    }
    private byte[] TransformBmp(byte[] value)//prepend a bitmap file header to the device-independent bitmap data
	{ 
		// Reading at offsets 0 and 32 needs at least 36 bytes of input, otherwise BitConverter
		// throws.
		uint dwInnerSize = BitConverter.ToUInt32(value, 0);//This specifies the size of the header in bytes
		uint dwNumColors =BitConverter.ToUInt32(value ,32);//This specifies the number of color indexes in the color table
		// The file header is 14 bytes: 2 signature, 4 size, 4 reserved and 4 offset. A 1000-byte
		// input therefore yields a 1014-byte result whose size field holds 1014.
		int dataSize = value.Length + 14;
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();

		byte[] temp = BitConverter.GetBytes(dataSize);//The size of the Bitmap file in bytes
		memoryStream.Write(bmpHead, 0, bmpHead.Length);
		memoryStream.Write(temp, 0, temp.Length);
		memoryStream.Write(bmpEnd, 0, bmpEnd.Length);

		// A 40-byte inner header with 256 colours gives 40 + 14 + 1024 = 1078. A colour count of 0
		// gives 54.
		uint dwOffBits = (uint)(dwInnerSize + 14 + (dwNumColors * 4));//The offset, in bytes, from the beginning of the BITMAPFILEHEADER structure to the bitmap bits
		temp = BitConverter.GetBytes(dwOffBits);
		memoryStream.Write(temp, 0, temp.Length);
		memoryStream.Write(value, 0, value.Length);
		value = memoryStream.ToArray();
		memoryStream.Close();
		return value;
	}
	/// <summary>
	/// bmpHead is the "BM" bitmap signature, and bmpEnd holds the four zero reserved bytes written
	/// after the size field.
	/// </summary>
	static BitmapBlip()
	{
		bmpHead = new byte[]{0x42,0x4D};
		bmpEnd = new byte[4];
	}
}
