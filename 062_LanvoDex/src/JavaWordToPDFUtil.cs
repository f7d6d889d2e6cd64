/*
 * Adds each picture to a document as a new page holding one picture shape. Convert increments the
 * shared shapeId counter and adds a page through InsertNewPage. It then calls ConvertPicture,
 * which records an anchor with the picture's bounds, appends the image bytes to the picture store
 * through ConvertEscher, and adds shape records that point at the returned store position. The
 * shared drawing objects are created on the first picture and extended on later ones. shapeId
 * rises by 4 per call, so the first picture gets id 3 and the second gets id 7.
 */
using System;
using System.Drawing;
using LanvoDex.Actions; // PdfNamedAction
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW; // Msobliptype

/// <summary>
/// Picture to Word shape conversion util
/// </summary>
internal class JavaWordToPDFUtil
{
  /// <summary>
  /// id of the next shape
  /// </summary>
  private int shapeId = 2;

  /// <summary>
  /// Inserts the new page.
  /// </summary>
  /// <param name="handler">The handler.</param>
  private void InsertNewPage(oq handler)
  {
    sprᮏ section = new sprᮏ();
    section.ᜀ(PdfNamedAction.b(string.Empty, 17));
    section.ᜁ(true);

    handler.ᜀ(section);
  }

  /// <summary>
  /// Converts the specified picture.
  /// </summary>
  /// <param name="image">The picture.</param>
  /// <param name="recognitionMode">The recognition mode.</param>
  /// <param name="handler">The handler.</param>
  public void Convert(sprᷙ image,
                      LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode recognitionMode, 
                      oq handler)
  {
    // This runs before the conversion so the picture shape and its anchor use the new id, and the
    // group shape can take shapeId - 1. On the first call shapeId goes from 2 to 3, so the group
    // shape gets id 2.
    shapeId++;

    // add new page
    InsertNewPage(handler);

    // convert picture
    ConvertPicture(image, handler.ᜁ());
    // Together with the increment above this moves shapeId up by 4, so the next call starts at 7.
    shapeId += 3;
  }

  /// <summary>
  /// Adds the picture data to the picture store.
  /// </summary>
  /// <param name="data">The data.</param>
  /// <param name="drawing">The drawing.</param>
  /// <returns>index of the picture in the store</returns>
  private static int ConvertEscher(byte[] data, ra drawing)
  {
    // MsoblipError is kept when neither signature matches, including data of 2 bytes or fewer.
    Msobliptype blipType = Msobliptype.MsoblipError;

    // get the type of image
    if (data.Length > 2)
    {
      // ff d8 is jpg
      if (data[0] == 0xFF &&
          data[1] == 0xD8)
      {
        blipType = Msobliptype.MsoblipJpeg; // jpg
      }
      // 89 'P' 'N' 'G' \r \n 1a \n is png
      else if (data.Length > 8 &&
               data[0] == 0x89 &&
               data[1] == (byte)'P' &&
               data[2] == (byte)'N' &&
               data[3] == (byte)'G' &&
               data[4] == (byte)'\r' &&
               data[5] == (byte)'\n' &&
               data[6] == 0x1A &&
               data[7] == (byte)'\n')
      {
        blipType = Msobliptype.MsoblipPng; // png
      }
    }

    sprᶇ blip = new sprᶇ();
    blip.ᜀ(blipType);
    blip.ᜁ(blipType);
    blip.ᜁ(1L);
    blip.ᜀ((sprᴙ)null);
    blip.ᜀ(data);
    blip.ᜁ(new byte[16]);
    blip.ᜂ((long)data.Length);
    blip.ᜀ(255);
    // The blip is added to this list on every call, even when its type stays MsoblipError.
    drawing.ᜂ.Add(blip);

    // first picture: create the store
    if (drawing.lpn.ᜀ().ᜅ() == null)
    {
      drawing.lpn.ᜀ().ᜀ(new sprᩝ());
      sprᴙ record = new sprᴙ();
      record.ᜀ((spr័)blip);
      drawing.lpn.ᜀ().ᜅ().ᜃ().Add(record);
      return 1;
    }

    // move to the last entry of the store
    sprᴙ entry = (sprᴙ)drawing.lpn.ᜀ().ᜅ().ᜃ()[0];
    // Later blips are chained from the first list entry through ᜋ() rather than added to the list.
    // pos starts at 2 for the entry after the first. With three blips already chained, the loop
    // runs twice and returns 4.
    int pos = 2;
    sprᶇ lastBlip = (sprᶇ)entry.ᜀ();
    while (lastBlip.ᜋ() != null)
    {
      entry = lastBlip.ᜋ();
      pos++;
      lastBlip = (sprᶇ)entry.ᜀ();
    }

    sprᴙ next = new sprᴙ();
    next.ᜀ((spr័)blip);
    lastBlip.ᜀ(next);

    return pos;
  }

