/*
 * Helpers that work on the instance's document and its object tree: a format version string,
 * line-ending cleanup, running numbers for footnotes, bookmarks and hyperlinks, and a check for
 * table styles. FindAncestorSection and IsInNonBodyContent climb Owner links, and FindTocStart
 * climbs PreviousSibling links. AddHeaderFooterEntry relies on FindAncestorSection to send an
 * entry either to RegisterHeaderFooterEntry or to dpn(). The counters are instance fields, so
 * numbering continues across every call on one instance. ReadXmlStrings stands apart from the
 * tree: it rewinds a stream, reads it as XML and returns chosen attribute values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocAppear : IDisposable {
   /// <summary>
   /// Uppercase hexadecimal digits indexed by nibble value, so HexDigits[10] is 'A' and
   /// HexDigits[15] is 'F'.
   /// </summary>
   static DocAppear() {
      HexDigits = new char[] {
         '0', '1', '2', '3', '4', '5', '6', '7',
         '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'
      };
   }

   /// <summary>
   /// Returns the larger of the version implied by SaveFormatType and the number taken from
   /// document.Settings, as an invariant-culture string; with no document it returns the
   /// BookmarkStart.b result instead.
   /// </summary>
   private string GetFormatVersion() {
      if (this.document == null)
         return BookmarkStart.b("", 14);

      int settingsVersion = this.document.Settings.ᜁ();
      // Save formats not listed below keep this default of 14.
      int version = 14;
      switch (this.document.SaveFormatType) {
         case FileFormat.Docx:
         case FileFormat.Dotx:
         case FileFormat.Docm:
         case FileFormat.Dotm:
            version = 12;
            break;
         case FileFormat.Docx2010:
         case FileFormat.Dotx2010:
         case FileFormat.Docm2010:
         case FileFormat.Dotm2010:
            version = 14;
            break;
         case FileFormat.Docx2013:
         case FileFormat.Dotx2013:
         case FileFormat.Docm2013:
         case FileFormat.Dotm2013:
            version = 15;
            break;
      }

      // Example: SaveFormatType Docx gives 12, and a settings value of 14 makes the result "14";
      // Docx2013 gives 15, which wins over 14.
      if (version >= settingsVersion)
         return version.ToString(CultureInfo.InvariantCulture);
      return settingsVersion.ToString(CultureInfo.InvariantCulture);
   }

   /// <summary>
   /// The replacements run in order, each on the result of the one before, so a later pair sees any
   /// text an earlier pair produced.
   /// </summary>
   private string ReplaceTokens(string text) {
      int m_nRelId = 0;
      text = text.Replace(BookmarkStart.b("", m_nRelId), BookmarkStart.b("", m_nRelId));
      text = text.Replace(BookmarkStart.b("", m_nRelId), BookmarkStart.b("", m_nRelId));
      text = text.Replace(BookmarkStart.b("", m_nRelId), BookmarkStart.b("", m_nRelId));
      text = text.Replace(BookmarkStart.b("", m_nRelId), BookmarkStart.b("", m_nRelId));
      text = text.Replace(BookmarkStart.b("", m_nRelId), BookmarkStart.b("", m_nRelId));
      text = text.Replace(BookmarkStart.b("", m_nRelId), BookmarkStart.b("", m_nRelId));
      text = text.Replace(BookmarkStart.b("", m_nRelId), BookmarkStart.b("", m_nRelId));
      text = text.Replace(BookmarkStart.b("", m_nRelId), BookmarkStart.b("", m_nRelId));
      text = text.Replace(BookmarkStart.b("", m_nRelId), BookmarkStart.b("", m_nRelId));
      return text;
   }

   /// <summary>
   /// Each of the Roman and letter styles has its own case, and every other style goes to the
   /// default.
   /// </summary>
   private string FormatPageNumber(PageNumberStyle style) {
      switch(style) {
         case PageNumberStyle.RomanUpper:
            return BookmarkStart.b("", 8);
         case PageNumberStyle.RomanLower:
            return BookmarkStart.b("", 8);
         case PageNumberStyle.LetterUpper:
            return BookmarkStart.b("", 8);
         case PageNumberStyle.LetterLower:
            return BookmarkStart.b("", 8);
         default:
            return BookmarkStart.b("", 8); 
      }

   }

   /// <summary>
   /// Pre-increment returns the counter after it is raised, so consecutive calls yield consecutive
   /// numbers.
   /// </summary>
   private int NextFootnoteNumber() {
      return ++this.footnoteCounter;
   }

   private int NextBookmarkNumber() {
      return ++this.bookmarkCounter;
   }

   private int NextHyperlinkNumber() {
      return ++this.hyperlinkCounter;
   }

   // converts \r\n and \n to \r and removes the \a and \b characters
   private string NormalizeLineEndings(string data) {
      // The platform newline is replaced first; where it is "\r\n", this turns each pair into a
      // single '\r' rather than the two that the '\n' replacement alone would leave. Example
      // there: "a\r\nb\nc" becomes "a\rb\rc".
      data = data.Replace(Environment.NewLine, '\r'.ToString());
      data = data.Replace('\n', '\r');
      data = data.Replace('\u0007'.ToString(), string.Empty);
      data = data.Replace('\u0008'.ToString(), string.Empty);
      return data;
   }

   /// <summary>
   /// Starts from the parent, not from owner itself, and returns the nearest Section or
   /// HeaderFooter; if neither is found it returns the topmost owner, or the argument when it has
   /// no owner.
   /// </summary>
   private DocumentObject FindAncestorSection(DocumentObject owner) {
      while (owner.Owner != null) {
         owner = owner.Owner;
         if (owner is Section) return owner;
         if (owner is HeaderFooter) return owner;
      }
      return owner;
   }

   /// <summary>
   /// Only ancestors are tested, so a TextBox, Footnote or HeaderFooter passed in directly yields
   /// false unless one of its own owners matches.
   /// </summary>
   private bool IsInNonBodyContent(DocumentObject obj) {
      while (obj.Owner != null) {
         obj = obj.Owner;
         if (obj is TextBox) return true;
         if (obj is Footnote) return true;
         if (obj is HeaderFooter) return true;
      }
      return false;
   }

   private void AddHeaderFooterEntry(ParagraphBase pBase, string key, DictionaryEntry pair) {
      // A Section closer than any HeaderFooter stops the climb, so the entry then goes to dpn().
      DocumentObject owner = FindAncestorSection(pBase);
      if (owner is HeaderFooter) {
         HeaderFooter sectHF = owner as HeaderFooter;
         this.RegisterHeaderFooterEntry(key, sectHF, pair);
         return;
      }
      dpn().Add(key, pair);
   }

   /// <summary>
   /// Walks backwards through earlier siblings to find the nearest Field or TableOfContent that is
   /// not closed by a FieldEnd after it, returning the TOCField for a TableOfContent, and null when
   /// none is found.
   /// </summary>
   private ParagraphBase FindTocStart(ParagraphBase pBase) {
      int startIndex = 0;
      IDocumentObject tempBase = pBase.PreviousSibling;

      while (tempBase != null) {
         Field tempField = tempBase as Field;
         TableOfContent toc = tempBase as TableOfContent;
         FieldMark mark = tempBase as FieldMark;

         // startIndex counts FieldEnd marks not yet paired. Example going back: FieldEnd raises it
         // to 1, the Field before it brings it back to 0, and the next Field is returned.
         if (tempField != null || toc != null) {
            if (startIndex == 0) {
               if (toc == null) {
                  return tempField;
               }
               return toc.TOCField;
            }
            startIndex--;
         }

         if (mark != null && mark.Type == FieldMarkType.FieldEnd) {
            startIndex++;
         }
         tempBase = tempBase.PreviousSibling;
      }
      return null;
   }

   private List<string> ReadXmlStrings(Stream stream)
   {
       string cdata = string.Empty;
       string texts = string.Empty;
       XmlReader r;
       List<string> sstList;
       bool hassibling;

       // The shared lookup map is filled only on the first call and reused afterwards; keys are
       // local names, so the element's prefix and namespace play no part in the match.
       if (LookupTables.AttributeIndex == null)
       {
           Dictionary<string, int> optionsDictionary = new Dictionary<string, int>(9);
           optionsDictionary.Add("si", 0);
           optionsDictionary.Add("r", 1);
           optionsDictionary.Add("t", 2);
           optionsDictionary.Add("rPr", 3);
           optionsDictionary.Add("rFonts", 4);
           optionsDictionary.Add("ascii", 5);
           optionsDictionary.Add("eastAsia", 6);
           optionsDictionary.Add("hAnsi", 7);
           optionsDictionary.Add("b", 8);
           LookupTables.AttributeIndex = optionsDictionary;
       }

       // Reading always starts from the beginning, whatever position the caller left the stream
       // at.
       stream.Position = 0;
       r = sprᮁ.ᜀ(stream);
       sstList = new List<string>();
       hassibling = false;

       do
       {
           hassibling = false;
           r.Read();
           cdata = string.Empty;
           texts = string.Empty;
           string localName = r.LocalName;
           int value;
           if (localName != null && LookupTables.AttributeIndex.TryGetValue(localName, out value))
           {
               switch (value)
               {
                   // For these names the "val" attribute goes into both cdata and texts, and each
                   // is appended below when non-empty.
                   case 0:
                   case 1:
                   case 2:
                   case 3:
                   case 4:
                   case 5:
                   case 6:
                       cdata = r.GetAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                       texts = r.GetAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                       break;
                   case 7:
                       cdata = r.GetAttribute("lang", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                       break;
                   // Here the four attributes are appended in this order as each is found, and
                   // hassibling stops the last one from being appended again below.
                   case 8:
                       cdata = r.GetAttribute("eastAsia", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                       if (!string.IsNullOrEmpty(cdata))
                           sstList.Add(cdata);
                       cdata = r.GetAttribute("val", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                       if (!string.IsNullOrEmpty(cdata))
                           sstList.Add(cdata);
                       cdata = r.GetAttribute("hAnsi", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                       if (!string.IsNullOrEmpty(cdata))
                           sstList.Add(cdata);
                       cdata = r.GetAttribute("ascii", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                       if (!string.IsNullOrEmpty(cdata))
                           sstList.Add(cdata);
                       hassibling = true;
                       break;
               }
           }

           // Attributes that are absent or empty are skipped, so the list holds only non-empty
           // strings.
           if (!string.IsNullOrEmpty(cdata) && !hassibling)
           {
               sstList.Add(cdata);
           }
           if (!string.IsNullOrEmpty(texts))
           {
               sstList.Add(texts);
           }
       } while (!r.EOF);

       return sstList;
   }

   /// <summary>
   /// Looks up four names in turn and returns true at the first one found whose type is TableStyle,
   /// or false when none qualifies.
   /// </summary>
   private bool HasTableStyle() {
      Style style;

      if ( ( style = document.Styles.FindByName(BookmarkStart.b("", 10) ) ) != null) {
         if (style.StyleType == StyleType.TableStyle) {
            return true;
         }
      }
      if ( ( style = document.Styles.FindByName(BookmarkStart.b("", 10) ) ) != null) {
         if (style.StyleType == StyleType.TableStyle) {
            return true;
         }
      }
      if ( ( style = document.Styles.FindByName(BookmarkStart.b("", 10) ) ) != null) {
         if (style.StyleType == StyleType.TableStyle) {
            return true;
         }
      }
      if ( ( style = document.Styles.FindByName(BookmarkStart.b("", 10) ) ) != null) {
         if (style.StyleType == StyleType.TableStyle) {
            return true;
         }
      }
      return false;
   }
}
