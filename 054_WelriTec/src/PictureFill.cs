/*
 * Implements a picture (custom texture) shape fill whose image is held as an EMFBLIP taken from
 * the document's image collection. A picture arrives through the Image setter, through the EMFBLIP
 * constructor or through PictureFromStream. PictureFromStream reads a header, seven int32 fields,
 * a data length, a compression byte, a size byte and the raw bytes. PictureIntoStream writes the
 * same fields in the same order. Clone gives the copy the same picture object but its own decoding
 * data.
 */
using System;
using System.Drawing;
using System.Linq;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using System.IO;
using WelriTec.Documents;
using WelriTec.Core.Escher;

/// <summary>
/// TextureFill == Picture
/// </summary>
internal partial class PictureFill : ShapeFill
{
    #region Inner Properties

    /// <summary>
    /// Always Custom, whatever picture is assigned.
    /// </summary>
    internal override Shape.PresetTexture Texture
    {
        get
        {
            return Shape.PresetTexture.Custom;
        }
    }

    internal CompressionMethod CompMethod
    {
        get
        {
            return CompressionMethod.msocompressionZip;
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets byte[] array of picture.
    /// </summary>
    internal override byte[] PictureData
    {
        get{
            // Null until a picture has been set by the setter, constructor or stream read.
            if (pictureData == null)
            {
                return null;
            }
            return pictureData.GetByteData();
        }
    }

   /// <summary>
    /// Sets byte[] image.
   /// </summary>
    internal override byte[] Image
    {
        set
        {
            // BLIP reads pictureData, which has just been assigned, so the decrement below applies
            // to the newly obtained picture.
            pictureData = document.Images.GetPicture(value, false);
            if (BLIP != null)
            {
                --BLIP.ImageOwnCount;
            }
        }
    }    

    internal override EMFBLIP BLIP
    {
        get { return pictureData; }
        set { pictureData = value; }
    }

    #endregion

    #region Constructors

    internal PictureFill(Document doc): base(doc)
    {
    }

    internal PictureFill(EMFBLIP fileds, Document doc): base(doc)
    {
        // With a null EMFBLIP only the base initialisation runs, leaving every picture field at
        // its default.
        if (fileds != null)
        {
            EscherOptDecodingData.RecordType = MSOFBT.msofbtBlipEMF;
            EscherOptDecodingData.OptionFlags = 980;
            this.UID = Guid.NewGuid();
            // UID1 starts equal to UID; PictureIntoStream writes it as a second GUID only when
            // Replacement is set.
            this.UID1 = this.UID;
            pictureData = fileds;
            id = (int)fileds.RefNumber;
            shapeSize = 254;
            // The pixel width and height are stored as they stand in marginRight and marginLeft
            // respectively.
            marginRight = fileds.ImageSize.Width;
            marginLeft = fileds.ImageSize.Height;
            // Integer maths runs left to right, so a width of 96 gives 96*12700 = 1219200, *72 =
            // 87782400, /96 = 914400.
            DXAGoal = fileds.ImageSize.Width * 12700 * 72 / 96;
            DYAGoal = fileds.ImageSize.Height * 12700 * 72 / 96;
        }

    }
    #endregion

    #region Methods

    internal override ShapeFill Clone()
    {
        var thisClone = (PictureFill)MemberwiseClone();
        // MemberwiseClone has already copied this reference, so both fills keep pointing at the
        // same EMFBLIP.
        if (pictureData != null)
        {
            thisClone.pictureData = pictureData;
        }
        // Replaces the reference MemberwiseClone shared, so the copy's record type and flags can
        // change without touching the original.
        thisClone.EscherOptDecodingData = EscherOptDecodingData.Clone();
        thisClone.UID = new Guid(UID.ToByteArray());
        thisClone.UID1 = new Guid(UID1.ToByteArray());
        thisClone.document = this.document;
        return thisClone;
    }

    internal override void WriteExtendedData()
    {
        base.WriteExtendedData();
    }

    /// <summary>
    /// Takes picture from stream.
    /// </summary>
    /// <param name="stream">stream.</param>
    protected override void PictureFromStream(Stream stream)
    {
        // Remembered so that the position can be set from the record's declared length at the end,
        // whatever was actually read.
        var begPos = (int)stream.Position;
        ReadPictureHeader(stream);
        id = UtilityIO.ReadInt32FromStream(stream);
        cropTop = UtilityIO.ReadInt32FromStream(stream);
        cropBottom = UtilityIO.ReadInt32FromStream(stream);
        marginRight = UtilityIO.ReadInt32FromStream(stream);
        marginLeft = UtilityIO.ReadInt32FromStream(stream);
        DXAGoal = UtilityIO.ReadInt32FromStream(stream);
        DYAGoal = UtilityIO.ReadInt32FromStream(stream);
        int data_size = UtilityIO.ReadInt32FromStream(stream);
        var compMethod = (CompressionMethod)stream.ReadByte();
        shapeSize = (byte) stream.ReadByte();
        // Rejects a negative length or one larger than the bytes left in the stream, before any
        // array is allocated.
        if (data_size < 0 || data_size > stream.Length - stream.Position)
        {
            throw new InvalidDataException("Picture data size is out of range.");
        }
        var data = new byte[data_size];
        stream.Read(data, 0, data_size);        
        // A nonzero compression byte passes false to GetPicture, and zero passes true.
        if (compMethod != 0)
        {
            pictureData = document.Images.GetPicture(data, false);
        }
        else
        {
            pictureData = document.Images.GetPicture(data, true);
        }
        // Moves to the end of the record as given by DataLength, skipping any bytes after the
        // picture data so that the next record starts in the right place.
        stream.Position = begPos + EscherOptDecodingData.DataLength;
    }

    /// <summary>
    /// Puts picture to stream.
    /// </summary>
    /// <param name="stream">stream.</param>
    protected override void PictureIntoStream(Stream stream)
    {

        byte[] guidSrc = UID.ToByteArray();
        stream.Write(guidSrc, 0, guidSrc.Length);
        // The second GUID is written only for replacements, so a reader must know Replacement to
        // find where the int32 fields start.
        if (Replacement)
        {
            guidSrc = UID1.ToByteArray();
            stream.Write(guidSrc, 0, guidSrc.Length);
        }
        UtilityIO.WriteInt32ToStream(stream, id);
        UtilityIO.WriteInt32ToStream(stream, cropTop);
        UtilityIO.WriteInt32ToStream(stream, cropBottom);
        UtilityIO.WriteInt32ToStream(stream, marginRight);
        UtilityIO.WriteInt32ToStream(stream, marginLeft);
        UtilityIO.WriteInt32ToStream(stream, DXAGoal);
        UtilityIO.WriteInt32ToStream(stream, DYAGoal);
        // BLIP must be non-null here; its RawData length is written both as the size field and as
        // the byte count below.
        UtilityIO.WriteInt32ToStream(stream, BLIP.RawData.Length);
        // The compression byte is always 0, so reading this record back takes the zero branch and
        // passes true to GetPicture.
        stream.WriteByte((byte)0); //write 1byte value
        stream.WriteByte(shapeSize);
        stream.Write(BLIP.RawData, 0, BLIP.RawData.Length);
    }
    #endregion
}
