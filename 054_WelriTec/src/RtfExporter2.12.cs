/*
 * Builds the exporter's output text for a table of contents, OLE objects and pictures, each as a
 * fixed sequence of strings from BookmarkStart.b joined with separator, measured values and
 * per-byte dumps. WriteTableOfContents adds its result to ColorBuffer() and leaves the entry on
 * ContextStack(), while WriteOleObject pushes a new embed Field onto FieldStack() and returns its
 * buffer to the caller. Pictures enter through WritePicture, which drops skipped or imageless
 * pictures and sends the rest to the inline or floating writer. Those writers share
 * WriteScaleAndCrop, EncodeOrderIndex and the byte writers, so every picture variant emits the
 * same scale, crop, size and order-index sequence.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RtfExporter2 : RtfWriterBase, IDisposable
{
   private void WriteTableOfContents(TableOfContent toc)
   {
      int num = 10;
      // The entry is pushed and not popped in this method, so it stays on ContextStack() after the
      // method returns.
      ContextStack().Push(toc);
      ContentBuffer hashSet = new ContentBuffer();
      hashSet.AddText(Environment.NewLine);
      hashSet.AddText(BookmarkStart.b("", num) + separator + BookmarkStart.b("", num));
      // A locked field gets one extra separator-led piece; unlocked fields go straight to the
      // common sequence below.
      if (toc.TOCField.IsLocked)
      {
         hashSet.AddText(separator + BookmarkStart.b("", num));
      }
      hashSet.AddText(separator + BookmarkStart.b("", num));
      hashSet.AddText(BookmarkStart.b("", num) + separator + BookmarkStart.b("", num) + separator + BookmarkStart.b("", num));
      // Run properties come from the field's character format and are placed before the field
      // value text.
      hashSet.AddText(BuildRunProperties(toc.TOCField.CharacterFormat));
      hashSet.AddText(BookmarkStart.b("", num));
      hashSet.AddText(toc.TOCField.Value);
      // Every occurrence of separator in the formatting string is doubled before it is added, so
      // text holding one separator ends up with two adjacent ones.
      string text = toc.FormattingString.Replace(separator, separator + separator);
      hashSet.AddText(text);
      // Nothing is returned; the whole buffer is appended to ColorBuffer() as the method's only
      // output.
      ColorBuffer().AddRange(hashSet);
   }

   private ContentBuffer WriteOleObject(DocOleObject oleObject)
   {
      ContentBuffer hashSet = new ContentBuffer();
      int num = 5;
      // If the object, its picture or its native data is null, the result is a buffer holding only
      // an empty string and no field is pushed.
      if (oleObject == null || oleObject.OlePicture == null || oleObject.NativeData == null)
      {
         hashSet.AddText(string.Empty);
         return hashSet;
      }
      Field field = new Field(document);
      field.Type = FieldType.FieldEmbed;
      // The embed field is pushed before any text is written and is not popped here.
      FieldStack().Push(field);
      hashSet.AddText(BookmarkStart.b("", num) + separator + BookmarkStart.b("", num));
      if (oleObject.LinkType == OleLinkType.Embed)
      {
         hashSet.AddText(separator + BookmarkStart.b("", num));
      }
      // Width and height are multiplied by 20 and rounded before being concatenated, for example a
      // width of 36.5 becomes 730.
      hashSet.AddText(separator + BookmarkStart.b("", num) + Math.Round(oleObject.OlePicture.Width * 20f));
      hashSet.AddText(separator + BookmarkStart.b("", num) + Math.Round(oleObject.OlePicture.Height * 20f));
      string objectType = oleObject.ObjectType;
      // The object type piece is written only for a non-empty type; null or empty types leave it
      // out entirely.
      if (!string.IsNullOrEmpty(objectType))
      {
         hashSet.AddText(BookmarkStart.b("", num) + separator + BookmarkStart.b("", num) + separator + BookmarkStart.b("", num) + objectType + BookmarkStart.b("", num));
      }
      hashSet.AddText(BookmarkStart.b("", num) + separator + BookmarkStart.b("", num) + separator + BookmarkStart.b("", num));
      // The bytes from zr() go through HexEncode, so a null or empty array adds an empty string.
      hashSet.AddText(HexEncode(oleObject.zr()));
      hashSet.AddText(BookmarkStart.b("", num));
      hashSet.AddText(BookmarkStart.b("", num) + separator + BookmarkStart.b("", num));
      // The picture part reuses WritePicture, so it obeys the same skip and inline or floating
      // choice as standalone pictures.
      hashSet.Add2(WritePicture(oleObject.OlePicture));
      hashSet.AddText(BookmarkStart.b("", num));
      hashSet.AddText(BookmarkStart.b("", num));
      hashSet.AddText(Environment.NewLine);
      return hashSet;
   }

   internal static string HexEncode(byte[] bytes)
   {
      // Null and zero-length input both give an empty string before any builder is made.
      if (bytes == null || bytes.Length == 0)
      {
         return string.Empty;
      }
      int num3 = 19;
      RtfBuilder cgVar = new RtfBuilder();
      for (int i = 0; i < bytes.Length; i++)
      {
         // Each byte is formatted on its own with the format string returned for key 19 and
         // appended in order, with nothing added between bytes.
         cgVar.AppendText(bytes[i].ToString(BookmarkStart.b("", num3)));
      }
      return cgVar.ToString();
   }

   private RtfBuilder WritePicture(DocPicture picture)
   {
      // A picture marked to skip, or one without an image, gives an empty builder instead of any
      // output.
      if (picture.SkipDocxItem || !picture.HasImage)
      {
         return new RtfBuilder();
      }
      if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
      {
         return WriteInlinePicture(picture);
      }
      return WriteFloatingPicture(picture);
   }

   private RtfBuilder WriteFloatingPicture(DocPicture picture)
   {
      int key = 13;
      RtfBuilder cgVar = new RtfBuilder();
      cgVar.AppendText(BookmarkStart.b("", key));
      cgVar.AppendText(BuildRunProperties(picture.CharacterFormat));
      cgVar.AppendText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
      cgVar.AppendText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
      // The displayed size is the base size times 20 times the percentage scale over 100, rounded;
      // for example a width of 100 at scale 50 gives 1000.
      int num = (int)Math.Round(picture.Width * 20f * picture.WidthScale / 100f);
      int num2 = (int)Math.Round(picture.Height * 20f * picture.HeightScale / 100f);
      cgVar.AppendText(PositionAttributes(picture.HorizontalPosition, picture.VerticalPosition, num, num2));
      // Each branch appends one separator-led piece chosen by whether the picture sits in a
      // header.
      if (picture.IsHeaderPicture)
      {
         cgVar.AppendText(separator + BookmarkStart.b("", key));
      }
      else
      {
         cgVar.AppendText(separator + BookmarkStart.b("", key));
      }
      // Only Page, Margin and Column origins append a piece; any other horizontal origin adds
      // nothing here.
      if (picture.HorizontalOrigin == HorizontalOrigin.Page)
      {
         cgVar.AppendText(separator + BookmarkStart.b("", key));
      }
      else if (picture.HorizontalOrigin == HorizontalOrigin.Margin)
      {
         cgVar.AppendText(separator + BookmarkStart.b("", key));
      }
      else if (picture.HorizontalOrigin == HorizontalOrigin.Column)
      {
         cgVar.AppendText(separator + BookmarkStart.b("", key));
      }
      // Likewise only Page, Margin and Paragraph vertical origins append a piece; other values add
      // nothing.
      if (picture.VerticalOrigin == VerticalOrigin.Page)
      {
         cgVar.AppendText(separator + BookmarkStart.b("", key));
      }
      else if (picture.VerticalOrigin == VerticalOrigin.Margin)
      {
         cgVar.AppendText(separator + BookmarkStart.b("", key));
      }
      else if (picture.VerticalOrigin == VerticalOrigin.Paragraph)
      {
         cgVar.AppendText(separator + BookmarkStart.b("", key));
      }
      cgVar.AppendText(WrappingAttributes(picture.TextWrappingStyle, picture.TextWrappingType));
      if (picture.IsUnderText)
      {
         cgVar.AppendText(separator + BookmarkStart.b("", key));
      }
      else
      {
         cgVar.AppendText(separator + BookmarkStart.b("", key));
      }
      // Four property blocks follow in fixed order: a constant pair, then flags for under-text,
      // allow-in-cell and has-border, each converted by BoolFlagCode.
      cgVar.AppendText(BuildBlock(BookmarkStart.b("", key), BookmarkStart.b("", key)));
      cgVar.AppendText(BuildBlock(BookmarkStart.b("", key), BoolFlagCode(picture.IsUnderText)));
      cgVar.AppendText(BuildBlock(BookmarkStart.b("", key), BoolFlagCode(picture.AllowInCell)));
      cgVar.AppendText(BuildBlock(BookmarkStart.b("", key), BoolFlagCode(!picture.Borders.NoBorder)));
      // The picture data block from WritePictureBlock is wrapped by AppendBlock and placed last
      // before the closing text.
      cgVar.AppendBuilder(AppendBlock(BookmarkStart.b("", key), WritePictureBlock(picture)));
      cgVar.AppendText(BookmarkStart.b("", key));
      cgVar.AppendText(Environment.NewLine);
      return cgVar;
   }

   private RtfBuilder WriteInlinePicture(DocPicture picture)
   {
      int key = 0;
      RtfBuilder cgVar = new RtfBuilder();
      cgVar.AppendText(BookmarkStart.b("", key));
      cgVar.AppendText(BuildRunProperties(picture.CharacterFormat));
      // Metafiles are written with WritePictureData alone; other images first get the property
      // block and then the data in its own wrapper.
      if (picture.IsMetaFile)
      {
         WritePictureData(picture, cgVar);
      }
      else
      {
         cgVar.AppendText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
         cgVar.AppendBuilder(WritePictureProperties(picture));
         cgVar.AppendText(BookmarkStart.b("", key));
         cgVar.AppendText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
         // For non-metafile pictures the data comes from converting picture.Image, while the
         // property block above carries the raw ImageBytes.
         WritePictureData(picture, cgVar);
         cgVar.AppendText(BookmarkStart.b("", key));
      }
      cgVar.AppendText(BookmarkStart.b("", key));
      return cgVar;
   }

   private RtfBuilder WritePictureProperties(DocPicture picture)
   {
      int key = 7;
      // The builder starts with a capacity of 5000 because it holds the picture's byte dump.
      RtfBuilder hashSet = new RtfBuilder(5000);
      hashSet.AppendText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
      hashSet.AppendText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
      hashSet.AppendText(BuildBlock(BookmarkStart.b("", key), BookmarkStart.b("", key)));
      string left = BookmarkStart.b("", key);
      string id;
      // The layout-in-cell flag selects which value goes into the second block.
      if (picture.LayoutInCell)
      {
         id = BookmarkStart.b("", key);
      }
      else
      {
         id = BookmarkStart.b("", key);
      }
      hashSet.AppendText(BuildBlock(left, id));
      if (!picture.Borders.NoBorder)
      {
         hashSet.AppendText(BuildBlock(BookmarkStart.b("", key), BookmarkStart.b("", key)));
      }
      else
      {
         hashSet.AppendText(BuildBlock(BookmarkStart.b("", key), BookmarkStart.b("", key)));
      }
      // Alignment and origin codes go horizontal first, then vertical, each alignment before its
      // origin.
      hashSet.AppendText(HorizontalAlignmentCode(picture.HorizontalAlignment));
      hashSet.AppendText(HorizontalOriginCode(picture.HorizontalOrigin));
      hashSet.AppendText(VerticalAlignmentCode(picture.VerticalAlignment));
      hashSet.AppendText(VerticalOriginCode(picture.VerticalOrigin));
      hashSet.AppendText(BookmarkStart.b("", key));
      hashSet.AppendBuilder(WriteScaleAndCrop(picture));
      hashSet.AppendText(separator + GetImageTypeName(picture));
      // An order index of zero is never written; any other value goes through EncodeOrderIndex
      // first.
      if (picture.OrderIndex != 0L)
      {
         long order = EncodeOrderIndex(picture.OrderIndex);
         hashSet.AppendText(separator + BookmarkStart.b("", key) + order.ToString());
      }
      hashSet.AppendText(Environment.NewLine);
      // Raw ImageBytes are dumped without conversion, so a null array adds nothing.
      hashSet.AppendBuilder(WriteHexBytes(picture.ImageBytes));
      hashSet.AppendText(BookmarkStart.b("", key));
      hashSet.AppendText(Environment.NewLine);
      return hashSet;
   }

   private RtfBuilder WriteScaleAndCrop(DocPicture picture)
   {
      int key = 3;
      RtfBuilder cgVar = new RtfBuilder();
      cgVar.AppendText(separator + BookmarkStart.b("", key));
      // A scale of zero or below is written as 1, for example 0 or -3 both become 1; positive
      // scales pass through as they are.
      cgVar.AppendFloat(picture.WidthScale <= 0f ? 1f : picture.WidthScale);
      cgVar.AppendText(separator + BookmarkStart.b("", key));
      cgVar.AppendFloat(picture.HeightScale <= 0f ? 1f : picture.HeightScale);
      cgVar.AppendText(separator + BookmarkStart.b("", key));
      // Crop values are multiplied by 20 and rounded, so a crop of 2.5 is written as 50.
      cgVar.AppendDouble(Math.Round(picture.CropFromLeft * 20f));
      cgVar.AppendText(separator + BookmarkStart.b("", key));
      cgVar.AppendDouble(Math.Round(picture.CropFromRight * 20f));
      cgVar.AppendText(separator + BookmarkStart.b("", key));
      cgVar.AppendDouble(Math.Round(picture.CropFromTop * 20f));
      cgVar.AppendText(separator + BookmarkStart.b("", key));
      cgVar.AppendDouble(Math.Round(picture.CropFromBottom * 20f));
      cgVar.AppendText(separator + BookmarkStart.b("", key));
      // Width and height are written twice: first multiplied by 35.3, then by 20, for example a
      // width of 10 gives 353 and then 200.
      cgVar.AppendDouble(Math.Round(picture.Width * 35.3f));
      cgVar.AppendText(separator + BookmarkStart.b("", key));
      cgVar.AppendDouble(Math.Round(picture.Height * 35.3f));
      cgVar.AppendText(separator + BookmarkStart.b("", key));
      cgVar.AppendDouble(Math.Round(picture.Width * 20f));
      cgVar.AppendText(separator + BookmarkStart.b("", key));
      cgVar.AppendDouble(Math.Round(picture.Height * 20f));
      return cgVar;
   }

   private RtfBuilder WritePictureBlock(DocPicture picture)
   {
      int key = 5;
      // Same tail as WritePictureProperties after a shorter header: scale and crop, type name,
      // optional order index, then the raw bytes.
      RtfBuilder hashSet = new RtfBuilder(5000);
      hashSet.AppendText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
      hashSet.AppendBuilder(WriteScaleAndCrop(picture));
      hashSet.AppendText(separator + GetImageTypeName(picture));
      if (picture.OrderIndex != 0L)
      {
         long id = EncodeOrderIndex(picture.OrderIndex);
         hashSet.AppendText(separator + BookmarkStart.b("", key) + id.ToString());
      }
      hashSet.AppendText(Environment.NewLine);
      hashSet.AppendBuilder(WriteHexBytes(picture.ImageBytes));
      hashSet.AppendText(BookmarkStart.b("", key));
      hashSet.AppendText(Environment.NewLine);
      return hashSet;
   }

   private string GetImageTypeName(DocPicture picture)
   {
      int key = 10;
      // Metafiles are decided by flag alone; only other pictures have their bytes inspected by
      // ImageHelper.txd.
      if (picture.IsMetaFile)
      {
         return BookmarkStart.b("", key);
      }
      ImageHelper.ImageKind bb = ImageHelper.txd(picture.ImageBytes);
      // Png is the only kind handled on its own; every other result, including unrecognised bytes,
      // falls to the final return.
      if (bb == ImageHelper.ImageKind.Png)
      {
         return BookmarkStart.b("", key);
      }
      return BookmarkStart.b("", key);
   }

   private long EncodeOrderIndex(long orderIndex)
   {
      // The absolute value is offset by 780205830 and the input's sign is put back, for example -5
      // gives -780205835 and 5 gives 780205835.
      long value = 780205830L + Math.Abs(orderIndex);
      // Only when the sum lands exactly on long.MaxValue does the result fall back to the plain
      // absolute value with no offset.
      if (value == long.MaxValue)
      {
         value = Math.Abs(orderIndex);
      }
      return orderIndex < 0L ? -value : value;
   }

   private RtfBuilder WriteHexBytes(byte[] bytes)
   {
      int key = 14;
      RtfBuilder cgVar = new RtfBuilder();
      // Null input gives an empty builder, and an empty array also adds nothing since the loop
      // never runs.
      if (bytes == null)
      {
         return cgVar;
      }
      for (int num = 0; num < bytes.Length; num++)
      {
         cgVar.AppendText(bytes[num].ToString(BookmarkStart.b("", key)));
      }
      return cgVar;
   }

   /// <summary>
   /// Appends straight into the caller's builder instead of returning one, so the caller's text
   /// before and after surrounds this output.
   /// </summary>
   private void WritePictureData(DocPicture picture, RtfBuilder builder)
   {
      int key = 4;
      builder.AppendText(BookmarkStart.b("", key) + separator + BookmarkStart.b("", key));
      builder.AppendBuilder(WriteScaleAndCrop(picture));
      builder.AppendText(separator + BookmarkStart.b("", key));
      if (picture.OrderIndex != 0L)
      {
         long order = EncodeOrderIndex(picture.OrderIndex);
         builder.AppendText(separator + BookmarkStart.b("", key) + order.ToString());
      }
      builder.AppendText(Environment.NewLine);
      byte[] bytes = null;
      // Metafiles supply their ImageBytes as they are, other pictures are converted from
      // picture.Image, and if neither applies no bytes are written.
      if (picture.IsMetaFile)
      {
         bytes = picture.ImageBytes;
      }
      else if (picture.Image != null)
      {
         bytes = ConvertImageToWmf(picture.Image);
      }
      if (bytes != null)
      {
         for (int i = 0; i < bytes.Length; i++)
         {
            builder.AppendText(bytes[i].ToString(BookmarkStart.b("", key)));
         }
      }
      // The closing text and newline are appended even when no bytes were written.
      builder.AppendText(BookmarkStart.b("", key));
      builder.AppendText(Environment.NewLine);
   }
}
