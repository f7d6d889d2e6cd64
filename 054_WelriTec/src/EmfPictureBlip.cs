/*
 * Holds an EMF picture record: an image plus header fields that are read from and written to a
 * stream in one fixed order of GUIDs, seven integers, a length, two bytes and the image bytes.
 * ReadContent fills the fields and loads the image through Media.Images, choosing deflate handling
 * from the stored compression byte. The image constructor derives the header fields from the image
 * size. Clone copies the fields memberwise, then gives the copy new GUID copies and a header set
 * from coa().gcu().
 */
using System;
using System.IO;

internal partial class EmfPictureBlip : BlipInfo
{
    internal override WelriTec.Fields.Shape.PresetTexture TextureType() => WelriTec.Fields.Shape.PresetTexture.Custom;

    internal WelriTec.Core.Escher.CompressionMethod Compression() => WelriTec.Core.Escher.CompressionMethod.msocompressionDeflate;

    /// <summary>
    /// The null-conditional returns null while no image is attached.
    /// </summary>
    internal override byte[] ImageData() => ehw?.gpz();

    internal override void SetImageData(byte[] data)
    {
        // The bytes are loaded without the deflate flag. When no image results, ehw stays null.
        ehw = Media.Images.lut(data, false);
        if (ehw != null)
        {
            ImageSource image = ehw;
            image.gqc(image.gqb() - 1);
        }
    }

    internal override ImageSource Image() => ehw;

    internal override void SetImage(ImageSource image)
    {
        ehw = image;
    }

    internal EmfPictureBlip(WelriTec.Document document)
        : base(document)
    {
    }

    internal EmfPictureBlip(ImageSource image, WelriTec.Document document)
        : base(document)
    {
        // With a null image only the base state is set up.
        if (image != null)
        {
            coa().gcq(WelriTec.Core.Escher.MSOFBT.msofbtBlipEMF);
            coa().gcp(980);
            // Both GUID slots get the same newly generated value, because the second is read back
            // through cpd().
            __n5feceb66ffc86f38d952786c(Guid.NewGuid());
            __n6b86b273ff34fce19d6b804e(cpd());
            ehw = image;
            eho = ehw.gqf();
            ehv = 254;
            ehr = image.gqc().Width;
            ehs = image.gqc().Height;
            // Multiplication happens before the integer division. A width of 96 gives
            // 96*12700*72/96 = 914400, and a width of 10 gives 9144000/96 = 95250.
            eht = image.gqc().Width * 12700 * 72 / 96;
            ehu = image.gqc().Height * 12700 * 72 / 96;
        }
    }

    internal override EscherObject Clone()
    {
        // MemberwiseClone shares the image reference between the original and the copy.
        EmfPictureBlip clone = (EmfPictureBlip)MemberwiseClone();
        if (ehw != null)
        {
            clone.ehw = ehw;
        }
        clone.cob(coa().gcu());
        clone.__n5feceb66ffc86f38d952786c(new Guid(cpd().ToByteArray()));
        clone.__n6b86b273ff34fce19d6b804e(new Guid(cpe().ToByteArray()));
        clone.Media = Media;
        return clone;
    }

    internal override void Reset()
    {
        base.Reset();
    }

    protected override void ReadContent(Stream stream)
    {
        // The start offset is kept so the position can be set by the header's gcr() value at the
        // end, whatever the parsed fields consumed.
        int start = (int)stream.Position;
        __nd4735e3a265e16eee03f5971(stream);
        eho = BitHelper.ckq(stream);
        ehp = BitHelper.ckq(stream);
        ehq = BitHelper.ckq(stream);
        ehr = BitHelper.ckq(stream);
        ehs = BitHelper.ckq(stream);
        eht = BitHelper.ckq(stream);
        ehu = BitHelper.ckq(stream);
        int length = BitHelper.ckq(stream);
        WelriTec.Core.Escher.CompressionMethod compressionMethod = (WelriTec.Core.Escher.CompressionMethod)stream.ReadByte();
        ehv = (byte)stream.ReadByte();
        // A negative length, or one longer than the bytes left, is rejected before the buffer is
        // allocated.
        if (length < 0 || length > stream.Length - stream.Position)
        {
            throw new InvalidDataException();
        }
        byte[] data = new byte[length];
        stream.Read(data, 0, length);
        // Only the deflate marker loads the data with the flag set to true.
        if (compressionMethod != WelriTec.Core.Escher.CompressionMethod.msocompressionDeflate)
        {
            ehw = Media.Images.lut(data, false);
        }
        else
        {
            ehw = Media.Images.lut(data, true);
        }
        stream.Position = start + coa().gcr();
    }

    protected override void WriteContent(Stream stream)
    {
        // The field order must match the order ReadContent reads them in. The second GUID is
        // written only when cpg() is true.
        byte[] buffer = cpd().ToByteArray();
        stream.Write(buffer, 0, buffer.Length);
        if (cpg())
        {
            buffer = cpe().ToByteArray();
            stream.Write(buffer, 0, buffer.Length);
        }
        BitHelper.ckq(stream, eho);
        BitHelper.ckq(stream, ehp);
        BitHelper.ckq(stream, ehq);
        BitHelper.ckq(stream, ehr);
        BitHelper.ckq(stream, ehs);
        BitHelper.ckq(stream, eht);
        BitHelper.ckq(stream, ehu);
        // The length and the payload both come from Image().gpp, so an image must be attached
        // before writing.
        BitHelper.ckq(stream, Image().gpp.Length);
        stream.WriteByte(0);
        stream.WriteByte(ehv);
        stream.Write(Image().gpp, 0, Image().gpp.Length);
    }
}
