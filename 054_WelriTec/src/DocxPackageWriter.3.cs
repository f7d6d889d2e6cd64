using System.IO;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System;
using System.Text;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using System.Security.Cryptography;
using WelriTec.Fields.Shapes;

internal partial class DocxPackageWriter : IDisposable {
  /// <summary>
  /// Packs each named byte array in parts into the archive and builds one more "media" entry from
  /// the writer output, in which every part gets a WriteMediaEntry call. A null or empty dictionary
  /// returns at once, so no "media" entry is added.
  /// </summary>
  private void WriteParts(Dictionary<string, byte[]> parts) {
    if (parts == null || parts.Count <= 0) {
      return;
    }
    MemoryStream memoryStream = null;
    // The shared tagNames and writer fields are both replaced here, so any later code that uses
    // them works with the "media" tag set and this stream.
    tagNames = document.DocxNameSpace.xke()["media"];
    memoryStream = new MemoryStream();
    writer = CreateWriter((Stream)memoryStream);
    writer.aezt("Relationships", tagNames["Relationships"]);
    foreach (string key in parts.Keys) {
      byte[] b = parts[key];
      // Every "image" substring is removed from the key, so key "image5" gives "media/5" and a key
      // like "logo" gives "media/logo".
      string text = "media/" + key.Replace("image", string.Empty) + "";
      WriteMediaEntry((Stream)memoryStream, key, "media", text.Replace("media", string.Empty));
      // Only the first part for a given path becomes an archive entry; a later key that maps to
      // the same path still gets its WriteMediaEntry call above.
      if (archive.IndexOfEntry(text.Replace("media", "media")) == -1) {
        archive.AddEntry(text, (Stream)new MemoryStream(b), false, FileAttributes.Archive);
      }
    }
    // The writer is finished before memoryStream is handed to the archive, so the entry holds the
    // complete output.
    writer.aezq();
    writer.aezv();
    archive.AddEntry("media", (Stream)memoryStream, false, FileAttributes.Archive);
  }

  /// <summary>
  /// Writes one font block whose child elements depend on which keys the font holds; keys 1 to 6
  /// each gate one element, and the final writer.aezq() matches the opening aezt.
  /// </summary>
  private void WriteProperties(Font2 font) {
    writer.aezt("font", tagNames["font"]);
    writer.aezp("name", tagNames["name"], font.jbz());
    if (font.HasKey(1)) {
      writer.aezt("footer", tagNames["footer"]);
      string text = font.jcb();
      // The text is cut at the first HexDigits[0], so anything after that character is dropped
      // before the null characters are turned into ';' separators.
      if (text.IndexOf(HexDigits[0]) >= 0) {
        text = text.Substring(0, text.IndexOf(HexDigits[0]));
      }
      text = text.Replace('\0', ';');
      writer.aezp("footer", tagNames["hdr"], text);
      writer.aezq();
    }
    if (font.HasKey(2)) {
      writer.aezt("headerFirst", tagNames["header"]);
      writer.aezp("headerFirst", tagNames["hdr"], ToHexString(font.jcd()));
      writer.aezq();
    }
    // Unlike the keyed blocks, this element is written with no value and depends only on jch()
    // being false.
    if (!font.jch()) {
      writer.aezt("header", tagNames["header"]);
      writer.aezq();
    }
    if (font.HasKey(3)) {
      writer.aezt("footerFirst", tagNames["footer"]);
      writer.aezp("footerFirst", tagNames["hdr"], FormatWithPattern(font.jce()));
      writer.aezq();
    }
    if (font.HasKey(4)) {
      writer.aezt("headerEven", tagNames["header"]);
      writer.aezp("headerEven", tagNames["hdr"], ToXmlValue(font.jcf()));
      writer.aezq();
    }
    if (font.HasKey(5)) {
      writer.aezt("footerEven", tagNames["footer"]);
      writer.aezp("footerEven", tagNames["hdr"], ToXmlValue(font.jcg()));
      writer.aezq();
    }
    // jci() must return at least 24 bytes, read as six groups of four; each group is written
    // reversed, so bytes 4..7 are emitted in the order 7, 6, 5, 4.
    if (font.HasKey(6)) {
      writer.aezt("footnote", tagNames["footer"]);
      writer.aezp("item1", tagNames["item1"], ToHexString(font.jci(), 0, 4, true));
      writer.aezp("item2", tagNames["item2"], ToHexString(font.jci(), 4, 4, true));
      writer.aezp("item3", tagNames["item3"], ToHexString(font.jci(), 8, 4, true));
      writer.aezp("item4", tagNames["item4"], ToHexString(font.jci(), 12, 4, true));
      writer.aezp("item5", tagNames["item5"], ToHexString(font.jci(), 16, 4, true));
      writer.aezp("item6", tagNames["item6"], ToHexString(font.jci(), 20, 4, true));
      writer.aezq();
    }
    // Items found here are numbered from the shared itemIndex, so rId values keep counting across
    // fonts.
    EmbeddedItem[] array = font.jca(FontEmbedMode.HEADER);
    if (array != null) {
      WriteItems(array);
    }
    writer.aezq();
  }

