/*
 * Turns one DocumentModel into drawing records in a layout. ProcessDocument first attaches an
 * ActionHolder to the target, then AddDrawing fills the layout returned by target.aeeu().
 * AddDrawing calls AddBorder, which records a ShapeBorder sized from the document's point and
 * size. It then calls AddBlip, which stores the image bytes as a ShapeRecord and returns its
 * 1-based place in a linked chain that feeds the picture's options. The shapeId field is the only
 * state kept between calls and sets the ids written into the border and shape containers.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class DrawingConverter  {
    /// <summary>
    /// Advanced by 1 before and 3 after each ProcessDocument, so the first call writes id 3 (and 2
    /// for the group container) and leaves 6; the second call writes 7 and leaves 10.
    /// </summary>
    private int shapeId = 2;   

    /// <summary>
    /// Builds one ActionHolder, sets its flag to true and hands it to the target, once per
    /// processed document.
    /// </summary>
    private void AddAction(ActionTarget target) {
      ActionHolder actionHolder = new ActionHolder();
      actionHolder.aazq(PdfNamedAction.b(string.Empty, 9));
      actionHolder.aazq(true);
      target.__n5feceb66ffc86f38d952786c(actionHolder);
    }

    public void ProcessDocument(DocumentModel document, RecognitionMode mode, ActionTarget target) {
      // The increment must come before AddDrawing, which reads shapeId for the border and picture
      // and shapeId - 1 for the group container.
      ++this.shapeId;
      this.AddAction(target);
      this.AddDrawing(document, target.aeeu());
      this.shapeId += 3;
    }

    /// <summary>
    /// Stores the bytes in a new ShapeRecord, appends it to context.ahmz and links it as the tail
    /// of the chain under context.ahmy.lfm().tar(), returning its 1-based position there.
    /// context.ahmy must already be non-null, and a null array throws at data.Length.
    /// </summary>
    private static int AddBlip(byte[] data, DrawingContext context) {
      Msobliptype msobliptype = Msobliptype.MsoblipError;
      // JPEG needs more than 2 bytes starting 255, 216; PNG needs more than 8 bytes matching the
      // PNG signature; anything else, including an empty array, stays MsoblipError.
      if (data.Length > 2) {
        if (data[0] == (byte) 255 && data[1] == (byte) 216)
          msobliptype = Msobliptype.MsoblipJpeg;
        else if (data.Length > 8 && data[0] == (byte) 137 && data[1] == (byte) 80 && (data[2] == (byte) 78 && data[3] == (byte) 71) && (data[4] == (byte) 13 && data[5] == (byte) 10) && (data[6] == (byte) 26 && data[7] == (byte) 10))
          msobliptype = Msobliptype.MsoblipPng;
      }
      ShapeRecord shapeRecord = new ShapeRecord();
      shapeRecord.aajt(msobliptype);
      shapeRecord.aajs(msobliptype);
      shapeRecord.aajw(1L);
      shapeRecord.aajt((ShapeProperty) null);
      shapeRecord.aajs(data);
      shapeRecord.aajt(new byte[16]);
      shapeRecord.aajs((long) data.Length);
      shapeRecord.aajt(byte.MaxValue);
      context.ahmz.Add((object) shapeRecord);
      // With no ShapeFormat yet this is the first blip: a ShapeFormat is made whose first
      // ShapeProperty holds the record, and 1 is returned.
      if (context.ahmy.lfm().tar() == null) {
        context.ahmy.lfm().tas(new ShapeFormat());
        ShapeProperty firstProperty = new ShapeProperty();
        firstProperty.usc((RecordBase) shapeRecord);
        context.ahmy.lfm().tar().nnj().Add((object) firstProperty);
        return 1;
      }
      ShapeProperty shapeProperty = (ShapeProperty) context.ahmy.lfm().tar().nnj()[0];
      // Starting at 2 counts the new record after the first; each hop along a record's aajx() link
      // adds one, so with three records already chained the loop hops twice and returns 4.
      int index = 2;
      ShapeRecord lastRecord = (ShapeRecord) shapeProperty.usc();
      while (lastRecord.aajx() != null) {
        shapeProperty = lastRecord.aajx();
        ++index;
        lastRecord = (ShapeRecord) shapeProperty.usc();
      }
      ShapeProperty nextProperty = new ShapeProperty();
      nextProperty.usc((RecordBase) shapeRecord);
      lastRecord.aajt(nextProperty);
      return index;
    }

    /// <summary>
    /// Adds one ShapeBorder with the given id and the document's rectangle to layout.aefr().ahmx,
    /// creating ahmx on first use.
    /// </summary>
    private void AddBorder(DocumentModel document, int id, LayoutContext2 layout) {
      // Keeps urq() ending in the pair aeeh()-1, aeeh(): the first call starts the list with
      // aeeh()-1, later calls overwrite its last entry with it, and each call appends aeeh(). With
      // aeeh() at 10 and then 20 the list goes from 9, 10 to 9, 19, 20.
      if (layout.aefr().ahmx == null) {
        layout.aefr().ahmx = new ShapeData();
        layout.aefr().ahmx.urq().Add((object) (layout.aefq().aeeh() - 1L));
      } else {
        layout.aefr().ahmx.urq()[layout.aefr().ahmx.urq().Count - 1] = (object) (layout.aefq().aeeh() - 1L);
      }
      layout.aefr().ahmx.urq().Add((object) layout.aefq().aeeh());
      ShapeBorder shapeBorder = new ShapeBorder();
      shapeBorder.qcc((short) 0);
      shapeBorder.qca((short) 0);
      shapeBorder.qca(true);
      shapeBorder.qce((short) 3);
      if (shapeBorder.qce() == 3)
        shapeBorder.qce(false);
      shapeBorder.qcb((short) 0);
      shapeBorder.qca(id);
      // qco gets Y plus Height, qcm X, qcn X plus Width and qcl Y, each part converted by
      // UnitConverter.aitb before adding.
      shapeBorder.qcb().qco(UnitConverter.aitb((double) document.tbn().Y) + UnitConverter.aitb((double) document.tbo().Height));
      shapeBorder.qcb().qcm(UnitConverter.aitb((double) document.tbn().X));
      shapeBorder.qcb().qcn(UnitConverter.aitb((double) document.tbn().X) + UnitConverter.aitb((double) document.tbo().Width));
      shapeBorder.qcb().qcl(UnitConverter.aitb((double) document.tbn().Y));
      layout.aefr().ahmx.urr().Add((object) shapeBorder);
    }

    /// <summary>
    /// AddBorder and creating ahmy must come before AddBlip, which reads ahmy.lfm().
    /// </summary>
    private void AddDrawing(DocumentModel document, LayoutContext2 layout) {
      this.AddBorder(document, this.shapeId, layout);
      if (layout.aefr().ahmy == null)
        layout.aefr().ahmy = new DocumentData();
      int blipIndex = AddBlip(document.tbp(), layout.aefr());
      // Set up only for the first drawing: ackw becomes ackv plus one, ackx becomes 2 if it reads
      // 0 or else one more, ackv becomes 3 if acky reads 0 or else acky plus one, acky becomes
      // 2050, and four fixed colour entries go into a new ThemeData.
      if (layout.aefr().ahmy.lfm().tau() == null) {
        layout.aefr().ahmy.lfm().tas(new PropertyTable());
        LineSpacing2 lineSpacing = layout.aefr().ahmy.lfm().tau().ambq();
        lineSpacing.ackw(lineSpacing.ackv() + 1L);
        layout.aefr().ahmy.lfm().tau().ambq().ackx(layout.aefr().ahmy.lfm().tau().ambq().ackx() == 0L ? 2L : layout.aefr().ahmy.lfm().tau().ambq().ackx() + 1L);
        layout.aefr().ahmy.lfm().tau().ambq().ackv(layout.aefr().ahmy.lfm().tau().ambq().acky() == 0L ? 3L : layout.aefr().ahmy.lfm().tau().ambq().acky() + 1L);
        layout.aefr().ahmy.lfm().tau().ambq().acky(2050L);
        layout.aefr().ahmy.lfm().tau().ambp().nnf(1L);
        layout.aefr().ahmy.lfm().tau().ambp().nng(4L);
        layout.aefr().ahmy.lfm().tas(new ThemeData());
        layout.aefr().ahmy.lfm().tay().usa().Add((object) new ColorEntry((short) byte.MaxValue, (short) byte.MaxValue, (short) 0, false));
        layout.aefr().ahmy.lfm().tay().usa().Add((object) new ColorEntry((short) 0, (short) 0, (short) byte.MaxValue, false));
        layout.aefr().ahmy.lfm().tay().usa().Add((object) new ColorEntry((short) 128, (short) 128, (short) 128, false));
        layout.aefr().ahmy.lfm().tay().usa().Add((object) new ColorEntry((short) 247, (short) 0, (short) 0, false));
      } else {
        // Later drawings instead set acky to 1026 and ackv to one past the blip position, so a
        // picture at position 2 sets ackv to 3.
        layout.aefr().ahmy.lfm().tau().ambq().acky(1026L);
        layout.aefr().ahmy.lfm().tau().ambq().ackv((long) (blipIndex + 1));
      }
      if (layout.aefr().ahmy.lfn().ambh() == null)
        layout.aefr().ahmy.lfn().ambg(new TextBody());
      if (layout.aefr().ahmy.lfn().ambh().lfd == null)
        layout.aefr().ahmy.lfn().ambh().lfd = new TextRun();
      TextRun textRun = layout.aefr().ahmy.lfn().ambh().lfd;
      textRun.usu(textRun.ust() + 1L);
      layout.aefr().ahmy.lfn().ambh().lfd.uss(1025L);
      layout.aefr().ahmy.lfn().ambh().lfd.uss((short) 1);
      layout.aefr().ahmy.lfn().ambh().lfd.usr().wvx((short) 1);
      // The container lfg and its five options are built once and reused by all later drawings.
      if (layout.aefr().ahmy.lfn().ambh().lfg == null) {
        layout.aefr().ahmy.lfn().ambh().lfg = new ElementContainer();
        layout.aefr().ahmy.lfn().ambh().lfg.ahgd().afrk(true);
        layout.aefr().ahmy.lfn().ambh().lfg.ahgd().afrm(true);
        layout.aefr().ahmy.lfn().ambh().lfg.ahgd().afro(true);
        layout.aefr().ahmy.lfn().ambh().lfg.ahgb(new FontSetting());
        layout.aefr().ahmy.lfn().ambh().lfg.ahgj().ackz = FontSetting.aclb().usl();
        layout.aefr().ahmy.lfn().ambh().lfg.ahgb(new ColorSetting());
        layout.aefr().ahmy.lfn().ambh().lfg.ahgk().aecn = ColorSetting.aecp().usl();
        layout.aefr().ahmy.lfn().ambh().lfg.ahgb(new LineSetting());
        layout.aefr().ahmy.lfn().ambh().lfg.ahgf().afrw(new ShadowSetting());
        layout.aefr().ahmy.lfn().ambh().lfg.ahgf().afrv().aecb().Add((object) new ShapeOption(1048576L, 447, false, false));
        layout.aefr().ahmy.lfn().ambh().lfg.ahgf().afrv().aecb().Add((object) new ShapeOption(0L, 459, false, false));
        layout.aefr().ahmy.lfn().ambh().lfg.ahgf().afrv().aecb().Add((object) new ShapeOption(524288L, 511, false, false));
        layout.aefr().ahmy.lfn().ambh().lfg.ahgf().afrv().aecb().Add((object) new ShapeOption(9L, 772, false, false));
        layout.aefr().ahmy.lfn().ambh().lfg.ahgf().afrv().aecb().Add((object) new ShapeOption(65537L, 831, false, false));
      }
      if (layout.aefr().ahmy.lfn().ambh().lff == null)
        layout.aefr().ahmy.lfn().ambh().lff = new ShapeChildren();
      // The group record, carrying shapeId - 1, is added only while the children list is empty, so
      // it stays the first child.
      if (layout.aefr().ahmy.lfn().ambh().lff.nnj().Count == 0) {
        ShapeGroup shapeGroup = new ShapeGroup();
        ElementContainer elementContainer = new ElementContainer();
        elementContainer.ahgb(new BodyRecord());
        elementContainer.ahgd().afrs();
        elementContainer.ahgd().afrd(true);
        elementContainer.ahgd().afri(true);
        elementContainer.ahgd().afrd((long) (this.shapeId - 1));
        shapeGroup.usc((RecordBase) elementContainer);
        layout.aefr().ahmy.lfn().ambh().lff.nnj().Add((object) shapeGroup);
      }
      // Each call adds one picture group carrying the current shapeId; the option built with 260
      // carries the chain position returned by AddBlip.
      ShapeGroup pictureGroup = new ShapeGroup();
      ElementContainer pictureContainer = new ElementContainer();
      pictureContainer.ahgb(new FontSetting());
      pictureContainer.ahgj().ackz = FontSetting.aclb().usl();
      pictureContainer.ahgb(new ColorSetting());
      pictureContainer.ahgk().aecn = ColorSetting.aecp().usl();
      pictureContainer.ahgb(new MarkerRecord());
      pictureContainer.ahgh().ilk().wvx(0L);
      pictureContainer.ahgh().ilk().wvx(61730);
      pictureContainer.ahgh().ilk().wvx((short) 7);
      pictureContainer.ahgh().ilk().wvy((short) 3);
      pictureContainer.ahgh().ilj(new ShadowSetting());
      pictureContainer.ahgh().ili().aecb().Add((object) new ShapeOption(6291456L, 447, false, false));
      pictureContainer.ahgh().ili().aecb().Add((object) new ShapeOption(0L, 911, false, false));
      pictureContainer.ahgh().ili().aecb().Add((object) new ShapeOption(1L, 912, false, false));
      pictureContainer.ahgh().ili().aecb().Add((object) new ShapeOption(0L, 913, false, false));
      pictureContainer.ahgh().ili().aecb().Add((object) new ShapeOption(1L, 914, false, false));
      pictureContainer.ahgh().ili().aecb().Add((object) new ShapeOption(0L, 938, false, false));
      pictureContainer.ahgh().ili().aecb().Add((object) new ShapeOption(65536L, 1343, false, false));
      pictureContainer.ahgd().afrs();
      pictureContainer.ahgd().afrm(true);
      pictureContainer.ahgd().afro(true);
      pictureContainer.ahgd().afrd((long) this.shapeId);
      pictureContainer.ahgb(new LineSetting());
      pictureContainer.ahgf().afrw(new ShadowSetting());
      pictureContainer.ahgf().afrv().aecb().Add((object) new ShapeOption((long) blipIndex, 260, true, false));
      pictureContainer.ahgf().afrv().aecb().Add((object) new ShapeOption(0L, 267, false, false));
      pictureContainer.ahgf().afrv().aecb().Add((object) new ShapeOption(393216L, 319, false, false));
      pictureContainer.ahgf().afrv().aecb().Add((object) new ShapeOption(65536L, 386, false, false));
      pictureContainer.ahgf().afrv().aecb().Add((object) new ShapeOption(65536L, 388, false, false));
      pictureContainer.ahgf().afrv().aecb().Add((object) new ShapeOption(1048576L, 447, false, false));
      pictureContainer.ahgf().afrv().aecb().Add((object) new ShapeOption(524288L, 511, false, false));
      pictureContainer.ahgf().afrv().aecb().Add((object) new ShapeOption(0L, 769, false, false));
      pictureContainer.ahgf().afrv().aecb().Add((object) new ShapeOption(0L, 904, false, false));
      pictureContainer.ahgf().afrv().aecb().Add((object) new ShapeOption(2228256L, 959, false, false));
      pictureGroup.usc((RecordBase) pictureContainer);
      layout.aefr().ahmy.lfn().ambh().lff.nnj().Add((object) pictureGroup);
    }
  }
