using System;
using System.Collections.Generic;
using System.IO;

internal class TruncateOperation : StackOperation, IStackOperator
{
    public override void __n5feceb66ffc86f38d952786c(Stack<object> stack)
    {
        stack.Push((object)Math.Truncate(hdn(stack.Pop())));
    }
}

internal partial class PatternDictionary : RasterizerBase
{
    public PatternDictionary(Jbig2Document2 document, bool templateEnabled) : base(document)
    {
        regionFlags = new LanvoDex.General.Render.Decode.JBIG2.GenericRegionFlags();
        this.templateEnabled = templateEnabled;
    }

    public override void __n5feceb66ffc86f38d952786c()
    {
        base.__n5feceb66ffc86f38d952786c();
        ReadRegionFlags();
        bool useMmr = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16)) != 0;
        int template = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16));
        short[] atX = new short[4];
        short[] atY = new short[4];

        if (!useMmr)
        {
            if (template != 0)
            {
                atX[0] = kpx();
                atY[0] = kpx();
            }
            else
            {
                for (int index = 0; index < 4; index++)
                {
                    atX[index] = kpx();
                    atY[index] = kpx();
                }
            }
            kps.abpl(template, (RenderSlot)null);
            kps.abpm();
        }

        bool typicalPrediction = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16)) != 0;
        int dataLength = kpq.ned();
        if (dataLength == -1)
        {
            xmv = true;
            short markerHigh = 255;
            short markerLow = 172;
            if (useMmr)
            {
                markerHigh = 0;
                markerLow = 0;
            }

            int bytesRead = 0;
            while (true)
            {
                short value = kpu.ReadShort();
                bytesRead++;
                if (value != markerHigh)
                {
                    continue;
                }
                value = kpu.ReadShort();
                bytesRead++;
                if (value == markerLow)
                {
                    break;
                }
            }
            dataLength = bytesRead - 2;
            kpu.WriteInteger(-bytesRead);
        }

        BitmapSurface bitmap = new BitmapSurface(pzk, pzl, kps, kpr, kpt);
        bitmap.anio(0);
        BitmapSurface noReference = null;
        int encodedLength = useMmr ? 0 : dataLength - 18;
        bitmap.anio(useMmr, template, typicalPrediction, false, noReference, atX, atY, encodedLength);

        if (!templateEnabled)
        {
            bitmap.anim = kpq.nec();
            kpu.AddSegment(bitmap);
        }
        else
        {
            PageHandle page = kpu.FindRegionSegment(kpq.nei());
            BitmapSurface pageBitmap = page.tes();
            int combination = pzo.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16));
            if (page.tet() == -1 && pzn + pzl > pageBitmap.anio())
            {
                pageBitmap.anin(pzn + pzl, page.ter().GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 16)));
            }
            pageBitmap.anio(bitmap, pzm, pzn, (long)combination);
        }

        if (xmv)
        {
            kpu.WriteInteger(4);
        }
    }

    private void ReadRegionFlags()
    {
        short flags = kpu.ReadShort();
        regionFlags.setFlags(flags);
    }
}

// B's 015 BinaryRecord2.cs is the BinaryRecord2 the build uses (drawing blip record; StrictRecord derives from it); this
// 024 half (Version over a version field) has no user and merged with it under other bases (CS0263).
#if LANVODEX_024_BINARYRECORD2_COPY
internal partial class BinaryRecord2 : RecordBase
{
    internal int Version
    {
        get
        {
            return version;
        }
        set
        {
            version = value;
        }
    }

    protected override void ReadFields(BinaryReader reader)
    {
        title = BinaryHelper.hyo(reader);
        Version = reader.ReadInt32();
        label = BinaryHelper.hyo(reader);
        payload = BinaryHelper.hyn(reader);
    }

    protected override void WriteFields(BinaryWriter writer)
    {
        BinaryHelper.hym(writer, title);
        writer.Write(Version);
        BinaryHelper.hym(writer, label);
        BinaryHelper.hym(writer, payload);
    }
}
#endif