  private string FormatInvariant(int value) {
    return value.ToString((IFormatProvider)CultureInfo.InvariantCulture);
  }

  /// <summary>
  /// Lowercase hexadecimal without padding: 255 gives "ff" and 10 gives "a".
  /// </summary>
  private string FormatWithPattern(int value) {
    return value.ToString("x", (IFormatProvider)CultureInfo.InvariantCulture);
  }

  private string ToHexString(byte[] bytes) {
    return ToHexString(bytes, 0, bytes.Length, false);
  }

  /// <summary>
  /// With reverse set, offset moves to the last byte of the range and steps backwards: offset 4 and
  /// count 4 read indexes 7, 6, 5, 4.
  /// </summary>
  private string ToHexString(byte[] bytes, int offset, int count, bool reverse) {
    int num = (!reverse) ? 1 : (-1);
    StringBuilder stringBuilder = new StringBuilder(count * 2);
    if (reverse) {
      offset += count - 1;
    }
    for (int j = 0; j < count; j++) {
      stringBuilder.Append(ToHexChars(bytes[offset]));
      offset += num;
    }
    return stringBuilder.ToString();
  }

  private char[] ToHexChars(byte value) {
    char[] array = new char[2];
    // The high nibble comes first, so byte 0xAB uses HexDigits[10] then HexDigits[11].
    array[0] = HexDigits[(value >> 4) & 0xF];
    array[1] = HexDigits[value & 0xF];
    return array;
  }

  private string ToXmlValue(LineStyle3 style) {
    switch (style) {
    case LineStyle3.blue:
      return "blue";
    case LineStyle3.cyan:
      return "cyan";
    case LineStyle3.green:
      return "green";
    case LineStyle3.magenta:
      return "magenta";
    case LineStyle3.red:
      return "red";
    // Any style not listed, including unknown values, falls back to "black".
    default:
      return "black";
    }
  }

  private string ToXmlValue(FontPitch pitch) {
    switch (pitch) {
    case FontPitch.Fixed:
      return "fixed";
    case FontPitch.Variable:
      return "variable";
    // Unknown pitches are written the same as Variable.
    default:
      return "variable";
    }
  }

  private void WriteItems(EmbeddedItem[] items) {
    foreach (EmbeddedItem embeddedItem in items) {
      // Null entries are skipped without using up an rId number, so numbering stays consecutive.
      if (embeddedItem == null) {
        continue;
      }
      // The postfix increment means itemIndex 3 yields "rId3" and leaves itemIndex at 4.
      WriteItem(embeddedItem, "rId" + FormatInvariant(itemIndex++) + "");
    }
  }