  /// <summary>
  /// Adds the anchor of the shape.
  /// </summary>
  /// <param name="image">The picture.</param>
  /// <param name="id">The shape id.</param>
  /// <param name="document">The document.</param>
  private void AddShapeAnchor(sprᷙ image, int id, sprᢼ document)
  {
    var drawing = document.ᜇ();

    // The list ends in the pair value - 1, value. A later call overwrites the old last item and
    // appends again. For example, 10 gives [9, 10], then 15 gives [9, 14, 15].
    if (drawing.lpm == null)
    {
      drawing.lpm = new sprᡫ();
      drawing.lpm.ᜀ().Add(document.ᜁ().ᜂ() - 1L);
    }
    else
    {
      drawing.lpm.ᜀ()[drawing.lpm.ᜀ().Count - 1] = document.ᜁ().ᜂ() - 1L;
    }

    drawing.lpm.ᜀ().Add(document.ᜁ().ᜂ());

    sprᬬ anchor = new sprᬬ();
    anchor.ᜀ((short)0);
    anchor.ᜂ((short)0);
    anchor.ᜀ(true);
    anchor.ᜁ((short)3);

    if (anchor.ᜆ() == 3)
    {
      anchor.ᜁ(false);
    }

    anchor.ᜃ((short)0);
    anchor.ᜀ(id);

    // position and size of the picture
    PointF position = image.ᜃ();
    SizeF size = image.ᜂ();

    sprᬬ.fo bounds = anchor.ᜃ();
    // Each coordinate term goes through sprᢾ.ᜋ separately before the terms are added. Position
    // (10, 20) and size (100, 50) give ᜋ(20)+ᜋ(50), ᜋ(10), ᜋ(10)+ᜋ(100) and ᜋ(20).
    bounds.ᜀ(sprᢾ.ᜋ((double)position.Y) + sprᢾ.ᜋ((double)size.Height));
    bounds.ᜂ(sprᢾ.ᜋ((double)position.X));
    bounds.ᜃ(sprᢾ.ᜋ((double)position.X) + sprᢾ.ᜋ((double)size.Width));
    bounds.ᜁ(sprᢾ.ᜋ((double)position.Y));

    drawing.lpm.ᜁ().Add(anchor);
  }

