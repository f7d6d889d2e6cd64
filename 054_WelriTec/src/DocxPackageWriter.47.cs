using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Cryptography;
internal partial class DocxPackageWriter : IDisposable
{
		#region Methods

   private void WriteStyle (WelriTec.Documents.Style style,WelriTec.Document document)
  {
   string name = style .Name;
   string baseName = string.Empty ;
   string typeValue = string.Empty;
   switch(style .TypeCode)
   {
    case StyleTypeCode.TableStyle:
     if (name == WelriTec.BookmarkStart.b("",14) || name == WelriTec.BookmarkStart.b("",14) || name == WelriTec.BookmarkStart.b("",14) || name == WelriTec.BookmarkStart.b("",14))
      return;
     typeValue =WelriTec.BookmarkStart.b("",14);
     break;
    case StyleTypeCode.NumberingStyle:
     typeValue=WelriTec.BookmarkStart.b("",14);
     break;
    default :
     if (style is TableStyle3)
      typeValue = WelriTec.BookmarkStart.b("",14);
     else if (style is WelriTec.Documents.ParagraphStyle)
      typeValue = WelriTec.BookmarkStart.b("",14);
     else
      typeValue = WelriTec.BookmarkStart.b("",14);
     break ;
   } 

   writer.WriteStartElement (WelriTec.BookmarkStart.b("",14),WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)]);
   writer.WriteAttributeString (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)],typeValue);
   string styleId = style .StyleId ;
   System.Collections.Generic.Dictionary < string ,string > nameIds = document.StyleNameIds;
   if (nameIds.ContainsValue (name))
   {
    System.Collections.Generic.Dictionary < string ,string  > .KeyCollection.Enumerator keys = nameIds.Keys.GetEnumerator ();
    try
    {
     while (keys.MoveNext())
     {
      string key = keys.Current;
      if (nameIds [key] == name)
      {
       writer.WriteAttributeString (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)],key);
       break;
      }
     }
    }
    finally
    {
     keys.Dispose();
    }
   }
   else
   {
    if (styleId == WelriTec.BookmarkStart.b("",14))
    {
     styleId = WelriTec.BookmarkStart.b("",14);
    }
    writer.WriteAttributeString (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)],styleId.Replace (WelriTec.BookmarkStart.b("",14),string.Empty));
   }
   if(style.IsCustomStyle)
   {
    writer.WriteAttributeString (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)],WelriTec.BookmarkStart.b("",14));
   }
   else if(HasCustomStyleName (style))
   {
    writer.WriteAttributeString (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)],WelriTec.BookmarkStart.b("",14));
   }
   writer.WriteStartElement (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)]);
   writer.WriteAttributeString (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)],name);
   writer.WriteEndElement ();
   if(style.BaseStyle!=null)
   {
    baseName=style.BaseStyle.Name;
    writer.WriteStartElement (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)]);
    System.Collections.Generic.Dictionary < string ,string > baseNameIds = document.StyleNameIds;
    if (baseNameIds.ContainsValue (baseName))
    {
     System.Collections.Generic.Dictionary <string ,string >.KeyCollection.Enumerator keys = baseNameIds.Keys.GetEnumerator ();
     try
     {
      while (keys.MoveNext())
      {
       string key = keys.Current;
       if (nameIds [key] == baseName)
       {
        writer.WriteAttributeString (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)],key);
        break; 
       }
      }
     }
     finally
     {
      keys.Dispose();
     }
    }
    else
    {
     if (baseName == WelriTec.BookmarkStart.b("",14))
     {
      baseName = WelriTec.BookmarkStart.b("",14);
     }
     writer.WriteAttributeString (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)],baseName.Replace (WelriTec.BookmarkStart.b("",14),string.Empty));
    }
    writer.WriteEndElement ();
   }
   if(style.AutomaticallyUpdate)
   {
    writer.WriteStartElement (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)]);
    writer.WriteEndElement ();
   }
   if(!string.IsNullOrEmpty (style .LinkStyle))
   {
    writer.WriteStartElement (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)]);
    writer.WriteAttributeString (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)],style .LinkStyle.Replace (WelriTec.BookmarkStart.b("",14),string.Empty));
    writer.WriteEndElement ();
   }
   if(!string.IsNullOrEmpty (style .NextStyle))
   {
    string nextStyle=style.NextStyle.Replace (WelriTec.BookmarkStart.b("",14),string.Empty);
    writer.WriteStartElement (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)]);
    writer.WriteAttributeString (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)],nextStyle);
    writer.WriteEndElement ();
   }
   if(style.IsSemiHidden)
   {
    writer.WriteStartElement (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)]);
    writer.WriteEndElement ();
   }
   if(style.UnhideWhenUsed)
   {
    writer.WriteStartElement (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)]);
    writer.WriteEndElement ();
   }
   if(style.IsPrimaryStyle)
   {
    writer.WriteStartElement (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)]);
    writer.WriteEndElement ();
   }
   if(style is WelriTec.Documents.ParagraphStyle)
   {
    WelriTec.Documents .ParagraphStyle paragraphStyle=style as WelriTec.Documents.ParagraphStyle;
    writer.WriteStartElement (WelriTec.BookmarkStart.b("",14),tagNames [WelriTec.BookmarkStart.b("",14)]);
    if (paragraphStyle.ListIndex >=0)
    {
     WriteNumberingReference (paragraphStyle.ListIndex ,paragraphStyle.ListLevel);
    }
    else if(paragraphStyle.ListFormat.CurrentListStyle != null || paragraphStyle.ListFormat.IsEmptyList)
    {
     int listId=0;
     int levelNumber=-1;
     if(!paragraphStyle.ListFormat.IsEmptyList)
     {
      listId=GetListId (paragraphStyle.ListFormat);
      int outlineLevel=paragraphStyle.ParagraphFormat.OutlineLevel;
      if(paragraphStyle.ListFormat.HasKey (0))
      {
       levelNumber=paragraphStyle.ListFormat.ListLevelNumber;
      }
     }
     WriteNumberingReference(listId,levelNumber);
    }
    else if(paragraphStyle.ListFormat.ListLevelNumber > 0 || (!paragraphStyle.ListFormat.IsDefault && paragraphStyle.ListFormat.HasKey (0)))
    {
     WriteNumberingReference (-1,paragraphStyle.ListFormat.ListLevelNumber);
    }
    WriteParagraph (paragraphStyle.ParagraphFormat,null);
    writer.WriteEndElement ();
    WriteRunProperties (style.CharacterFormat);
   }
   else if(style is TableStyle3)
   {
    WriteStyleFormats (style as TableStyle3);
   }
   else
   {
    WriteRunProperties (style.CharacterFormat );
   }
   writer.WriteEndElement ();
  }

  private void WriteStyleFormats (TableStyle3 style)
  {
   int listId = 0 ;
   int levelNumber = default(int);
   if(style .GetParagraphFormat().IsDefault == false)
   {
    writer.WriteStartElement (WelriTec.BookmarkStart.b("",8),tagNames [WelriTec.BookmarkStart.b("",8)]);
    if(style .GetListFormat ().CurrentListStyle != null || style .GetListFormat ().IsEmptyList)
    {
     listId=0;
     levelNumber=-1;
     if(!style .GetListFormat ().IsEmptyList)
     {
      listId=GetListId (style.GetListFormat());
      levelNumber=style .GetListFormat().ListLevelNumber;
     }
     WriteNumberingReference (listId,levelNumber);
    }
    else if(style .GetListFormat ().ListLevelNumber > 0)
    {
     WriteNumberingReference (-1,style.GetListFormat () .ListLevelNumber);
    }
    WriteParagraph (style.GetParagraphFormat(),null);
    writer.WriteEndElement ();   
   }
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
   System.Collections.Generic.Dictionary < FormatKind,FormatBundle2 >.Enumerator formats = style.GetConditionalFormats ().GetEnumerator();
   try
   {
    while (formats.MoveNext())
    {
     System.Collections.Generic.KeyValuePair < FormatKind,FormatBundle2 > entry =
						 formats.Current;
      WriteFormatProperty (entry.Key,entry.Value);
    }
   }
   finally
   {
    formats.Dispose();
   }
  }
  private void WriteFormatProperty (FormatKind kind,FormatBundle2 format)
  {
   writer.WriteStartElement (WelriTec.BookmarkStart.b("",18),WelriTec.BookmarkStart.b("",18),tagNames [WelriTec.BookmarkStart.b("",18)]);
   writer.WriteAttributeString (WelriTec.BookmarkStart.b("",18),tagNames [WelriTec.BookmarkStart.b("",18)],GetFormatName (kind));
   if (format .GetParagraphFormat().IsDefault == false)
   {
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

  private string GetFormatName (FormatKind kind)
  {
   string formatName = "";
   switch(kind)
   {
    case FormatKind.FirstRow: formatName =WelriTec.BookmarkStart.b("",14);break;
    case FormatKind.LastRow: formatName=WelriTec.BookmarkStart.b("",14);break;
    case FormatKind.FirstColumn: formatName=WelriTec.BookmarkStart.b("",14);break;
    case FormatKind.LastColumn   : formatName=WelriTec.BookmarkStart.b("",14);break ;
    case FormatKind.OddColumnBanding  : formatName=WelriTec.BookmarkStart.b("",14);break ;
    case FormatKind.EvenColumnBanding   : formatName=WelriTec.BookmarkStart.b("",14);break ;
    case FormatKind.OddRowBanding : formatName=WelriTec.BookmarkStart.b("",14);break ;
    case FormatKind.EvenRowBanding : formatName=WelriTec.BookmarkStart.b("",14);break  ;
    case FormatKind.TopRightCell : formatName=WelriTec.BookmarkStart.b("",14);break  ;
    case FormatKind.TopLeftCell : formatName=WelriTec.BookmarkStart.b("",14);break  ;
    case FormatKind.BottomRightCell  : formatName=WelriTec.BookmarkStart.b("",14);break  ;
    case FormatKind.BottomLeftCell  : formatName=WelriTec.BookmarkStart.b("",14);break ;
    default : break ;
   }
   return formatName;
  }
		#endregion Methods 

}
