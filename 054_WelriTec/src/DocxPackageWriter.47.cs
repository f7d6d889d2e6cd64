/*
 * Writes a table style's formatting to the shared XML writer. Paragraph properties, with an
 * optional numbering reference, are written first, then run, table, row and cell properties, each
 * only when that format is not default. After that, each conditional style gets its own element.
 * WriteStyleFormats drives the process and calls WriteFormatProperty once per conditional entry.
 * WriteFormatProperty repeats the same default checks without numbering and tags its element with
 * the name from GetFormatName. Every element either method starts is closed before it returns.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography;
internal partial class DocxPackageWriter : IDisposable
{
		#region Methods

  private void WriteStyleFormats (TableStyle2 style)
  {
   // These two values matter only inside the list branch below, where both are reassigned before
   // use.
   int listId = 0 ;
   int levelNumber = default(int);
   if(style .GetParagraphFormat().IsDefault == false)
   {
    // This wrapper stays open until the paragraph format is written, so the numbering reference is
    // placed inside it.
    writer.WriteStartElement (WelriTec.BookmarkStart.b("",8),tagNames [WelriTec.BookmarkStart.b("",8)]);
    // A style with a list style and a style marked as an explicitly empty list both produce a
    // numbering reference.
    if(style .GetListFormat ().CurrentListStyle != null || style .GetListFormat ().IsEmptyList)
    {
     // For an empty list, id 0 and level -1 are kept, so the reference written is (0, -1).
     listId=0;
     levelNumber=-1;
     // Only a real list supplies its id and level, for example list id 5 at level 1 gives (5, 1).
     if(!style .GetListFormat ().IsEmptyList)
     {
      listId=GetListId (style.GetListFormat());
      levelNumber=style .GetListFormat().ListLevelNumber;
     }
     WriteNumberingReference (listId,levelNumber);
    }
    else if(style .GetListFormat ().ListLevelNumber > 0)
    {
     // With no list style but a level above zero, id -1 is paired with the level, so level 2 gives
     // (-1, 2).
     WriteNumberingReference (-1,style.GetListFormat () .ListLevelNumber);
    }
    WriteParagraph (style.GetParagraphFormat(),null);
    writer.WriteEndElement ();   
   }
   // Run properties are written after the wrapper is closed, as a sibling rather than a child.
   if(style .CharacterFormat.IsDefault == false)
   {
    WriteRunProperties (style.CharacterFormat );
   }
   if(style .GetTableFormat ().IsDefault == false)
   {
    WriteRowAlignment (style.GetTableFormat());
   }
   if(style .GetRowFormat().IsDefault == false)
   {
    WriteRowFormat(style.GetRowFormat());
   }
   if(style .GetCellFormat ().IsDefault== false)
   {
    WriteMerges(style.GetCellFormat());
   }
   // The enumerator is disposed in finally, which is what a foreach over the dictionary would do.
   System.Collections.Generic.Dictionary < WelriTec.Documents.ConditionalFormattingCode,TableStyle2 >.Enumerator formats = style.GetConditionalStyles ().GetEnumerator();
   try
   {
    while (formats.MoveNext())
    {
     System.Collections.Generic.KeyValuePair < WelriTec.Documents.ConditionalFormattingCode,TableStyle2 > entry =
						 formats.Current;
      // Conditional elements come out in the dictionary's enumeration order.
      WriteFormatProperty (entry.Key,entry.Value);
    }
   }
   finally
   {
    formats.Dispose();
   }
  }
  private void WriteFormatProperty (WelriTec.Documents.ConditionalFormattingCode kind,TableStyle2 format)
  {
   // This element is opened with a namespace prefix and is closed at the end of the method.
   writer.WriteStartElement (WelriTec.BookmarkStart.b("",18),WelriTec.BookmarkStart.b("",18),tagNames [WelriTec.BookmarkStart.b("",18)]);
   writer.WriteAttributeString (WelriTec.BookmarkStart.b("",18),tagNames [WelriTec.BookmarkStart.b("",18)],GetFormatName (kind));
   if (format .GetParagraphFormat().IsDefault == false)
   {
    // Unlike the base style, a conditional entry's paragraph wrapper never carries a numbering
    // reference.
    writer.WriteStartElement (WelriTec.BookmarkStart.b("",18),tagNames [WelriTec.BookmarkStart.b("",18)]);
    WriteParagraph (format.GetParagraphFormat(),null);
    writer.WriteEndElement ();
   }
   if(format .CharacterFormat.IsDefault == false)
   {
    WriteRunProperties (format.CharacterFormat);
   }
   if(format.GetTableFormat() .IsDefault == false)
   {
    WriteRowAlignment(format.GetTableFormat());
   }
   if(format.GetRowFormat ().IsDefault == false)
   {
    WriteRowFormat (format.GetRowFormat());
   }
   if(format .GetCellFormat ().IsDefault== false)
   {
    WriteMerges (format.GetCellFormat());
   }
   writer.WriteEndElement ();
  } 

  private string GetFormatName (WelriTec.Documents.ConditionalFormattingCode kind)
  {
   // Any kind not matched by a case falls to default and returns this empty string.
   string formatName = "";
   switch(kind)
   {
    case WelriTec.Documents.ConditionalFormattingCode.FirstRow: formatName =WelriTec.BookmarkStart.b("",14);break;
    case WelriTec.Documents.ConditionalFormattingCode.LastRow: formatName=WelriTec.BookmarkStart.b("",14);break;
    case WelriTec.Documents.ConditionalFormattingCode.FirstColumn: formatName=WelriTec.BookmarkStart.b("",14);break;
    case WelriTec.Documents.ConditionalFormattingCode.LastColumn   : formatName=WelriTec.BookmarkStart.b("",14);break ;
    case WelriTec.Documents.ConditionalFormattingCode.OddColumnBanding  : formatName=WelriTec.BookmarkStart.b("",14);break ;
    case WelriTec.Documents.ConditionalFormattingCode.EvenColumnBanding   : formatName=WelriTec.BookmarkStart.b("",14);break ;
    case WelriTec.Documents.ConditionalFormattingCode.OddRowBanding : formatName=WelriTec.BookmarkStart.b("",14);break ;
    case WelriTec.Documents.ConditionalFormattingCode.EvenRowBanding : formatName=WelriTec.BookmarkStart.b("",14);break  ;
    case WelriTec.Documents.ConditionalFormattingCode.FirstRowLastCell : formatName=WelriTec.BookmarkStart.b("",14);break  ;
    case WelriTec.Documents.ConditionalFormattingCode.FirstRowFirstCell : formatName=WelriTec.BookmarkStart.b("",14);break  ;
    case WelriTec.Documents.ConditionalFormattingCode.LastRowLastCell  : formatName=WelriTec.BookmarkStart.b("",14);break  ;
    case WelriTec.Documents.ConditionalFormattingCode.LastRowFirstCell  : formatName=WelriTec.BookmarkStart.b("",14);break ;
    default : break ;
   }
   return formatName;
  }
		#endregion Methods 

}
