/*
 * Serializes pictures, picture shapes, inline shapes, picture frames and text boxes into one
 * MemoryStream, most of them as a 68-byte descriptor header followed by an Escher container or raw
 * image bytes. Such a write reserves the header gap, writes the body, measures what was written,
 * seeks back to fill in the descriptor with that total, then seeks to the end so the next write
 * appends. The descriptor field is shared state: some methods replace it, while WritePicture and
 * WriteTextBox may keep and change whatever an earlier call left there. Every write method returns
 * the stream position after the object.
 */
using System.IO;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Core.DataStreamParser.Escher;

internal class PictureWriter
{
  private MemoryStream stream;
  /// <summary>
  /// Starts as a fresh descriptor and is replaced by WritePicture (only when the shape has image
  /// data), WriteInlineShape and WritePictureFrame; Descriptor returns this same object.
  /// </summary>
  private PictureDescriptor descriptor = new PictureDescriptor();

  internal PictureWriter(MemoryStream stream)
  {
    this.stream = stream;
  }

  internal MemoryStream BaseStream()
  {
    return this.stream;
  }

  internal PictureDescriptor Descriptor()
  {
    return this.descriptor;
  }

  internal int WritePicture(
    DocPicture picture,
    int position,
    int unitExceptFileSize)
  {
    // Only a shape with non-empty image data supplies its own descriptor clone; otherwise the
    // descriptor from the previous call, or the initial one, is reused and reconfigured below.
    if (!picture.PictureShape.GetDescriptor().GetImageData().IsEmpty())
      this.descriptor = picture.PictureShape.GetDescriptor().Clone();
    this.descriptor.SetDimensions(position, unitExceptFileSize, picture.HeightScale, picture.WidthScale);
    // These fixed values overwrite whatever the cloned descriptor held, so they never carry over
    // from the source shape.
    this.descriptor.MetafileHandle = 0;
    this.descriptor.MappingMode = (short) 100;
    this.descriptor.PictureKind = (byte) 8;

    EscherContainer container = new EscherContainer(picture.Document);
    container.SetPicture(picture);
    // TotalSize is only known after the container is written, so the header start is remembered
    // and its 68 bytes skipped. Example: at Position 1000 with a 500-byte container, Position
    // becomes 1568, TotalSize is 568 (header included), the descriptor goes at 1000 and the stream
    // is left at 1568.
    long num2 = this.stream.Position;
    this.stream.Position += 68L;
    container.Write((Stream) this.stream);
    int num3 = (int) this.stream.Position;
    this.descriptor.TotalSize = num3 - (int) num2;
    this.descriptor.HeaderSize = 68;
    // The descriptor must fit the 68 reserved bytes; anything longer would overwrite the start of
    // the container just written.
    this.stream.Position = num2;
    this.descriptor.Write((Stream) this.stream);
    this.stream.Position = (long) num3;
    return num3;
  }

  internal int WritePictureShape(IPictureShape shapeInfo2)
  {
    // Three cases: a stored container with a header size other than 68, a stored container with a
    // 68-byte header, or no container but raw image bytes; if none applies nothing is written and
    // the current Position is returned.
    EscherContainer container = shapeInfo2.GetContainer();
    if (container != null)
    {
      // A non-68 header is written as stored, ahead of the container, without recomputing
      // TotalSize.
      if (shapeInfo2.GetDescriptor().HeaderSize != 68)
      {
        shapeInfo2.GetDescriptor().Write((Stream) this.stream);
        container.Write((Stream) this.stream);
      }
      else
      {
        long position = this.stream.Position;
        this.stream.Position += 68L;
        container.Write((Stream) this.stream);
        int num1 = (int) this.stream.Position;
        shapeInfo2.GetDescriptor().TotalSize = num1 - (int) position;
        shapeInfo2.GetDescriptor().HeaderSize = 68;
        this.stream.Position = position;
        shapeInfo2.GetDescriptor().Write((Stream) this.stream);
        this.stream.Position = (long) num1;
      }
    }
    else if (shapeInfo2.GetDescriptor() != null && shapeInfo2.GetImageBytes() != null)
    {
      long position = this.stream.Position;
      this.stream.Position += 68L;
      // BinaryWriter passes the array straight to the underlying stream, so Position below already
      // includes the bytes; the writer is not disposed, which keeps the MemoryStream open.
      BinaryWriter binaryWriter = new BinaryWriter((Stream) this.stream);
      binaryWriter.Write(shapeInfo2.GetImageBytes());
      int num1 = (int) this.stream.Position;
      shapeInfo2.GetDescriptor().TotalSize = num1 - (int) position;
      shapeInfo2.GetDescriptor().HeaderSize = 68;
      this.stream.Position = position;
      shapeInfo2.GetDescriptor().Write((Stream) this.stream);
      this.stream.Position = (long) num1;
    }
    return (int) this.stream.Position;
  }