  /// <summary>
  /// Converts the picture into a shape of the document.
  /// </summary>
  /// <param name="image">The picture.</param>
  /// <param name="document">The document.</param>
  private void ConvertPicture(sprᷙ image, sprᢼ document)
  {
    AddShapeAnchor(image, shapeId, document);

    var drawing = document.ᜇ();

    // ConvertEscher reads drawing.lpn without a null check, so lpn must exist before that call.
    if (drawing.lpn == null)
    {
      drawing.lpn = new sprṆ();
    }

    int blipIndex = ConvertEscher(image.ᜀ(), drawing);

    var group = drawing.lpn.ᜀ();

    // Fixed header values and the four sprᰟ entries are set only for the first picture. Later
    // pictures overwrite the header with 1026 and blipIndex + 1, so store position 2 gives 3.
    if (group.ᜁ() == null)
    {
      group.ᜀ(new sprὔ());

      mz header = group.ᜁ().ᜃ();
      header.ᜁ(header.ᜁ() + 1L);
      header.ᜃ(header.ᜂ() == 0L ? 2L : header.ᜂ() + 1L);
      header.ᜂ(header.ᜀ() == 0L ? 3L : header.ᜀ() + 1L);
      header.ᜀ(2050L);
      group.ᜁ().ᜁ().ᜁ(1L);
      group.ᜁ().ᜁ().ᜀ(4L);

      group.ᜀ(new ik());
      group.ᜆ().ᜂ().Add(new sprᰟ((short)255, (short)255, (short)0, false));
      group.ᜆ().ᜂ().Add(new sprᰟ((short)0, (short)0, (short)255, false));
      group.ᜆ().ᜂ().Add(new sprᰟ((short)128, (short)128, (short)128, false));
      group.ᜆ().ᜂ().Add(new sprᰟ((short)247, (short)0, (short)0, false));
    }
    else
    {
      group.ᜁ().ᜃ().ᜀ(1026L);
      group.ᜁ().ᜃ().ᜂ((long)(blipIndex + 1));
    }

    var store = drawing.lpn.ᜁ();

    if (store.ᜁ() == null)
    {
      store.ᜀ(new sprử());
    }

    var container = store.ᜁ();

    if (container.ᜁ == null)
    {
      container.ᜁ = new sprᬱ();
    }

    sprᬱ groupData = container.ᜁ;
    // This counter is raised by one for every converted picture, while the other values here are
    // reset each time.
    groupData.ᜁ(groupData.ᜁ() + 1L);
    groupData.ᜀ(1025L);
    groupData.ᜀ((short)1);
    groupData.ᜄ().ᜀ((short)1);

    // This shape record is built once per container and shared by all later pictures.
    if (container.ᜄ == null)
    {
      container.ᜄ = new qx();
      container.ᜄ.ᜈ().ᜋ(true);
      container.ᜄ.ᜈ().ᜊ(true);
      container.ᜄ.ᜈ().ᜁ(true);
      container.ᜄ.ᜀ(new na());
      container.ᜄ.ᜌ().jxg = na.ᜀ().ᜁ();
      container.ᜄ.ᜀ(new sprḣ());
      container.ᜄ.ᜅ().kkt = sprḣ.ᜀ().ᜁ();
      container.ᜄ.ᜀ(new ps());
      container.ᜄ.ᜋ().ᜀ(new spr᭄());
      container.ᜄ.ᜋ().ᜂ().ᜀ().Add(new sprᣣ(1048576L, 447, false, false));
      container.ᜄ.ᜋ().ᜂ().ᜀ().Add(new sprᣣ(0L, 459, false, false));
      container.ᜄ.ᜋ().ᜂ().ᜀ().Add(new sprᣣ(524288L, 511, false, false));
      container.ᜄ.ᜋ().ᜂ().ᜀ().Add(new sprᣣ(9L, 772, false, false));
      container.ᜄ.ᜋ().ᜂ().ᜀ().Add(new sprᣣ(65537L, 831, false, false));
    }

    if (container.ᜃ == null)
    {
      container.ᜃ = new sprᡘ();
    }

    // group shape
    if (container.ᜃ.ᜃ().Count == 0)
    {
      sprᤸ groupRecord = new sprᤸ();
      qx groupShape = new qx();
      groupShape.ᜀ(new my());
      groupShape.ᜈ().ᜇ();
      groupShape.ᜈ().ᜂ(true);
      groupShape.ᜈ().ᜇ(true);
      groupShape.ᜈ().ᜀ((long)(shapeId - 1));
      groupRecord.ᜀ((spr័)groupShape);
      container.ᜃ.ᜃ().Add(groupRecord);
    }

    // picture shape
    sprᤸ shapeRecord = new sprᤸ();
    qx shape = new qx();
    shape.ᜀ(new na());
    shape.ᜌ().jxg = na.ᜀ().ᜁ();
    shape.ᜀ(new sprḣ());
    shape.ᜅ().kkt = sprḣ.ᜀ().ᜁ();
    shape.ᜁ(new sprᷨ());
    shape.ᜆ().ᜁ().ᜀ(0L);
    shape.ᜆ().ᜁ().ᜀ(61730);
    shape.ᜆ().ᜁ().ᜀ((short)7);
    shape.ᜆ().ᜁ().ᜁ((short)3);
    shape.ᜆ().ᜀ(new spr᭄());
    shape.ᜆ().ᜂ().ᜀ().Add(new sprᣣ(6291456L, 447, false, false));
    shape.ᜆ().ᜂ().ᜀ().Add(new sprᣣ(0L, 911, false, false));
    shape.ᜆ().ᜂ().ᜀ().Add(new sprᣣ(1L, 912, false, false));
    shape.ᜆ().ᜂ().ᜀ().Add(new sprᣣ(0L, 913, false, false));
    shape.ᜆ().ᜂ().ᜀ().Add(new sprᣣ(1L, 914, false, false));
    shape.ᜆ().ᜂ().ᜀ().Add(new sprᣣ(0L, 938, false, false));
    shape.ᜆ().ᜂ().ᜀ().Add(new sprᣣ(65536L, 1343, false, false));
    shape.ᜈ().ᜇ();
    shape.ᜈ().ᜊ(true);
    shape.ᜈ().ᜁ(true);
    // This is the same id passed to AddShapeAnchor, which ties the shape to its anchor.
    shape.ᜈ().ᜀ((long)shapeId);
    shape.ᜀ(new ps());
    shape.ᜋ().ᜀ(new spr᭄());
    // 260 is the index of the picture in the store
    shape.ᜋ().ᜂ().ᜀ().Add(new sprᣣ((long)blipIndex, 260, true, false));
    shape.ᜋ().ᜂ().ᜀ().Add(new sprᣣ(0L, 267, false, false));
    shape.ᜋ().ᜂ().ᜀ().Add(new sprᣣ(393216L, 319, false, false));
    shape.ᜋ().ᜂ().ᜀ().Add(new sprᣣ(65536L, 386, false, false));
    shape.ᜋ().ᜂ().ᜀ().Add(new sprᣣ(65536L, 388, false, false));
    shape.ᜋ().ᜂ().ᜀ().Add(new sprᣣ(1048576L, 447, false, false));
    shape.ᜋ().ᜂ().ᜀ().Add(new sprᣣ(524288L, 511, false, false));
    shape.ᜋ().ᜂ().ᜀ().Add(new sprᣣ(0L, 769, false, false));
    shape.ᜋ().ᜂ().ᜀ().Add(new sprᣣ(0L, 904, false, false));
    shape.ᜋ().ᜂ().ᜀ().Add(new sprᣣ(2228256L, 959, false, false));
    shapeRecord.ᜀ((spr័)shape);
    container.ᜃ.ᜃ().Add(shapeRecord);
  }
}
