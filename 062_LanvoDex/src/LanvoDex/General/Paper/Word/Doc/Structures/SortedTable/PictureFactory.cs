/*
 * Builds a PictureContainer that wraps one image as an inline picture shape. It fills in the
 * picture descriptor, wraps the image bytes in a blip record inside a record wrapper, and then
 * adds a property table and an inline summary to the drawing info. The image length is used twice:
 * for DataLength and for the blip size.
 */
using LanvoDex.General.Paper.Word.Doc.Structures.Drawing;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;
using System.Drawing;

namespace LanvoDex.General.Paper.Word.Doc.Structures.SortedTable
{
    internal class PictureFactory
    {
        internal PictureContainer CreateShape(PictureElement picture)
        {
            // Every descriptor value set below is a fixed constant except DataLength and the two
            // offsets. Those come from the picture.
            PictureContainer result = new PictureContainer();
            result.Descriptor().HeaderSize((short)68);
            result.Descriptor().DataLength(picture.ImageData().Length);
            result.Descriptor().Metafile().Offset((short)100);
            // All four frame records (Fill, Shadow, Outline, Border) get the same all-zero
            // BorderInfo, each a separate instance.
            result.Descriptor().Picture().Fill(new BorderInfo((short)0, (short)0, (short)0, (byte)0, false, false));
            result.Descriptor().Picture().Shadow(new BorderInfo((short)0, (short)0, (short)0, (byte)0, false, false));
            result.Descriptor().Picture().Outline(new BorderInfo((short)0, (short)0, (short)0, (byte)0, false, false));
            result.Descriptor().Picture().Border(new BorderInfo((short)0, (short)0, (short)0, (byte)0, false, false));
            // The left and top offsets are set from the picture's Bounds width and height,
            // converted from points to twips and cast to short.
            result.Descriptor().Picture().LeftOffset((short)Units.TwipsFromPoints((double)picture.Bounds().Width));
            result.Descriptor().Picture().TopOffset((short)Units.TwipsFromPoints((double)picture.Bounds().Height));
            // Width and height are the fixed value 1000 whatever the image size.
            result.Descriptor().Picture().Width(1000);
            result.Descriptor().Picture().Height(1000);
            // The blip is marked as JPEG in both type fields, whatever format the supplied bytes
            // are in.
            BlipRecord blip = new BlipRecord();
            blip.ShapeType(Msobliptype.MsoblipJpeg);
            blip.SecondaryShapeType(Msobliptype.MsoblipJpeg);
            blip.ShapeId(1L);
            blip.ChildRecord(new RecordWrapper());
            // The image bytes themselves live in this inner record. The blip reaches it only
            // through ChildRecord().Inner.
            ActionBase blipData = new ActionBase();
            blipData.ImageData(picture.ImageData());
            // The UID is 16 zero bytes, and no secondary UID is set.
            blipData.Uid(new byte[16]);
            blipData.SecondaryUid(null);
            blipData.Header().Instance((short)1130);
            blipData.Tag((short)255);
            blip.ChildRecord().Inner(blipData);
            // The size is the image length plus 25. For a 1000-byte image this gives 1025.
            blip.Size((long)(picture.ImageData().Length + 25));
            blip.Data(new byte[16]);
            blip.Instance(255);
            // A second wrapper places the blip into the container's drawing record list. This is
            // the only record added there.
            RecordWrapper wrapper = new RecordWrapper();
            wrapper.Inner(blip);
            result.Drawing().Records().Add(wrapper);
            result.Drawing().Info().Cells(new TableEntry());
            // 2147483648 is 2^31, set directly on the length field of the new TableEntry.
            result.Drawing().Info().Cells().length = 2147483648L;
            result.Drawing().Info().Sheets(new SizedRecord());
            // The table is created with the arguments 126 and 5. The five OffsetRecord entries
            // added below are appended in this order: ids 260, 319, 447, 511, 959.
            result.Drawing().Info().Sheets().Payload(new PropertyTable(126, 5));
            OffsetRecord entry = new OffsetRecord();
            PropertyValue value = new PropertyValue();
            entry = new OffsetRecord();
            entry.Offset(1L);
            value = new PropertyValue();
            value.Id(260);
            // Of the five entries, only id 260 is flagged as a blip id. None of the five is
            // complex.
            value.IsBlipId(true);
            value.IsComplex(false);
            entry.Value(value);
            result.Drawing().Info().Sheets().Payload().Entries().Add(entry);
            entry = new OffsetRecord();
            entry.Offset(393216L);
            value = new PropertyValue();
            value.Id(319);
            value.IsBlipId(false);
            value.IsComplex(false);
            entry.Value(value);
            result.Drawing().Info().Sheets().Payload().Entries().Add(entry);
            entry = new OffsetRecord();
            entry.Offset(1048576L);
            value = new PropertyValue();
            value.Id(447);
            value.IsBlipId(false);
            value.IsComplex(false);
            entry.Value(value);
            result.Drawing().Info().Sheets().Payload().Entries().Add(entry);
            entry = new OffsetRecord();
            entry.Offset(524288L);
            value = new PropertyValue();
            value.Id(511);
            value.IsBlipId(false);
            value.IsComplex(false);
            entry.Value(value);
            result.Drawing().Info().Sheets().Payload().Entries().Add(entry);
            entry = new OffsetRecord();
            entry.Offset(131072L);
            value = new PropertyValue();
            value.Id(959);
            value.IsBlipId(false);
            value.IsComplex(false);
            entry.Value(value);
            result.Drawing().Info().Sheets().Payload().Entries().Add(entry);
            // Initialize runs before the visible and inline flags are set, so those two settings
            // are applied after it.
            result.Drawing().Info().Summary(new ShapeTextBox());
            result.Drawing().Info().Summary().Initialize();
            result.Drawing().Info().Summary().IsVisible(true);
            result.Drawing().Info().Summary().IsInline(true);
            result.Name("");
            return result;
        }
    }
}
