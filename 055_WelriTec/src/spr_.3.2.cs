/*
 * Serializes fields and footnotes or endnotes as XML through xmlWriter, with every element and
 * attribute name taken from BookmarkStart.b. WriteField writes a field either as a run holding its
 * code text, or as an element whose attributes come from WriteFieldAttributes and whose content is
 * the sibling items that WriteBodyItem walks up to the field's end mark. WriteFieldAttributes
 * files the cleaned field value under a new id in the dictionary that matches where the field
 * sits. WriteFootnote registers each note under the shared noteId counter and then advances it.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class sprố : IDisposable
{
  private void WriteField(Field field)
  {
    // The same key is passed to every BookmarkStart.b call in this method.
    int stringKey = 12;
    // Non-hyperlink fields, and hyperlinks with a DocPicture two siblings on, write nothing here.
    if (!this.HasNoEmbeddedPicture(field))
      return;
    // When Code differs from NestedFieldCode, the code is written as text inside a run; a deleted
    // revision gets a different text element at 23.
    if (field.Code != field.NestedFieldCode)
    {
      this.BeginRun();
      this.xmlWriter.WriteStartElement(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
      this.WriteRunProperties(field.CharacterFormat);
      if (field.CharacterFormat.IsDeleteRevision)
      {
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
      }
      else
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
      this.xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
      this.xmlWriter.WriteString(this.CleanControlChars(field.Code));
      this.xmlWriter.WriteEndElement();
      // Closes the text element, then the element opened at 19.
      this.xmlWriter.WriteEndElement();
    }
    else
    {
      this.xmlWriter.WriteStartElement(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
      this.WriteFieldAttributes(field);
      this.xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
      // Content runs from the field's next sibling, so the field result ends up inside this
      // element.
      this.WriteBodyItem(field.NextSibling as ParagraphBase);
      this.xmlWriter.WriteEndElement();
    }
  }

  private void WriteBodyItem(ParagraphBase item)
  {
    int stringKey = 1;
    // Stops at the end of the sibling chain or just after a FieldEnd mark. Items that are not
    // fields, marks or text ranges are skipped.
    while (item != null)
    {
      if (item is Field)
      {
        // Nested fields go to WriteField3, not back into WriteField.
        this.WriteField3(item as Field);
      }
      else if (item is FieldMark)
      {
        FieldMark mark = item as FieldMark;
        this.WriteFieldMark(mark);
        if (mark.Type == FieldMarkType.FieldEnd)
          return;
      }
      else if (item is TextRange range)
      {
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
        this.WriteRunProperties(range.CharacterFormat);
        this.WriteTextRun(range.Text, range.CharacterFormat.IsDeleteRevision);
        this.xmlWriter.WriteEndElement();
      }
      item = item.NextSibling as ParagraphBase;
    }
  }

  private void WriteFieldAttributes(Field field)
  {
    int stringKey = 10;
    // This id becomes the dictionary key below and the attribute value at 135 when there is no
    // prefix.
    string id = this.NextFormattedId();
    string str = field.Value.Replace(this.fieldMarker, string.Empty);
    DocumentObject owner = field.OwnerParagraph.OwnerTextBody.Owner;
    str = str.Replace(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
    bool hasPrefix = str.StartsWith(BookmarkStart.b("", stringKey));
    // Normalizing runs only when none of the five substrings occur. Then a doubled Separator is
    // collapsed, and a three-character lead is stripped if present. Otherwise it is inserted when
    // the field is local or its formatting string holds a doubled Separator followed by that text.
    if (str.IndexOf(BookmarkStart.b("", stringKey)) == -1
      && str.IndexOf(BookmarkStart.b("", stringKey)) == -1
      && str.IndexOf(BookmarkStart.b("", stringKey)) == -1
      && str.IndexOf(BookmarkStart.b("", stringKey)) == -1
      && str.IndexOf(BookmarkStart.b("", stringKey)) == -1)
    {
      str = str.Replace(this.Separator + this.Separator, BookmarkStart.b("", stringKey));
      // The Length check keeps Substring(0, 3) in range.
      if (str.Length > 2 && str.Substring(0, 3) == BookmarkStart.b("", stringKey))
        str = str.Remove(0, 3);
      else if (field.IsLocal || field.FormattingString.IndexOf(this.Separator + this.Separator + BookmarkStart.b("", stringKey)) != -1)
        str = str.Insert(0, BookmarkStart.b("", stringKey));
    }
    // Key ends as the last matching name across all header and footer types. If nothing matches,
    // the empty string is used as the key.
    if (this.FindAncestorSection(field.OwnerParagraph) is HeaderFooter || this.hasHeaderFooter)
    {
      string key = string.Empty;
      foreach (HeaderFooterType type in this.headerFooterImages.Keys)
      {
        Dictionary<string, HeaderFooter> items = this.headerFooterImages[type];
        foreach (string name in items.Keys)
        {
          // Casting to object makes this a reference comparison.
          if ((object)items[name] == (object)(this.FindAncestorSection(field) as HeaderFooter)
            || (items[name].Type == this.headerFooterType && this.hasHeaderFooter))
            key = name;
        }
      }
      // The inner dictionary is created on first use of a key. Dictionary.Add throws if the same
      // id is added twice.
      if (!this.GetFieldValues().ContainsKey(key))
      {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add(id, str);
        this.GetFieldValues().Add(key, dictionary);
      }
      else
      {
        Dictionary<string, string> dictionary = this.fieldValues[key];
        dictionary.Add(id, str);
      }
    }
    else if (!hasPrefix)
    {
      // Owners of any other type record nothing.
      if (owner is Section || owner is TextBox || owner is TableRow)
      {
        this.GetBodyFieldValues().Add(id, str);
      }
      else if (owner is Footnote)
      {
        // Every FootnoteType other than Footnote is filed with the endnotes.
        if ((owner as Footnote).FootnoteType != FootnoteType.Footnote)
          this.GetEndnoteFieldValues().Add(id, str);
        else
          this.GetFootnoteFieldValues().Add(id, str);
      }
      else if (owner is Comment)
      {
        this.GetCommentFieldValues().Add(id, str);
      }
    }
    // A prefixed value is written inline with only fieldMarker removed, not the normalized str.
    if (hasPrefix)
      this.xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), field.Value.Replace(this.fieldMarker, string.Empty));
    else
      this.xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), id);
  }

  /// <summary>
  /// Steps forward at most two siblings. For example, hyperlink, text, picture gives false. If the
  /// chain ends early, nextSibling is null and the result is true.
  /// </summary>
  private bool HasNoEmbeddedPicture(Field field)
  {
    if (field.Type != FieldType.FieldHyperlink)
      return false;
    IDocumentObject nextSibling = field;
    int num = 0;
    while (num < 2)
    {
      nextSibling = nextSibling.NextSibling;
      if (nextSibling == null)
        break;
      ++num;
    }
    return !(nextSibling is DocPicture);
  }

  /// <summary>
  /// False only for shape, database and skip-if fields.
  /// </summary>
  private bool ShouldWriteFieldType(FieldType type) => type != FieldType.FieldShape && (type != FieldType.FieldDatabase && type != FieldType.FieldSkipIf);

  private void WriteFootnote(Footnote footnote)
  {
    int stringKey = 15;
    // Prepare runs before the note's formats and marker are read.
    footnote.Prepare();
    bool isEndnote = footnote.FootnoteType == FootnoteType.Endnote;
    // Notes are stored under the current noteId, so an id already in the dictionary makes Add
    // throw.
    if (!isEndnote)
    {
      this.WriteFootnoteReference(true);
      this.endnotesWritten = true;
      this.GetFootnotes().Add(this.noteId, footnote);
    }
    else
    {
      this.WriteEndnoteReference(true);
      this.footnotesWritten = true;
      this.GetEndnotes().Add(this.noteId, footnote);
    }
    this.xmlWriter.WriteStartElement(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
    this.WriteRunProperties(footnote.MarkerCharacterFormat);
    string str = isEndnote ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
    this.xmlWriter.WriteStartElement(str, BookmarkStart.b("", stringKey));
    string str1 = footnote.IsAutoNumbered ? BookmarkStart.b("", stringKey) : BookmarkStart.b("", stringKey);
    this.xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), str1);
    // The id is written, then incremented at 181. For example, noteId 3 writes "3" and the next
    // note gets 4.
    this.xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.noteId.ToString());
    this.xmlWriter.WriteEndElement();
    ++this.noteId;
    if (!footnote.IsAutoNumbered)
    {
      // A symbol code is written as uppercase hex after a fixed prefix. For example, 42 becomes
      // "2A".
      if (footnote.SymbolCode != 0)
      {
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey) + Convert.ToString(footnote.SymbolCode, 16).ToUpper());
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), footnote.SymbolFontName);
        this.xmlWriter.WriteEndElement();
      }
      else if (footnote.CustomMarker != string.Empty && footnote.CustomMarker != BookmarkStart.b("", stringKey))
      {
        this.xmlWriter.WriteElementString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), footnote.CustomMarker);
      }
    }
    // Closes the element opened at 173.
    this.xmlWriter.WriteEndElement();
  }
}
