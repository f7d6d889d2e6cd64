/*
 * Builds picture elements from drawing records and appends each finished one to output.apdi().
 * WriteShape finds a blip through a 1-based index held in a record's trailer, using FindNthShape.
 * WriteShapeGroup instead reads a stream offset from the character properties, parses a picture
 * there and takes its first item. Both methods build a style string from sizes divided by 20 and
 * formatted with FormatCulture. Blip bytes then go either to RenderState.xqa when a state is
 * given, or into an embedded Base64 source element otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;
#pragma warning disable

class VmlPictureWriter
{
    /// <summary>
    /// Any record that carries this id in one of its property lists is skipped by WriteShapeGroup.
    /// </summary>
    private const int MarkerPropertyId = 192;

    /// <summary>
    /// The trailer value of this property is a 1-based blip index, which WriteShape turns into a
    /// 0-based one.
    /// </summary>
    private const int BlipIndexPropertyId = 260;

    /// <summary>
    /// Checks up to five optional property lists in a fixed order (Trailer, Dictionary,
    /// DictionaryExtra, Array, ArrayExtra) and returns true at the first match. Lists that are null
    /// are skipped, so a record with none of them yields false.
    /// </summary>
    private static bool HasMarkerProperty(ObjectRecord record)
    {
        if (record.Trailer() != null)
        {
            foreach (spr5401 property in record.Trailer().ahsu().afyv())
            {
                if (property.apex().tip() == MarkerPropertyId)
                {
                    return true;
                }
            }
        }

        if (record.Dictionary() != null)
        {
            foreach (spr5401 property in record.Dictionary().qfg().afyv())
            {
                if (property.apex().tip() == MarkerPropertyId)
                {
                    return true;
                }
            }
        }

        if (record.DictionaryExtra() != null)
        {
            foreach (spr5401 property in record.DictionaryExtra().qfg().afyv())
            {
                if (property.apex().tip() == MarkerPropertyId)
                {
                    return true;
                }
            }
        }

        if (record.Array() != null)
        {
            foreach (spr5401 property in record.Array().hwc().afyv())
            {
                if (property.apex().tip() == MarkerPropertyId)
                {
                    return true;
                }
            }
        }

        if (record.ArrayExtra() != null)
        {
            foreach (spr5401 property in record.ArrayExtra().hwc().afyv())
            {
                if (property.apex().tip() == MarkerPropertyId)
                {
                    return true;
                }
            }
        }

        return false;
    }

    static VmlPictureWriter()
    {
        // A fixed en-US culture keeps numbers in the style strings on a '.' decimal separator
        // whatever the thread culture is.
        FormatCulture = CultureInfo.CreateSpecificCulture("en-US");
    }

    internal static CultureInfo FormatCulture;

    internal static void NoOp()
    {
    }

    /// <summary>
    /// Walks the container's items in order and skips any item whose vlc() is not a spr1031. The
    /// counter moves only while following a blip's abtb() chain. For example, index 1 returns the
    /// first chained blip of the first item that has a chain. Returns null when no position
    /// matches.
    /// </summary>
    internal static spr1031 FindNthShape(spr3589 container, int index)
    {
        int count = 0;
        foreach (spr1466 item in container.nhg())
        {
            spr1031 blip = item.vlc() as spr1031;
            if (blip == null)
            {
                continue;
            }

            if (count == index)
            {
                return blip;
            }

            while (blip.abtb() != null)
            {
                count++;
                blip = blip.abtb().vlc() as spr1031;
                if (count == index)
                {
                    return blip;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Produces nothing when data is not an ObjectRecord or when its trailer lacks
    /// BlipIndexPropertyId. Otherwise it appends one element holding a shape and, in the stateless
    /// path, a source element.
    /// </summary>
    internal static void WriteShape(RenderOptions3 options, spr5414 shape, object data, spr4444 output, RenderState state)
    {
        ObjectRecord record = data as ObjectRecord;
        if (record == null)
        {
            return;
        }

        spr3589 shapes = options.agco().ajve.ktv().tjb();
        int shapeIndex = -1;
        if (record.Trailer() != null)
        {
            foreach (spr5401 property in record.Trailer().ahsu().afyv())
            {
                if (property.apex().tip() == BlipIndexPropertyId)
                {
                    // If the property repeats, the last value wins. A value of 3 gives index 2,
                    // while a value of 0 gives -1 and is treated as absent.
                    shapeIndex = (int)property.apew() - 1;
                }
            }
        }

        if (shapeIndex == -1)
        {
            return;
        }

        spr1907 element = new spr1907();
        spr1993 shapeElement = new spr1993();
        element.nfv(shapeElement);
        spr1031 blip = FindNthShape(shapes, shapeIndex);
        StringBuilder style = new StringBuilder();
        // FromLTRB takes qeq, qes, qer, qet as left, top, right and bottom.
        element.nfv(RectangleF.FromLTRB(shape.qeg().qeq(), shape.qeg().qes(), shape.qeg().qer(), shape.qeg().qet()));
        // Size is the coordinate span divided by 20. For example, a left of 0 and a right of 2880
        // give "144".
        string width = Convert.ToString((shape.qeg().qer() - shape.qeg().qeq()) / 20.0f, FormatCulture);
        string height = Convert.ToString((shape.qeg().qet() - shape.qeg().qes()) / 20.0f, FormatCulture);
        // The index is appended to the name, so index 2 ends in "2" and names differ per blip.
        shapeElement.hvh("WrapType" + shapeIndex);
        spr980 imageData = new spr980();
        shapeElement.hvf(imageData);
        string reference;
        // With a state, the raw bytes and the blip type go to state.xqa and the result is stored
        // on the image data. This path has no empty-data check and creates no source element.
        if (null != state)
        {
            style.Append("WrapPolygonVertices");
            style.Append("WrapPolygonVertices");
            style.Append("WrapPolygonVertices" + Convert.ToString(shape.qeg().qeq() / 20.0f, FormatCulture) + "WrapPolygonVertices");
            style.Append("WrapPolygonVertices" + Convert.ToString(shape.qeg().qes() / 20.0f, FormatCulture) + "WrapPolygonVertices");
            Msobliptype blipType;
            byte[] bytes = GetBlipBytes(options, blip, out blipType);
            shapeElement.hvf().alul(state.xqa(bytes, blipType));
        }
        else
        {
            string base64;
            Msobliptype blipType;
            GetBlipBase64(options, blip, out base64, out blipType);
            // Null or empty data returns before anything is added to output, so no partial element
            // is written.
            if (base64 == null || base64.Length == 0)
            {
                return;
            }

            spr3971 source = new spr3971();
            element.nfv(source);
            source.arzm(base64);
            source.arzl("WrapPolygonVertices");
            imageData.aluk(reference = string.Format("WrapPolygonVertices", shapeElement.hvg(), GetBlipTypeName(blipType)));
            source.arzk(reference);
        }

        // This equals the low 24 bits of qee() minus 16777215. For example, 0xFFFFFF gives 0 and 0
        // gives -16777215.
        style.Append("WrapPolygonVertices" + (-(~shape.qee() & 16777215)) + "WrapPolygonVertices");
        style.Append("WrapPolygonVertices" + width + "WrapPolygonVertices");
        style.Append("WrapPolygonVertices" + height + "WrapPolygonVertices");
        style.Append("WrapPolygonVertices");
        shapeElement.hvj(style.ToString());
        // The element is added only after every step has succeeded.
        output.apdi().Add(element);
    }

    /// <summary>
    /// Takes the last sprmCHsp or sprmCPicLocation entry in the list and reads its first four bytes
    /// with BitConverter as a stream offset. When neither entry is present, the offset stays at -1
    /// and nothing is written.
    /// </summary>
    internal static void WriteShapeGroup(RenderOptions3 options, spr4444 output, CharacterProperties properties, RenderState state)
    {
        int offset = -1;
        foreach (SprmRecord sprm in properties.acio())
        {
            SprmEnum code = (SprmEnum)sprm.GetOperand().zlw();
            if (code == SprmEnum.sprmCHsp)
            {
                offset = BitConverter.ToInt32(sprm.GetBytes(), 0);
            }
            else if (code == SprmEnum.sprmCPicLocation)
            {
                offset = BitConverter.ToInt32(sprm.GetBytes(), 0);
            }
        }

        spr6103 picture = null;
        spr1466 item = null;
        if (offset != -1)
        {
            picture = new spr6103();
            // Seeking first makes the parse start at the offset. This leaves the shared stream
            // moved for later readers.
            options.agcf().xsd().BaseStream.Position = offset;
            picture.__n5feceb66ffc86f38d952786c(options.agcf().xsd());
        }
        else
        {
            return;
        }

        // A missing znc() means there is no record to test or draw, so the method stops. Only the
        // first entry of znd() is used.
        if (picture.ngz().znc() == null)
        {
            return;
        }

        item = picture.ngz().znd()[0] as spr1466;
        if (item == null)
        {
            return;
        }

        spr1031 blip = item.vlc() as spr1031;
        // Marked pictures are left out entirely.
        if (HasMarkerProperty(picture.ngz().znc()))
        {
            return;
        }

        spr1907 element = new spr1907();
        spr1993 shapeElement = new spr1993();
        element.nfv(shapeElement);
        Msobliptype blipType = Msobliptype.MsoblipUnknown;
        StringBuilder style = new StringBuilder();
        // The scale factors are in thousandths: 1000 gives 1.0. For example, zms 1440 with zmw 500
        // gives 1440 × 0.5 / 20 = "36".
        double scaleX = picture.ngx().qfb().zmw() / 1000.0f;
        double scaleY = picture.ngx().qfb().zmx() / 1000.0f;
        string width = Convert.ToString((picture.ngx().qfb().zms() * scaleX) / 20.0, FormatCulture);
        string height = Convert.ToString((picture.ngx().qfb().zmu() * scaleY) / 20.0, FormatCulture);
        spr980 imageData = new spr980();
        shapeElement.hvf(imageData);
        if (state != null)
        {
            style.Append("WrapPolygonVertices");
            style.Append("WrapPolygonVertices");
            byte[] bytes = GetBlipBytes(options, blip, out blipType);
            shapeElement.hvf().alul(state.xqa(bytes, blipType));
        }
        else
        {
            string reference;
            string base64;
            GetBlipBase64(options, blip, out base64, out blipType);
            if (base64 == null || base64.Length == 0)
            {
                return;
            }

            spr3971 source = new spr3971();
            element.nfv(source);
            source.arzm(base64);
            source.arzl("WrapPolygonVertices");
            imageData.aluk(reference = string.Format("WrapPolygonVertices", shapeElement.hvg(), GetBlipTypeName(blipType)));
            source.arzk(reference);
        }

        style.Append("WrapPolygonVertices" + width + "WrapPolygonVertices");
        style.Append("WrapPolygonVertices" + height + "WrapPolygonVertices");
        shapeElement.hvj(style.ToString());
        output.apdi().Add(element);
    }

    /// <summary>
    /// Maps the six blip types this code handles to fixed names, and every other type falls through
    /// to the shared fallback.
    /// </summary>
    private static string GetBlipTypeName(Msobliptype blipType)
    {
        switch (blipType)
        {
            case Msobliptype.MsoblipEmf:
                return "WrapPolygonVertices";
            case Msobliptype.MsoblipWmf:
                return "WrapPolygonVertices";
            case Msobliptype.MsoblipJpeg:
                return "WrapPolygonVertices";
            case Msobliptype.MsoblipPng:
                return "WrapPolygonVertices";
            case Msobliptype.MsoblipTiff:
                return "WrapPolygonVertices";
            case Msobliptype.MsoblipCmykjpeg:
                return "WrapPolygonVertices";
        }

        return "";
    }

    /// <summary>
    /// Only Jpeg, Png, Tiff and Cmykjpeg blips yield bytes. Any other type returns null, but
    /// blipType is still set from absz(), so callers can see the type. The method first uses a
    /// spr4095 attached through abtb(). Failing that, it seeks xry to abtc() and parses a record
    /// there.
    /// </summary>
    private static byte[] GetBlipBytes(RenderOptions3 options, spr1031 blip, out Msobliptype blipType)
    {
        blipType = Msobliptype.MsoblipUnknown;
        byte[] bytes = null;
        blipType = blip.absz();
        switch (blip.absz())
        {
            case Msobliptype.MsoblipJpeg:
            case Msobliptype.MsoblipPng:
            case Msobliptype.MsoblipTiff:
            case Msobliptype.MsoblipCmykjpeg:
            {
                if (blip.abtb() != null)
                {
                    spr4095 data = blip.abtb().vlc() as spr4095;
                    if (data != null)
                    {
                        bytes = data.nhp();
                    }
                }

                // A zero abtc() means there is no stream fallback, so null bytes are returned.
                if (bytes != null || blip.abtc() == 0)
                {
                    break;
                }

                // This moves the shared xry stream position as a side effect.
                options.agcf().xry().BaseStream.Position = blip.abtc();
                spr1466 record = new spr1466();
                record.__n5feceb66ffc86f38d952786c(options.agcf().xry());
                bytes = ((spr4095)record.vlc()).nhp();
            }

            break;
        }

        return bytes;
    }

    /// <summary>
    /// Leaves base64 null whenever GetBlipBytes returns null, and callers treat that as "no
    /// picture".
    /// </summary>
    private static void GetBlipBase64(RenderOptions3 options, spr1031 blip, out string base64, out Msobliptype blipType)
    {
        base64 = null;
        byte[] bytes = GetBlipBytes(options, blip, out blipType);
        if (bytes != null)
        {
            base64 = Convert.ToBase64String(bytes);
        }
    }
}