  /// <summary>
  /// Each item gets a fresh image name, and its bytes from ldg are stored as a media part under
  /// that name for later packing.
  /// </summary>
  private void WriteItem(EmbeddedItem item, string relationId) {
    using (MemoryStream memoryStream = new MemoryStream()) {
      string text = NextName();
      string text2 = FontDeobfuscator.ldg(item, (Stream)memoryStream);
      // ToArray is taken inside the using block, before the stream is disposed.
      GetMediaParts().Add(text, memoryStream.ToArray());
      writer.aezr("Default", ToHexString(item.vrb()), tagNames["Extension"]);
      writer.aezq("Relationship", "Relationship", tagNames["Type"], text);
      // TargetMode is written only when vrc() is true; otherwise the relationship carries no mode.
      if (item.vrc()) {
        writer.aezq("Relationship", "Relationship", tagNames["TargetMode"], "External");
      }
      writer.aezq("Relationship", "Relationship", tagNames["Target"], text2);
      writer.aezq();
      // Set after any item is written and never cleared here.
      hasEmbeddedFiles = true;
    }
  }

  private void ResetCounter() {
    idCounter = 0;
  }

  /// <summary>
  /// Pre-increment, so after ResetCounter the first name is "image1".
  /// </summary>
  private string NextName() {
    return string.Format("image{0}", ++idCounter);
  }

  private string ToXmlValue(FontContext format) {
    switch (format) {
    case FontContext.Numbered:
      return "decimal";
    case FontContext.LowerRoman:
      return "lowerRoman";
    case FontContext.LowerLetter:
      return "lowerLetter";
    case FontContext.UpperRoman:
      return "upperRoman";
    // Formats other than the four listed throw instead of falling back.
    default:
      throw new ArgumentException("Unknown list number type");
    }
  }

  /// <summary>
  /// Builds the package relationships part: fixed relationship entries, one extra when bob() is 15,
  /// then background and sections, stored as "_rels/.rels".
  /// </summary>
  private void WriteDocument() {
    // 5000 is only the starting capacity; the stream grows as needed.
    MemoryStream memoryStream = new MemoryStream(5000);
    tagNames = document.DocxNameSpace.xke()["document"];
    writer = CreateWriter((Stream)memoryStream);
    writer.aezr("Default", "rels", tagNames["Extension"]);
    writer.aezq("Relationship", "Relationship", null, tagNames["Type"]);
    writer.aezq("Relationship", "Relationship", null, tagNames["Type"]);
    writer.aezq("Relationship", "Relationship", null, tagNames["Type"]);
    writer.aezq("Relationship", "Relationship", null, tagNames["Type"]);
    writer.aezq("Relationship", "Relationship", null, tagNames["Type"]);
    writer.aezq("Relationship", "Relationship", null, tagNames["Type"]);
    writer.aezq("Relationship", "Relationship", null, tagNames["Type"]);
    writer.aezq("Relationship", "Relationship", null, tagNames["Type"]);
    writer.aezq("Relationship", "Relationship", null, tagNames["Type"]);
    writer.aezq("Relationship", "Relationship", null, tagNames["Type"]);
    writer.aezq("Relationship", "Relationship", null, tagNames["Type"]);
    writer.aezq("Relationship", "Relationship", null, tagNames["Type"]);
    writer.aezq("Relationship", "Relationship", null, tagNames["Type"]);
    writer.aezq("Relationship", "Relationship", null, tagNames["Type"]);
    writer.aezq("Relationship", "Relationship", null, tagNames["Type"]);
    // bob() equal to 15 both adds one relationship and switches the final value to "document
    // full-screen-layout".
    if (document.bob() == 15) {
      writer.aezq("Relationship", "Relationship", null, tagNames["Type"]);
    }
    string text = (document.bob() == 15) ? "document full-screen-layout" : "document";
    writer.aezq("Relationship", "Relationship", null, text);
    // Background is written before sections, which keeps that order in the output.
    WriteBackground(document.Background);
    WriteSections();
    writer.aezq();
    writer.aezv();
    // The entry is added only after aezv, so the stream holds the finished output.
    archive.AddEntry("_rels/.rels", (Stream)memoryStream, false, FileAttributes.Archive);
  }
}
