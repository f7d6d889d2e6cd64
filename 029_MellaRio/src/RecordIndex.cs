/*
 * Reads the children of one XML element into a property registry, exports a workbook after
 * normalizing its settings, and adds small helpers for name parsing and row layout. The reader
 * first adds its namespace strings to the reader's name table and checks the root element. It then
 * walks the root's direct children, matching each by local name and namespace reference and
 * passing its text to a registry setter. Export wraps any settings object in ExportSettingsWrapper
 * before PackageWriter2 writes the package. LayoutGroup totals sizes as children are added, and
 * Render later uses those totals to draw them in a row.
 */
using System.Xml;
using System;
using System.Collections;
using System.Globalization;
using System.Runtime.ConstrainedExecution;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader4
{
   /// <summary>
   /// Supplies the Context whose sheets provide the registry that ReadRecordElements fills.
   /// </summary>
   private RecordIndex recordIndex;

   /// <summary>
   /// PrepareReader sets these namespace strings from the reader's name table and they stay null
   /// until it runs. XmlTextReader returns NamespaceURI strings from that same table, so they are
   /// compared with ReferenceEquals rather than string equality.
   /// </summary>
   private string firstNamespace;

   private string secondNamespace;

   private string thirdNamespace;

   private string fourthNamespace;

   private string fifthNamespace;

   internal WorksheetReader4(RecordIndex index)
   {
      recordIndex = index;
   }

   /// <summary>
   /// Fills the registry from the children of the current root element. An empty root returns
   /// before the registry is fetched. Any exception in the loop, such as a DateTime.ParseExact
   /// format error, ends reading silently, and values set before the failure are kept.
   /// </summary>
   internal void ReadRecordElements(System.Xml.XmlTextReader reader)
   {
      PropertyRegistry registry = null;
      string text = null;
      int key = 5;

      PrepareReader(reader);
      if (reader.IsEmptyElement)
      {
         return;
      }

      registry = recordIndex.Context.Sheets().GetRegistry();
      // Moves past the root start tag so the loop begins at the first child; the loop stops at the
      // root's end tag.
      reader.Read();
      try
      {
         while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
         {
            reader.MoveToContent();
            // Text and other non-element nodes left after MoveToContent are skipped, so only child
            // elements are matched.
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
               reader.Skip();
               continue;
            }

            if (reader.LocalName == RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key) && object.ReferenceEquals(reader.NamespaceURI, secondNamespace))
            {
               // ReadElementString consumes the whole element including its end tag, so the loop
               // needs no extra Read after a match.
               registry.SetText17(reader.ReadElementString());
            }
            else if (reader.LocalName == RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key) && object.ReferenceEquals(reader.NamespaceURI, secondNamespace))
            {
               registry.SetText1(reader.ReadElementString());
            }
            else if (reader.LocalName == RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key) && object.ReferenceEquals(reader.NamespaceURI, secondNamespace))
            {
               registry.SetText13(reader.ReadElementString());
            }
            else if (reader.LocalName == RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key) && object.ReferenceEquals(reader.NamespaceURI, secondNamespace))
            {
               registry.SetText2(reader.ReadElementString());
            }
            else if (reader.LocalName == RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key) && object.ReferenceEquals(reader.NamespaceURI, firstNamespace))
            {
               registry.SetText9(reader.ReadElementString());
            }
            else if (reader.LocalName == RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key) && object.ReferenceEquals(reader.NamespaceURI, firstNamespace))
            {
               registry.SetText8(reader.ReadElementString());
            }
            else if (reader.LocalName == RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key) && object.ReferenceEquals(reader.NamespaceURI, firstNamespace))
            {
               registry.SetText3(reader.ReadElementString());
            }
            else if (reader.LocalName == RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key) && object.ReferenceEquals(reader.NamespaceURI, firstNamespace))
            {
               registry.SetText4(reader.ReadElementString());
            }
            else if (reader.LocalName == RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key) && object.ReferenceEquals(reader.NamespaceURI, firstNamespace))
            {
               registry.SetText5(reader.ReadElementString());
            }
            else if (reader.LocalName == RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key))
            {
               // This branch checks no namespace. A value that fails to parse is ignored and
               // reading goes on.
               try
               {
                  registry.SetInt7(EnumTextConverter2.ParseInt(reader.ReadElementString()));
               }
               catch
               {
               }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key) && object.ReferenceEquals(reader.NamespaceURI, firstNamespace))
            {
               text = reader.ReadElementString();
               // An empty date element leaves the registry date unset instead of failing in
               // ParseExact.
               if (text.Length > 0)
               {
                  registry.SetDate2(DateTime.ParseExact(text, RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key), CultureInfo.InvariantCulture));
               }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key) && object.ReferenceEquals(reader.NamespaceURI, thirdNamespace))
            {
               text = reader.ReadElementString();
               if (text.Length > 0)
               {
                  registry.SetDate1(DateTime.ParseExact(text, RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key), CultureInfo.InvariantCulture));
               }
            }
            else if (reader.LocalName == RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key) && object.ReferenceEquals(reader.NamespaceURI, thirdNamespace))
            {
               text = reader.ReadElementString();
               if (text.Length > 0)
               {
                  registry.SetDate3(DateTime.ParseExact(text, RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key), CultureInfo.InvariantCulture));
               }
            }
            else
            {
               // Unmatched elements are skipped together with their whole subtree.
               reader.Skip();
            }
         }
      }
      catch
      {
         return;
      }
   }

   /// <summary>
   /// Must run before any namespace comparison. It turns on significant-whitespace handling, adds
   /// the five namespace strings to the name table and moves to the root. It throws
   /// CriteriaException with InvalidDocument when the root is not the expected element in the first
   /// namespace.
   /// </summary>
   private void PrepareReader(System.Xml.XmlTextReader reader)
   {
      System.Xml.XmlNameTable nameTable;
      int key = 14;

      reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
      nameTable = reader.NameTable;
      firstNamespace = nameTable.Add(RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key));
      secondNamespace = nameTable.Add(RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key));
      thirdNamespace = nameTable.Add(RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key));
      fourthNamespace = nameTable.Add(RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key));
      fifthNamespace = nameTable.Add(RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key));
      reader.MoveToContent();

      if (reader.NodeType != System.Xml.XmlNodeType.Element
         || !object.ReferenceEquals(reader.NamespaceURI, firstNamespace)
         || reader.LocalName != RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key))
      {
         throw new CriteriaException(StatusCode.InvalidDocument, RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key));
      }
   }
}
internal class WorkbookExporter
{
   /// <summary>
   /// Settings are normalized before writing. Null becomes a default wrapper, any other ConfigBase
   /// is copied into a new wrapper, and an existing ExportSettingsWrapper is passed on unchanged,
   /// so the cast cannot fail.
   /// </summary>
   internal static void Export(Workbook2 workbook, System.IO.Stream stream, Session session, ConfigBase settings)
   {
      PackageWriter2 writer;

      if (settings == null)
      {
         settings = new ExportSettingsWrapper();
      }
      else if (!(settings is ExportSettingsWrapper))
      {
         settings = new ExportSettingsWrapper(settings);
      }

      writer = new PackageWriter2(workbook, stream, session, (ExportSettingsWrapper)settings);
      writer.WritePackage();
   }

