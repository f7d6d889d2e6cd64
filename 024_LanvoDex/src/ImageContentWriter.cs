/*
 * Writes one embedded picture into the document for each WriteImage call. A link element goes to
 * the writer, the image bytes are appended to a chained blip list, an anchor rectangle is recorded
 * from the page position and size, and a shape container referencing the blip is appended. The
 * nextShapeId field is the only state this class keeps between calls, and it gives the anchor and
 * the shape record the same id. All other structures live under context.agwc(); they are created
 * on the first picture and reused after that.
 */
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class ImageContentWriter
{
    /// <summary>
    /// Shape id counter. It starts at 2 and advances by four per image, one before AddPicture and
    /// three after, so the first three images get ids 3, 7 and 11.
    /// </summary>
    private int nextShapeId = 2;

    /// <summary>
    /// Emits a LinkElement ahead of the picture with black colour and its boolean option set to
    /// true. Its name comes from PdfNamedAction key 13.
    /// </summary>
    private void WriteLinkMarker(DocumentElementWriter writer)
    {
        LinkElement linkElement = new LinkElement();
        linkElement.adck(PdfNamedAction.b("", 13));
        linkElement.adck(Color.Black);
        linkElement.adck(true);
        writer.__n5feceb66ffc86f38d952786c(linkElement);
    }

    public void WriteImage(PageContext2 page, RecognitionMode mode, DocumentElementWriter writer)
    {
        // This must run before AddPicture: the anchor and the shape trailer both read the new
        // value, and the leading container's trailer uses it minus one.
        this.nextShapeId++;
        this.WriteLinkMarker(writer);
        this.AddPicture(page, writer.Source());
        // Moves past the id just used plus three more, so the next image's id is four higher.
        this.nextShapeId += 3;
    }

    /// <summary>
    /// Appends the bytes as a new blip and returns its 1-based position in the blip chain, which
    /// AddPicture writes into the shape's properties and counters. data must be non-null. Formats
    /// that match neither signature are still stored, tagged MsoblipError.
    /// </summary>
    private static int AddBlip(byte[] data, PictureSerializer serializer)
    {
        Msobliptype msobliptype;

        // JPEG data begins with the bytes FF D8; more than two bytes must be present before the
        // check is made.
        if (data.Length > 2 && data[0] == 255 && data[1] == 216)
        {
            msobliptype = Msobliptype.MsoblipJpeg;
        }
        else
        {
            // The eight-byte PNG signature; at least nine bytes must be present for this branch to
            // be taken.
            if (data.Length > 8 && data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71 && data[4] == 13 &&
                data[5] == 10 && data[6] == 26 && data[7] == 10)
            {
                msobliptype = Msobliptype.MsoblipPng;
            }
            else
            {
                msobliptype = Msobliptype.MsoblipError;
            }
        }

        // The same type goes into both the primary and the fallback slot. The raw image goes in
        // ExtraBytes, its length in Reserved, and Payload gets 16 zero bytes.
        BlipRecord blipRecord = new BlipRecord();
        blipRecord.ShapeType(msobliptype);
        blipRecord.FallbackShapeType(msobliptype);
        blipRecord.ShapeId(1L);
        blipRecord.ChildHeader((BlipContainer)null);
        blipRecord.ExtraBytes(data);
        blipRecord.Payload(new byte[16]);
        blipRecord.Reserved((long)data.Length);
        blipRecord.PayloadSize(255);
        // Every blip is also added to pictureList, separately from the linked chain built below.
        serializer.pictureList.Add(blipRecord);

        // First blip: creates the entry list with one container at index 0 and reports position 1.
        if (serializer.akpc.lmm().uck() == null)
        {
            serializer.akpc.lmm().ucl(new EntryListRecord());
            BlipContainer firstContainer = new BlipContainer();
            firstContainer.wec((RecordBase)blipRecord);
            serializer.akpc.lmm().uck().nzu().Add(firstContainer);
            return 1;
        }

        // Later blips walk from the head container through each record's ChildHeader to the tail,
        // counting positions. With one blip already stored the loop does not run and the new blip
        // is position 2; with two stored it runs once and returns 3.
        BlipContainer container = (BlipContainer)serializer.akpc.lmm().uck().nzu()[0];
        int index = 2;
        BlipRecord lastRecord = (BlipRecord)container.wec();

        while (lastRecord.ChildHeader() != null)
        {
            container = lastRecord.ChildHeader();
            index++;
            lastRecord = (BlipRecord)container.wec();
        }

        // Hanging the new container off the old tail keeps a null ChildHeader only on the last
        // record, which the walk above depends on to stop.
        BlipContainer nextContainer = new BlipContainer();
        nextContainer.wec((RecordBase)blipRecord);
        lastRecord.ChildHeader(nextContainer);
        return index;
    }

    /// <summary>
    /// Records an anchor entry and the page rectangle for shapeId. The wdq list always ends with
    /// agup(). On the first call it receives agup()-1 and agup(); on later calls the previous last
    /// entry is overwritten with agup()-1 and agup() is appended. For example, agup() of 10 and
    /// then 20 gives [9, 10] and then [9, 19, 20].
    /// </summary>
    private void AddShapeAnchor(PageContext2 page, int shapeId, DocumentContext5 context)
    {
        if (context.agwc().akpb == null)
        {
            context.agwc().akpb = new BinaryPayload();
            context.agwc().akpb.wdq().Add(context.agwb().agup() - 1L);
        }
        else
        {
            context.agwc().akpb.wdq()[context.agwc().akpb.wdq().Count - 1] = context.agwb().agup() - 1L;
        }

        context.agwc().akpb.wdq().Add(context.agwb().agup());
        // One rectangle is added to wdr on each call, alongside the wdq entry appended above.
        ShapeRectangle shape = new ShapeRectangle();
        shape.qxi((short)0);
        shape.qxg((short)0);
        shape.qxg(true);
        shape.qxk((short)3);

        if (shape.qxk() == 3)
        {
            shape.qxk(false);
        }

        shape.qxh((short)0);
        shape.qxg(shapeId);
        // Edges come from the page offset udg and size udh, each term converted with
        // UnitConverter.alxo before summing: qxu gets Y plus Height, qxs gets X, qxt gets X plus
        // Width and qxr gets Y.
        shape.qxh().qxu(UnitConverter.alxo((double)page.udg().Y) + UnitConverter.alxo((double)page.udh().Height));
        shape.qxh().qxs(UnitConverter.alxo((double)page.udg().X));
        shape.qxh().qxt(UnitConverter.alxo((double)page.udg().X) + UnitConverter.alxo((double)page.udh().Width));
        shape.qxh().qxr(UnitConverter.alxo((double)page.udg().Y));
        context.agwc().akpb.wdr().Add(shape);
    }

    private void AddPicture(PageContext2 page, DocumentContext5 context)
    {
        // The anchor uses the id that WriteImage just incremented; the shape trailer below is
        // given the same value.
        this.AddShapeAnchor(page, this.nextShapeId, context);

        // AddBlip dereferences akpc, so it has to exist before the call below.
        if (context.agwc().akpc == null)
        {
            context.agwc().akpc = new PictureIndex();
        }

        int blipIndex = AddBlip(page.udi(), context.agwc());

        // First picture only: creates the counter record and adds four fixed spr3800 entries. Each
        // counter is derived from its earlier value. If aesn and aeso are zero, aesn becomes 2 and
        // aesl becomes 3, and then aeso is fixed at 2050.
        if (context.agwc().akpc.lmm().ucn() == null)
        {
            context.agwc().akpc.lmm().ucl(new spr616());
            spr1198 counters = context.agwc().akpc.lmm().ucn().apyt();
            counters.aesm(counters.aesl() + 1L);
            context.agwc().akpc.lmm().ucn().apyt().aesn((context.agwc().akpc.lmm().ucn().apyt().aesn() != 0L)
                ? context.agwc().akpc.lmm().ucn().apyt().aesn() + 1L : 2L);
            context.agwc().akpc.lmm().ucn().apyt().aesl((context.agwc().akpc.lmm().ucn().apyt().aeso() != 0L)
                ? context.agwc().akpc.lmm().ucn().apyt().aeso() + 1L : 3L);
            context.agwc().akpc.lmm().ucn().apyt().aeso(2050L);
            context.agwc().akpc.lmm().ucn().apys().nzq(1L);
            context.agwc().akpc.lmm().ucn().apys().nzr(4L);
            context.agwc().akpc.lmm().ucl(new spr2448());
            context.agwc().akpc.lmm().ucr().wea().Add(new spr3800((short)255, (short)255, (short)0, false));
            context.agwc().akpc.lmm().ucr().wea().Add(new spr3800((short)0, (short)0, (short)255, false));
            context.agwc().akpc.lmm().ucr().wea().Add(new spr3800((short)128, (short)128, (short)128, false));
            context.agwc().akpc.lmm().ucr().wea().Add(new spr3800((short)247, (short)0, (short)0, false));
        }
        else
        {
            // On later pictures aeso is set to 1026 and aesl to one more than the blip position.
            // For example, the second picture, with blipIndex 2, sets aesl to 3.
            context.agwc().akpc.lmm().ucn().apyt().aeso(1026L);
            context.agwc().akpc.lmm().ucn().apyt().aesl((long)(blipIndex + 1));
        }

        // The holder and its lmd record are created once; later pictures reuse them and only
        // update the values below.
        if (context.agwc().akpc.lmn().apyk() == null)
        {
            context.agwc().akpc.lmn().apyj(new spr9651());
        }

        if (context.agwc().akpc.lmn().apyk().lmd == null)
        {
            context.agwc().akpc.lmn().apyk().lmd = new spr6989();
        }

        spr6989 drawingInfo = context.agwc().akpc.lmn().apyk().lmd;
        drawingInfo.weu(drawingInfo.wet() + 1L);
        context.agwc().akpc.lmn().apyk().lmd.wes(1025L);
        context.agwc().akpc.lmn().apyk().lmd.wes((short)1);
        context.agwc().akpc.lmn().apyk().lmd.wer().ykl((short)1);

        // Default properties are built only on the first picture; later calls leave them
        // unchanged.
        if (context.agwc().akpc.lmn().apyk().lmg == null)
        {
            context.agwc().akpc.lmn().apyk().lmg = new DocumentBody();
            context.agwc().akpc.lmn().apyk().lmg.Trailer().ailx(true);
            context.agwc().akpc.lmn().apyk().lmg.Trailer().ailz(true);
            context.agwc().akpc.lmn().apyk().lmg.Trailer().aimb(true);
            context.agwc().akpc.lmn().apyk().lmg.Images(new ImageRecord());
            context.agwc().akpc.lmn().apyk().lmg.Images().aesp = ImageRecord.aesr().wel();
            context.agwc().akpc.lmn().apyk().lmg.Colors(new TaggedRecord());
            context.agwc().akpc.lmn().apyk().lmg.Colors().agsv = TaggedRecord.BuildTemplate().wel();
            context.agwc().akpc.lmn().apyk().lmg.Fonts(new FontRecord());
            context.agwc().akpc.lmn().apyk().lmg.Fonts().aimj(new ShapeBlock());
            context.agwc().akpc.lmn().apyk().lmg.Fonts().aimi().Items().Add(new ShapeItem(1048576L, 447, false, false));
            context.agwc().akpc.lmn().apyk().lmg.Fonts().aimi().Items().Add(new ShapeItem(0L, 459, false, false));
            context.agwc().akpc.lmn().apyk().lmg.Fonts().aimi().Items().Add(new ShapeItem(524288L, 511, false, false));
            context.agwc().akpc.lmn().apyk().lmg.Fonts().aimi().Items().Add(new ShapeItem(9L, 772, false, false));
            context.agwc().akpc.lmn().apyk().lmg.Fonts().aimi().Items().Add(new ShapeItem(65537L, 831, false, false));
        }

        if (context.agwc().akpc.lmn().apyk().lmf == null)
        {
            context.agwc().akpc.lmn().apyk().lmf = new spr9828();
        }

        // A leading container is added only while the list is empty. Its trailer gets nextShapeId
        // minus one, which is 2 when the first picture's id is 3.
        if (context.agwc().akpc.lmn().apyk().lmf.nzu().Count == 0)
        {
            spr5096 firstContainer = new spr5096();
            DocumentBody firstBody = new DocumentBody();
            firstBody.Content(new ContentRecord());
            firstBody.Trailer().aimf();
            firstBody.Trailer().ailq(true);
            firstBody.Trailer().ailv(true);
            firstBody.Trailer().ailq((long)(this.nextShapeId - 1));
            firstContainer.wec((RecordBase)firstBody);
            context.agwc().akpc.lmn().apyk().lmf.nzu().Add(firstContainer);
        }

        // The per-picture shape container, appended after any earlier ones.
        spr5096 shapeContainer = new spr5096();
        DocumentBody shapeBody = new DocumentBody();
        shapeBody.Images(new ImageRecord());
        shapeBody.Images().aesp = ImageRecord.aesr().wel();
        shapeBody.Colors(new TaggedRecord());
        shapeBody.Colors().agsv = TaggedRecord.BuildTemplate().wel();
        shapeBody.Pages(new PageRecord());
        shapeBody.Pages().ipl().ykl(0L);
        shapeBody.Pages().ipl().ykl(61730);
        shapeBody.Pages().ipl().ykl((short)7);
        shapeBody.Pages().ipl().ykm((short)3);
        shapeBody.Pages().ipk(new ShapeBlock());
        shapeBody.Pages().ipj().Items().Add(new ShapeItem(6291456L, 447, false, false));
        shapeBody.Pages().ipj().Items().Add(new ShapeItem(0L, 911, false, false));
        shapeBody.Pages().ipj().Items().Add(new ShapeItem(1L, 912, false, false));
        shapeBody.Pages().ipj().Items().Add(new ShapeItem(0L, 913, false, false));
        shapeBody.Pages().ipj().Items().Add(new ShapeItem(1L, 914, false, false));
        shapeBody.Pages().ipj().Items().Add(new ShapeItem(0L, 938, false, false));
        shapeBody.Pages().ipj().Items().Add(new ShapeItem(65536L, 1343, false, false));
        shapeBody.Trailer().aimf();
        shapeBody.Trailer().ailz(true);
        shapeBody.Trailer().aimb(true);
        // Same value that was passed to AddShapeAnchor for this picture.
        shapeBody.Trailer().ailq((long)this.nextShapeId);
        shapeBody.Fonts(new FontRecord());
        shapeBody.Fonts().aimj(new ShapeBlock());
        // Carries the position returned by AddBlip under key 260. Apart from the trailer id, it is
        // the only per-picture value among these properties.
        shapeBody.Fonts().aimi().Items().Add(new ShapeItem((long)blipIndex, 260, true, false));
        shapeBody.Fonts().aimi().Items().Add(new ShapeItem(0L, 267, false, false));
        shapeBody.Fonts().aimi().Items().Add(new ShapeItem(393216L, 319, false, false));
        shapeBody.Fonts().aimi().Items().Add(new ShapeItem(65536L, 386, false, false));
        shapeBody.Fonts().aimi().Items().Add(new ShapeItem(65536L, 388, false, false));
        shapeBody.Fonts().aimi().Items().Add(new ShapeItem(1048576L, 447, false, false));
        shapeBody.Fonts().aimi().Items().Add(new ShapeItem(524288L, 511, false, false));
        shapeBody.Fonts().aimi().Items().Add(new ShapeItem(0L, 769, false, false));
        shapeBody.Fonts().aimi().Items().Add(new ShapeItem(0L, 904, false, false));
        shapeBody.Fonts().aimi().Items().Add(new ShapeItem(2228256L, 959, false, false));
        shapeContainer.wec((RecordBase)shapeBody);
        context.agwc().akpc.lmn().apyk().lmf.nzu().Add(shapeContainer);
    }
}
