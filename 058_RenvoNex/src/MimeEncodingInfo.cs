/*
 * Holds a charset name, a label and flags for a MIME part, and resolves them to an Encoding. An
 * encoding passed in, or resolved from the name at construction, is returned first. Failing that,
 * the name is resolved again, or the default encoding is used with its registered name.
 */
using System;
using System.Text;

using RenvoNex.Implementation.Parsing.Mime;


internal class MimeEncodingInfo {
   readonly System.Text.Encoding encoding;
   readonly string charset;
   readonly string label;
   internal static readonly System.Text.Encoding DefaultEncoding = EncodingFactory.pzr();
   readonly RenvoNex.Implementation.Parsing.Mime.EncodingFlags flags;
   internal MimeEncodingInfo(string charsetName, Encoding value) {
      charset = charsetName;
      label = null;
      flags = RenvoNex.Implementation.Parsing.Mime.EncodingFlags.None;
      encoding = value;
   }
   internal MimeEncodingInfo(string charsetName, string labelText, RenvoNex.Implementation.Parsing.Mime.EncodingFlags encodingFlags) {
      charset = charsetName;
      label = labelText;
      flags = encodingFlags;
      // A null name leaves encoding null, so DetectEncoding falls back to the default encoding.
      encoding = ((charsetName != null) ? CodePageInfo.GetEncoding(charsetName) : null);
   }
   internal bool TryGetEncoding(out Encoding value) {
      // Looks the name up on each call and does not use the stored encoding.
      return CodePageInfo.TryGetEncoding(charset, out value);
   }
   internal Encoding DetectEncoding(out string charsetName) {
      charsetName = charset;
      if (encoding != null) {
         return encoding;
      }
      if (!string.IsNullOrEmpty(charsetName)) {
         // The encoding is resolved again here from the name, and that result is returned.
         return CodePageInfo.GetEncoding(charsetName);
      }
      Encoding result = DefaultEncoding;
      // Reports the name registered for the default encoding's code page, so callers always get a
      // name back.
      charsetName = CodePageInfo.GetByCodePage(result.CodePage).Name();
      return result;
   }
   internal string Source() {
      return charset;
   }
   internal string Label() {
      return label;
   }
   internal RenvoNex.Implementation.Parsing.Mime.EncodingFlags Flags() {
      return flags;
   }
}