   public WorkbookExporter()
   {
   }
}
internal class ExportSettingsWrapper : ConfigBase
{
   public ExportSettingsWrapper()
   {
      Context = BuiltinFormat.Default;
   }

   public ExportSettingsWrapper(BuiltinFormat format)
   {
      Context = format;
   }

   internal ExportSettingsWrapper(BuiltinFormat format, ConfigBase source)
   {
      Context = format;
      CopyFrom(source);
   }

   /// <summary>
   /// Takes the format from the source's Host, then copies the rest of its configuration.
   /// </summary>
   internal ExportSettingsWrapper(ConfigBase source)
   {
      Context = source.Host;
      CopyFrom(source);
   }

   public bool IsActive
   {
      get
      {
         return activeFlag;
      }
      set
      {
         activeFlag = value;
      }
   }
}
internal class ReaderContext
{
   internal ReaderSettings Options;

   internal FontInfo2 State;

   public ReaderContext()
   {
   }
}
internal class ReaderSettings
{
   /// <summary>
   /// Defaults to ItemKind.Auto; Width stays zero until set.
   /// </summary>
   internal ItemKind Mode = ItemKind.Auto;

   internal int Width;

   public ReaderSettings()
   {
   }
}
internal class NameSegmentParser : NameResolver
{
   public NameSegmentParser(SheetImageRenderer renderer)
   {
      Context = renderer;
   }

   /// <summary>
   /// Drops the first character of text and returns the shorter string through ref, so "#abc"
   /// becomes "abc". A zero-length input makes Substring throw. When there is no current text a
   /// fixed value is used, then the pending range is emitted and options are flushed. If nothing
   /// remains after the first character, one more range with fixed text is emitted. Control then
   /// passes to the content handler.
   /// </summary>
   public override ParseResult ResolveName(ref string text)
   {
      int key = 8;

      text = text.Substring(1);
      if (Context.CurrentText.Length == 0)
      {
         Context.CurrentText = RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key);
      }

      Context.EmitRange();
      Context.FlushOptions();
      if (text.Length < 1)
      {
         Context.CurrentText = RecordTableEnumerator.Decode("\u20E8꾞Ꞣᕬ卮䣰ʲᨴ", key);
         Context.EmitRange();
      }

      Context.ActiveHandler = Context.ContentHandlerField;
      return ParseResult.Completed;
   }
}
internal partial class LayoutGroup
{
   /// <summary>
   /// Holds DrawableElement items in insertion order, which is the order Render draws them in.
   /// </summary>
   private System.Collections.ArrayList children;

   public float MaxTop;

   public float TotalHeight;

   public LayoutGroup()
   {
      children = new System.Collections.ArrayList();
   }

   /// <summary>
   /// Keeps running totals so Render needs no second pass. TotalHeight sums each child's OffsetY,
   /// and MaxTop keeps the largest OffsetX but never drops below its starting zero.
   /// </summary>
   public void AddChild(DrawableElement element)
   {
      children.Add(element);
      TotalHeight = TotalHeight + element.OffsetY;
      if (MaxTop < element.OffsetX)
      {
         MaxTop = element.OffsetX;
      }
   }

   /// <summary>
   /// Draws the children in a row. Every child gets y = origin.Y + MaxTop, and x advances by each
   /// child's OffsetY. With origin (5, 0), MaxTop 3 and offsets 10 and 20, the children are drawn
   /// at (5, 3) and (15, 3).
   /// </summary>
   public void Render(ref ShapeGroup group, System.Drawing.PointF origin)
   {
      float x = origin.X;
      float y = 0;

      foreach (DrawableElement child in children)
      {
         y = origin.Y + MaxTop;
         child.Draw(ref group, new System.Drawing.PointF(x, y));
         x = x + child.OffsetY;
      }
   }
}
