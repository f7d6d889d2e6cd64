/*
 * Writes the queued image records into the output stream and loads two optional tables from an
 * input stream so they can be written after the images. LoadGlyphTables fills the indexedTable and
 * headTable fields from the reader of a FileContext. WriteImageObjects then writes each image
 * record with content and passes any loaded table to context.yme. A table is written only if it
 * was loaded first, since the writer skips fields that are still null.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;

internal partial class FontTableWriter
{
    /// <summary>
    /// Untyped list whose items are cast to BlipRecord in WriteImageObjects, so any other item type
    /// fails at that cast.
    /// </summary>
    internal ArrayList ImageItems = new ArrayList();

    /// <summary>
    /// Wraps one record's bytes in a Blip chosen by its blip type, puts the blip under an
    /// ActionFactory holder in a ShapeContainer, and has the container write itself to the writer.
    /// </summary>
    private static void WriteImageObject(BlipRecord record, BinaryWriter writer)
    {
        ShapeContainer container = new ShapeContainer();
        ActionFactory holder = new ActionFactory();
        Blip blip = null;
        Msobliptype blipType = record.acnl();

        switch (blipType)
        {
            case Msobliptype.MsoblipJpeg:
                PageAction jpegBlip = new PageAction();
                jpegBlip.obk(record.acnu());
                jpegBlip.obm(new byte[16]);
                jpegBlip.obo(null);
                jpegBlip.obp().ylj((short)1130);
                jpegBlip.udx((short)255);
                blip = jpegBlip;
                break;
            case Msobliptype.MsoblipPng:
                JpegBlip pngBlip = new JpegBlip();
                pngBlip.obk(record.acnu());
                pngBlip.obm(new byte[16]);
                pngBlip.obo(null);
                pngBlip.obp().ylj((short)1760);
                pngBlip.udx((short)255);
                blip = pngBlip;
                break;
        }

        // Only the JPEG and PNG blip types are handled; any other type leaves blip null and throws
        // with the type in the message.
        if (blip == null)
        {
            throw new Exception(string.Format(PdfNamedAction.b("", 16), record.acnl()));
        }

        holder.Child = blip;
        container.ylo().Add(holder);
        container.__n06de973bb45531d52cdbd483(writer);
    }

    public void WriteImageObjects(FileContext context)
    {
        foreach (BlipRecord record in ImageItems)
        {
            // Records without content are skipped and get no stream position.
            if (record.acnu() != null)
            {
                // Stores the stream position before writing, so the record holds the offset where
                // its own image object starts.
                record.acnk(context.ymf().BaseStream.Position);
                WriteImageObject(record, context.ymf());
            }
        }

        if (indexedTable != null)
        {
            context.yme(indexedTable);
        }

        if (headTable != null)
        {
            context.yme(headTable);
        }
    }

    public void LoadGlyphTables(FileContext context)
    {
        // Each table is read only when its size field is above zero; otherwise the field keeps its
        // earlier value.
        if (context.ymg().acsn > 0L)
        {
            context.yma().BaseStream.Seek(context.ymg().acsm, SeekOrigin.Begin);
            indexedTable = new IndexedTable(context.ymg().acsn);
            indexedTable.__n5feceb66ffc86f38d952786c(context.yma());
        }

        if (context.ymg().acth > 0L)
        {
            context.yma().BaseStream.Seek(context.ymg().actg, SeekOrigin.Begin);
            headTable = new HeadTable();
            headTable.__n5feceb66ffc86f38d952786c(context.yma());
        }
    }
}