  internal int WriteShape(ShapeObject shapeObject, IEscherContext escherContext)
  {
    // Shapes flagged IsNeedDummyWhenInline get a hand-built picture frame; all others get a
    // container built by the Escher context.
    if (shapeObject.IsNeedDummyWhenInline)
      return this.WritePictureFrame(shapeObject, escherContext);
    return this.WriteInlineShape(shapeObject, escherContext);
  }

  private int WriteInlineShape(ShapeObject shapeObject, IEscherContext escherContext)
  {
    this.descriptor = new PictureDescriptor(shapeObject);
    EscherContainer container = escherContext.CreateShapeContainer(shapeObject, EscherShapeKind.InlineReal);
    long position = this.stream.Position;
    this.stream.Position += 68L;
    container.Write((Stream) this.stream);
    int num = (int) this.stream.Position;
    this.descriptor.TotalSize = (int) ((long) num - position);
    this.descriptor.HeaderSize = 68;
    this.stream.Position = position;
    this.descriptor.Write((Stream) this.stream);
    this.stream.Position = (long) num;
    return num;
  }

  private int WritePictureFrame(ShapeObject shapeObject, IEscherContext escherContext)
  {
    this.descriptor = new PictureDescriptor(shapeObject);
    EscherContainer container = new EscherContainer(shapeObject.Document);

    EscherShapeRecord shapeRecord = new EscherShapeRecord(shapeObject.Document);
    shapeRecord.SetShapeId(shapeObject.Id);
    shapeRecord.SetShapeType(EscherShapeType.msosptPictureFrame);
    shapeRecord.SetHasAnchor(true);
    shapeRecord.SetHasShapeType(true);
    container.Children().Add(shapeRecord);

    EscherOptionsRecord options = new EscherOptionsRecord(shapeObject.Document);
    EscherTertiaryOptionsRecord tertiaryOptions = new EscherTertiaryOptionsRecord(shapeObject.Document);
    // The shape fills both property tables and its shape flags first; the defaults below are added
    // only for property ids it did not set.
    shapeObject.FillEscherProperties(options.GetPropertyTable(), tertiaryOptions.GetProperties(), shapeRecord.GetShapeFlags());

    if (!options.GetPropertyTable().ContainsKey(127))
    {
      EscherProperty property1 = new EscherSimpleProperty(127, false, 20971840U);
      options.GetPropertyTable().AddProperty(property1);
    }

    if (!tertiaryOptions.GetProperties().ContainsKey(1343))
    {
      EscherProperty property2 = new EscherSimpleProperty(1343, false, 65537U);
      tertiaryOptions.GetProperties().AddProperty(property2);
    }

    if (options.GetPropertyTable().Count > 0)
      container.Children().Add(options);
    if (tertiaryOptions.GetProperties().Count > 0)
      container.Children().Add(tertiaryOptions);

    EscherClientAnchor span = new EscherClientAnchor(shapeObject.Document);
    // The anchor data comes from the Escher context, and the anchor is flagged Inline and added as
    // the last child.
    span.SetData(escherContext.GetAnchorData(shapeObject, true));

    span.SetFlags(EscherClientAnchorFlags.Inline);
    container.Children().Add(span);
    long position = this.stream.Position;
    this.stream.Position += 68L;
    container.Write((Stream) this.stream);
    int num2 = (int) this.stream.Position;
    this.descriptor.TotalSize = (int) ((long) num2 - position);
    this.descriptor.HeaderSize = 68;
    this.stream.Position = position;
    this.descriptor.Write((Stream) this.stream);
    this.stream.Position = (long) num2;
    return num2;
  }

  internal int WriteTextBox(WelriTec.Formatting.TextBoxFormat textBox)
  {
    EscherContainer container = new EscherContainer(textBox.Document);
    container.InitializeTextBox();

    // Height and width are scaled by 20 and rounded to whole units, so a height of 36.4 gives 728;
    // height goes in the first dimension slot and width in the second, both scales at 100.
    int unitExceptFileSize = (int) System.Math.Round((double) (textBox.Height * 20f));
    int num = (int) System.Math.Round((double) (textBox.Width * 20f));
    // The shared descriptor is not replaced here, so fields this method does not set keep the
    // values of the previous write.
    this.descriptor.SetDimensions(unitExceptFileSize, num, 100f, 100f);
    int position1 = (int) this.stream.Position;
    this.stream.Position = (long) (position1 + 68);
    container.Write((Stream) this.stream);
    int position = (int) this.stream.Position;
    this.descriptor.TotalSize = position - position1;
    this.descriptor.HeaderSize = 68;
    // Mapping mode and kind are set after the container is written but before the descriptor is,
    // so they still reach the header.
    this.descriptor.MappingMode = (short) 100;
    this.descriptor.PictureKind = (byte) 2;
    this.stream.Position = (long) position1;
    this.descriptor.Write((Stream) this.stream);
    this.stream.Position = (long) position;
    return position;
  }
}
