/*
 * Builds the relationship entries and image records that one workbook's sheet output needs, then
 * produces the markup string. The constructor copies the workbook's existing relationships, then
 * adds new ones for color items, for records and column formats that carry a target, and for each
 * image. Every new entry goes through AddRelationship or AddRelationshipWithTarget, which number
 * the new id above the numbers found in existing ids. Records and formats also get names, with a
 * generated name as the last fallback. GetImageReference later maps a source object back to its
 * image's id.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Drawing.Imaging;

using ExcelStyle = MellaRio.Core.Converter.Spreadsheet.ExcelStyle;


  internal class HtmlSheetConverter 
 {
   internal string                               Markup;
   internal string                               StyleName;
   internal WorkbookModel                        Workbook;

   /// <summary>
   /// Holds Cell5 entries. NextRelationshipId scans this list, so each new id depends on every
   /// entry added before it, copied ones included.
   /// </summary>
   internal ArrayList                            Relationships = new ArrayList();
   /// <summary>
   /// Keyed by color.wgm(), so color items that share a key produce only one relationship.
   /// </summary>
   internal Hashtable                            StyleNames = new Hashtable();
   internal Hashtable                            LookupTable = new Hashtable();
   internal ArrayList                            Shapes = new ArrayList();
   /// <summary>
   /// BinaryRecord entries in the order AddImage created them; GetImageReference searches this list
   /// linearly.
   /// </summary>
   internal ArrayList                            Images = new ArrayList();

   internal HtmlSheetConverter()
   {
   }

   internal HtmlSheetConverter( WorkbookModel workbook )
   {
     const int stringKey = 8;

     Workbook= workbook;

       // Shapes must be collected before the early-exit check, because an empty shape list is one
       // of its conditions.
       Shapes = CollectShapes();

      // When all of these checks fail and no shapes exist, the object keeps empty collections, and
      // Markup and StyleName stay null.
      if ( !Workbook.roo() && !Workbook.roq() && !Workbook.roi() && Shapes.Count == 0 && !Workbook.roj())
        return;

      // Existing relationships are copied first so that ids created afterwards are numbered above
      // theirs.
      if ( Workbook.rna.arcr != null && Workbook.rna.arcr.xyx.Count > 0)
      {
        IEnumerator existing = Workbook.rna.arcr.xyx.GetEnumerator();
        while ( existing.MoveNext())
        {
          Cell5 relationship = (Cell5)existing.Current;
          Relationships.Add( relationship);
        }
      }

      for ( int colorIndex=0; colorIndex<Workbook.rna.arfy().Count; colorIndex++)
      {
        BorderSettings item = Workbook.rna.arfy().atey( colorIndex);
        if ( item.fks== null || item.fks.lxl == null)
          continue;

        if ( item.fny() != NodeKind2.Color)
          continue;

        ColorItem color = (ColorItem)item;
        if ( StyleNames.ContainsKey( color.wgm()))
          continue;

        string colorTarget = ExcelStyle.CellsColor.b( "", stringKey) + (string)Workbook.rne.awuz[ color.wgm()];
        string colorId = AddRelationship( ExcelStyle.CellsColor.b( "", stringKey), colorTarget);

        StyleNames.Add( color.wgm(), colorId);
      }

      int recordCount = Workbook.rnp.Count;

      for ( int recordIndex=0; recordIndex<recordCount; recordIndex++)
      {
        RecordInfo2 record = (RecordInfo2)Workbook.rnp[ recordIndex];
        if ( record.Url != null)
          record.Category = AddRelationship( ExcelStyle.CellsColor.b( "", stringKey), ExcelStyle.CellsColor.b( "", stringKey) + record.Url);

        // Names come from lxl first, then from lxk, and are generated only when neither is
        // present.
        if ( record.Descriptor.fks != null && record.Descriptor.fks.lxl != null)
          record.rot = ValueConverter4.adtj( ValueConverter4.adum( record.Descriptor.fks.lxl));
        else
          if ( record.Descriptor.fks != null && record.Descriptor.fks.lxk != null)
          record.rot = ValueConverter4.adtj( ValueConverter4.adum( record.Descriptor.fks.lxk));
        else
          record.rot = GetUniqueName( recordIndex);
      }

      if ( Workbook.rnq != null)
      {
        int formatCount = Workbook.rnq.Count;

        for ( int formatIndex=0; formatIndex<formatCount; formatIndex++)
        {
          ColumnFormat2 format = (ColumnFormat2)Workbook.rnq[ formatIndex];
          if ( format.agnf != null)
            format.agne = AddRelationship( ExcelStyle.CellsColor.b( "", stringKey), ExcelStyle.CellsColor.b( "", stringKey) + format.agnf);

          if ( format.agnc.fks != null && format.agnc.fks.lxl != null)
            format.agnd =  ValueConverter4.adtj( ValueConverter4.adum( format.agnc.fks.lxl));
          else
            if ( format.agnc.fks != null && format.agnc.fks.lxk != null)
            format.agnd =  ValueConverter4.adtj( ValueConverter4.adum( format.agnc.fks.lxk));
          else
            format.agnd = GetUniqueName( formatIndex + recordCount);
        }
      }

      if ( Workbook.roo())
      {
        foreach ( Cell4 cell in Workbook.rna.ardt())
        {
          BorderSettings picture = cell.ackp();
          AddImage( picture);
        }
      }

      foreach ( BorderSettings shape in Shapes)
        AddImage( shape);

      // This runs after every relationship and image has been added.
      StyleName = ExcelStyle.CellsColor.b( "", stringKey) + ValueConverter4.adtj( Workbook.rne.awvy()) + ExcelStyle.CellsColor.b( "", stringKey);
      string styleTarget = ExcelStyle.CellsColor.b( "", stringKey) + StyleName;
      Markup = Workbook.ror( ExcelStyle.CellsColor.b( "", stringKey), styleTarget);
   }

   /// <summary>
   /// Returns without adding anything when the source has no bytes. The bytes are decoded with
   /// System.Drawing only to read RawFormat for the label; Image.FromStream throws
   /// ArgumentException on data it cannot read as an image.
   /// </summary>
   private void AddImage( BorderSettings source)
   {
     byte[] data= source.fmf().aoia();
     if ( data == null)
       return;

     const int stringKey= 3;

     BinaryRecord record= new BinaryRecord();
     record.Data= data;

     System.Drawing.Image image= System.Drawing.Image.FromStream( new MemoryStream( data));
     record.Label= ValueConverter4.adru( ExcelStyle.CellsColor.b( "", stringKey), Workbook.rne.awwb(), image.RawFormat);

     record.Attachment= source;
     Images.Add( record);

     // The returned id is stored in Comment, which is what GetImageReference hands back.
     record.Comment= AddRelationshipWithTarget( ExcelStyle.CellsColor.b( "", stringKey), ExcelStyle.CellsColor.b( "", stringKey) + record.Label, null);
   }

   /// <summary>
   /// Matches by reference. Returns null for a source that was never added, including one AddImage
   /// skipped because it had no data.
   /// </summary>
   internal string GetImageReference( BorderSettings source)
   {
     foreach ( BinaryRecord record in Images)
     {
       if ( record.Attachment == source)
       {
         return record.Comment;
       }
     }
     return null;
   }

   /// <summary>
   /// Builds argb()+1 as text followed by the number padded to four digits. The result is checked
   /// against existing names only when roq() holds. Each retry widens the padding, so number 7
   /// moves from 0007 to 00007 and beyond until no existing name contains it.
   /// </summary>
   private string GetUniqueName( int number)
   {
     string prefix = ValueConverter4.adtj( Workbook.rna.argb() + 1);
     string name = prefix + PadNumber( number, 4);

     if ( !Workbook.roq())
       return name;

     int width = 3;
     while ( IsNameUsed( name))
     {
       ++width;
       name = prefix + PadNumber( number, width);
     }

     return name;
   }

   /// <summary>
   /// Adds zeros on the left up to width. Longer numbers come back unchanged: (42, 4) gives 0042,
   /// and (12345, 4) gives 12345.
   /// </summary>
   internal static string PadNumber( int number, int width)
   {
     System.Text.StringBuilder builder = new System.Text.StringBuilder(width);
     string digits= number.ToString();

     builder.Append( digits);

     for ( int index= 0; index<width - digits.Length; ++index)
       builder.Insert( 0, '0');

     return builder.ToString();
   }

   /// <summary>
   /// Uses a substring test, not equality. A name counts as used if it appears anywhere inside an
   /// existing string.
   /// </summary>
   private bool IsNameUsed( string name)
   {
     ArrayList names= Workbook.rna.arcr.xyt;
     int count= names.Count;

     for ( int index= 0; index<count; ++index)
     {
       string existing= (string)names[ index];
       if ( existing.IndexOf( name) != -1)
         return true;
     }

     return false;
   }

   internal string AddRelationship( string type, string target)
   {
     string id = ExcelStyle.CellsColor.b( "", 8) + NextRelationshipId();
     Cell5 relationship= new Cell5( id, type, target, null);
     Relationships.Add( relationship);

     return id;
   }

   /// <summary>
   /// Same as AddRelationship, except that it passes a mode and builds the id prefix from a
   /// different key.
   /// </summary>
   internal string AddRelationshipWithTarget( string type, string target, string mode)
   {
     string id = ExcelStyle.CellsColor.b( "", 11) + NextRelationshipId();
     Cell5 relationship= new Cell5( id, type, target, mode);
     Relationships.Add( relationship);

     return id;
   }

   /// <summary>
   /// Starts from the entry count, so a new id exceeds the count even when no existing id parses.
   /// Each id's text after its first three characters is converted, and entries whose Substring or
   /// conversion throws are skipped. With two entries numbered 3 and 9, the result is 10.
   /// </summary>
   private int NextRelationshipId()
   {
     int highest = Relationships.Count;
     int count = Relationships.Count;

     for ( int index= 0; index<count; ++index)
     {
       Cell5 relationship= (Cell5)Relationships[ index];

       try
       {
         int value= ValueConverter4.adtl( relationship.lws.Substring( 3));
         if ( value > highest)
           highest = value;
       }
       catch
       {
         continue;
       }
     }

     return highest + 1;
   }

   /// <summary>
   /// Keeps top-level items that pass adrv. For Book items that don't pass, it also keeps their
   /// sheet's children that pass, searching only that one level. Returns an empty list when
   /// Workbook is null, so the constructor assigns Workbook before calling this.
   /// </summary>
   private ArrayList CollectShapes()
   {
      ArrayList shapes = new ArrayList();
      if ( Workbook == null)
        return shapes;

      foreach( BorderSettings shape in Workbook.rna.arfz())
      {
        if ( ValueConverter4.adrv( shape))
        {
          shapes.Add( shape);
          continue;
        }

        if ( shape.fny() != NodeKind2.Book)
          continue;

        SheetModel sheet = ((BookModel)shape).twy();

        if ( sheet.apjt() == null)
          continue;

        if ( sheet.apjt().Count <= 0)
          continue;

        foreach( BorderSettings child in sheet.apjt())
        {
          if ( ValueConverter4.adrv( child))
            shapes.Add( child);
        }
      }

      return shapes;
   }
 }
