/*
 * Writes a document's pictures and reads two picture-related structures back. WritePictures
 * serializes each picture that has data, first storing the stream position on it, then writes the
 * BinaryPayload and PictureIndex fields if they are set. ReadPictures seeks to the offsets given
 * by yli() and loads each structure only when its size field is positive.
 */
using System;
using System.Collections;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;
using System.IO;
/// <summary>
/// Reads and writes the pictures of a document.
/// </summary>
partial class PictureSerializer
{
    #region Fields
        internal ArrayList pictureList = new ArrayList();


    #endregion

        private static void WritePicture(BlipRecord option, BinaryWriter writer)
    {
        ShapeContainer rec = new ShapeContainer();
        BlipContainer prop = new BlipContainer();
        BaseRecord fbse = null;

        Msobliptype type = option.FallbackShapeType();
        // Only JPEG and PNG are handled, each blip getting the picture's bytes, a 16-byte zero
        // array and its type-specific constants. Any other type throws with the type in the
        // message.
        switch (type)
        {
            case Msobliptype.MsoblipJpeg :
                    fbse = new JpegBlip();
                    fbse.oae(option.ExtraBytes());
                    fbse.oag(new byte[16]);
                    fbse.oai(null);
                    fbse.oaj().ykl((short)1130);
                    ((JpegBlip)fbse).ucu((short)255);
                break;
            case Msobliptype.MsoblipPng :
                    fbse = new PngBlip();
                    fbse.oae(option.ExtraBytes());
                    fbse.oag(new byte[16]);
                    fbse.oai(null);
                    fbse.oaj().ykl((short)1760);
                    ((PngBlip)fbse).ucu((short)255);
                break;
            default :
                throw new Exception(string.Format(PdfNamedAction.b("#V~95_sg[ow}D|x{{d<Qt}G9", 5), option.FallbackShapeType( )));
        }

        prop.wec( fbse );
        rec.ykq().Add( prop );

        rec.__n06de973bb45531d52cdbd483( writer );
    }
        public  void WritePictures( DocumentWriter toWrite )
        {
            foreach (BlipRecord item in pictureList)
            {
                if (item.ExtraBytes() == null)
                    continue;

                // Passes the position before the picture is written, so the value recorded on the
                // item is the picture's start offset.
                item.Flags(toWrite.ylh().BaseStream.Position);
                WritePicture(item, toWrite.ylh());
            }

            // These are written after all pictures, so they follow the picture data in the stream.
            if (akpb != null)
                toWrite.ylg(akpb);

            if (akpc != null)
                toWrite.ylg(akpc);
        }
        public void ReadPictures(DocumentWriter toRead)
        {
            // A size of zero or less skips reading and leaves the field as it was.
            if (toRead.yli().acrq > 0)
            {
                toRead.ylc().BaseStream.Seek(toRead.yli().acrp, SeekOrigin.Begin);
                akpb = new BinaryPayload(toRead.yli().acrq);

                akpb.__n5feceb66ffc86f38d952786c(toRead.ylc());
            }

            if (toRead.yli().acsk > 0)
            {
                toRead.ylc().BaseStream.Seek(toRead.yli().acsj, SeekOrigin.Begin);
                akpc = new PictureIndex();

                akpc.__n5feceb66ffc86f38d952786c(toRead.ylc());
            }
        }
}
