/*
 * Reads and writes a record made of a required header and index, plus up to eleven optional
 * sections. Read first checks a leading marker built by CreateDefault and then reads the header.
 * Each optional section except Content gets a fresh object only when Marker2.upj matches that
 * section's marker against the reader. Write emits the marker, the header, the index and every
 * non-null section in the same order. It then seeks back and rewrites the header with a size taken
 * from stream positions, so the output stream must support seeking.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class CompositeRecord : SerializableBase
{
 public Header2 GetPrimaryHeader()
 {
  return primaryHeader;
 }

 public void SetPrimaryHeader(Header2 value)
 {
  primaryHeader = value;
 }
 public Footer GetTrailer()
 {
  return trailer;
 }

 public void SetTrailer(Footer value)
 {
  trailer = value;
 }
 public IndexTable GetIndex()
 {
  return index;
 }

 public void SetIndex(IndexTable value)
 {
  index = value;
 }
 public Body GetContent()
 {
  return content;
 }

 public void SetContent(Body value)
 {
  content = value;
 }
 public Extent GetBounds()
 {
  return bounds;
 }

 public void SetBounds(Extent value)
 {
  bounds = value;
 }
 public Coordinate GetOrigin()
 {
  return origin;
 }

 public void SetOrigin(Coordinate value)
 {
  origin = value;
 }
 public Style2 GetAppearance()
 {
  return appearance;
 }

 public void SetAppearance(Style2 value)
 {
  appearance = value;
 }
 public Matrix2 GetTransform()
 {
  return transform;
 }

 public void SetTransform(Matrix2 value)
 {
  transform = value;
 }
 public Color2 GetFill()
 {
  return fill;
 }

 public void SetFill(Color2 value)
 {
  fill = value;
 }
 public Path2 GetOutline()
 {
  return outline;
 }

 public void SetOutline(Path2 value)
 {
  outline = value;
 }
 public Symbol GetGlyph()
 {
  return glyph;
 }

 public void SetGlyph(Symbol value)
 {
  glyph = value;
 }
 public Coordinate GetAnchor()
 {
  return anchor;
 }

 public void SetAnchor(Coordinate value)
 {
  anchor = value;
 }
 public Style2 GetHighlight()
 {
  return highlight;
 }

 public void SetHighlight(Style2 value)
 {
  highlight = value;
 }

 /// <summary>
 /// Builds a new marker on each call. Read compares against it and Write writes it, so changing
 /// these values changes both the check and the output.
 /// </summary>
 public static Marker2 CreateDefault()
 {
  Marker2 marker = new Marker2();
  marker.upm(15);
  marker.upk((short)0);
  marker.upk(61444);
  return marker;
 }

 protected override void Read(BinaryReader reader)
 {
  int key = 15;
  if (!Marker2.upj(CreateDefault(), reader))
  {
   throw new Exception(PdfNamedAction.b("臚䉜䈞䉠䌲ᑄ唆坈", key));
  }
  GetPrimaryHeader().Read(reader);
  if (Marker2.upj(Footer.acyl(), reader))
  {
   SetTrailer(new Footer());
   GetTrailer().Read(reader);
  }
  GetIndex().Read(reader);
  // Content has no marker of its own: it is read only when the index reports agls() true and
  // aglp() false. Write, however, emits any non-null Content, so the index flags and Content must
  // agree for the record to read back in step.
  if (GetIndex().agls() && !GetIndex().aglp())
  {
   SetContent(new Body());
   GetContent().Read(reader);
  }
  if (Marker2.upj(Extent.agmf(), reader))
  {
   SetBounds(new Extent());
   GetBounds().Read(reader);
  }
  // Origin and Anchor share the Coordinate marker, just as Appearance and Highlight share the
  // Style2 marker. Only their place in this sequence tells them apart, so these checks must stay
  // in the same order as the writes in Write.
  if (Marker2.upj(Coordinate.ptg(), reader))
  {
   SetOrigin(new Coordinate());
   GetOrigin().Read(reader);
  }
  if (Marker2.upj(Style2.hur(), reader))
  {
   SetAppearance(new Style2());
   GetAppearance().Read(reader);
  }
  if (Marker2.upj(Matrix2.uqf(), reader))
  {
   SetTransform(new Matrix2());
   GetTransform().Read(reader);
  }
  if (Marker2.upj(Color2.acyw(), reader))
  {
   SetFill(new Color2());
   GetFill().Read(reader);
  }
  if (Marker2.upj(Path2.aevn(), reader))
  {
   SetOutline(new Path2());
   GetOutline().Read(reader);
  }
  if (Marker2.upj(Symbol.aevk(), reader))
  {
   SetGlyph(new Symbol());
   GetGlyph().Read(reader);
  }
  if (Marker2.upj(Coordinate.ptg(), reader))
  {
   SetAnchor(new Coordinate());
   GetAnchor().Read(reader);
  }
  if (Marker2.upj(Style2.hur(), reader))
  {
   SetHighlight(new Style2());
   GetHighlight().Read(reader);
  }
 }

 protected override void Write(BinaryWriter writer)
 {
  long headerPosition = 0L;
  long endPosition = 0L;
  CreateDefault().upk().Write(writer);
  // The position after the marker is where the header starts. It is saved so the header can be
  // written again once the end of the record is known.
  headerPosition = writer.BaseStream.Position;
  GetPrimaryHeader().Write(writer);
  if (GetTrailer() != null)
  {
   GetTrailer().Write(writer);
  }
  GetIndex().Write(writer);
  if (GetContent() != null)
  {
   GetContent().Write(writer);
  }
  if (GetBounds() != null)
  {
   GetBounds().Write(writer);
  }
  if (GetOrigin() != null)
  {
   GetOrigin().Write(writer);
  }
  if (GetAppearance() != null)
  {
   GetAppearance().Write(writer);
  }
  if (GetTransform() != null)
  {
   GetTransform().Write(writer);
  }
  if (GetFill() != null)
  {
   GetFill().Write(writer);
  }
  if (GetOutline() != null)
  {
   GetOutline().Write(writer);
  }
  if (GetGlyph() != null)
  {
   GetGlyph().Write(writer);
  }
  if (GetAnchor() != null)
  {
   GetAnchor().Write(writer);
  }
  if (GetHighlight() != null)
  {
   GetHighlight().Write(writer);
  }
  endPosition = writer.BaseStream.Position;
  writer.BaseStream.Position = headerPosition;
  // Example: with the header starting at position 20 and the stream ending at 120, www receives
  // 120 - 20 - 8 = 92.
  GetPrimaryHeader().www(endPosition - headerPosition - 8);
  // The header is written over its first copy, which only works if its written length does not
  // change with the new value. The position is then restored to the end so later writes append
  // after the record.
  GetPrimaryHeader().Write(writer);
  writer.BaseStream.Position = endPosition;
 }

 public CompositeRecord()
 {
  primaryHeader = new Header2();
  index = new IndexTable();
 }
}
