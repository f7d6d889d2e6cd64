/*
 * Reads paragraph formatting from the reader's current element. ReadParagraphFormat builds a fresh
 * ParagraphFormat, fills it first from the element's attributes and then from its child elements,
 * and then attaches it to the properties object. Each attribute is first offered to
 * DocumentContext4.TryReadAttribute; the rest are mapped by name through a lazily built lookup
 * table to SetAttr calls keyed by short attribute ids. Border styles, offsets and spacing
 * collected on props become borders, spacing and indents once the attributes are done. Child
 * elements supply tab stops, which are shifted by the left indent, and drop-cap settings.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Collections.Generic;

/// <summary>
/// Reads paragraph formatting from a document stream.
/// </summary>
internal class ParagraphReader
{
 /// <summary>
 /// Only static members are used, so the private constructor keeps the class from being
 /// instantiated.
 /// </summary>
 private ParagraphReader()
 {
 }

 #region Methods
 /// <summary>
 /// Reads the paragraph format of the current element and stores it in the properties object.
 /// </summary>
 /// <param name="context">Reading context.</param>
 /// <param name="props">Properties object to store the format in.</param>
 internal static void ReadParagraphFormat(DocumentContext4 context, BoundsBase props)
 {
   WelriTec.Formatting.ParagraphFormat format1;
   // A new format is built on every call and tied to the context's document.
   format1 = new WelriTec.Formatting.ParagraphFormat(context.GetDocument());
   // Attributes are read before child elements so that a left indent set by an attribute is
   // already on props when tab positions are offset by it.
   ParagraphReader.ReadAttributes(context, props, format1);
   ParagraphReader.ReadChildElements(context, props, format1);
   // An outline level of -1 means none was read, so the format's own value is left alone.
   if (props.GetOutlineLevel() != -1)
   {
     format1.OutlineLevel = (WelriTec.OutlineLevel) props.GetOutlineLevel();
   }
   // A format with no attributes set is dropped, so props keeps whatever paragraph format it
   // already had, which may be null.
   if (format1.Count > 0)
   {
     // When props already holds a format it is not replaced; the new format only takes in that
     // format's attributes through ImportAttrs.
     if (props.GetParagraphFormat() != null)
     {
       format1.ImportAttrs(props.GetParagraphFormat());
     }
     else
     {
       props.SetParagraphFormat(format1);
     }
   }
 }

 /// <summary>
 /// Reads the attributes of the current element into the paragraph format.
 /// </summary>
 /// <param name="context">Reading context.</param>
 /// <param name="props">Properties object of the paragraph.</param>
 /// <param name="format">Paragraph format to set to.</param>
 private static void ReadAttributes(DocumentContext4 context, BoundsBase props, WelriTec.Formatting.ParagraphFormat format)
 {
   DocumentStreamReader reader = context.GetReader();
   bool borderFlag = false;
   // These locals hold values that are resolved only after the loop, because some depend on others
   // that may arrive later.
   string firstCode = null;
   string secondCode = null;
   string distributeValue = null;
   string alignmentValue = null;
   bool rightToLeft = false;
   int index;
   while (reader.MoveNext())
   {
     // Operators short-circuit, so the first handler that accepts the attribute wins, in the order
     // format, border spacing, border styles, border offsets; only unclaimed attributes reach the
     // name table.
     if (DocumentContext4.TryReadAttribute(reader, props, format)
       || DocumentContext4.TryReadAttribute(reader, props.GetBorderSpacing())
       || DocumentContext4.TryReadAttribute(reader, props.GetBorderStyles())
       || DocumentContext4.TryReadAttribute(reader, props.GetBorderOffsets()))
     {
       continue;
     }
     string name = reader.GetLocalName();
     if (name == null)
     {
       continue;
     }
     // The table is built on the first call, stored in LookupTables and reused by later calls. Key
     // "n" maps to switch case n-1.
     if (LookupTables.ParagraphAttributes == null)
     {
       Dictionary<string, int> dictionary1 = new Dictionary<string, int>(0x16);
       dictionary1.Add("1", 0);
       dictionary1.Add("2", 1);
       dictionary1.Add("3", 2);
       dictionary1.Add("4", 3);
       dictionary1.Add("5", 4);
       dictionary1.Add("6", 5);
       dictionary1.Add("7", 6);
       dictionary1.Add("8", 7);
       dictionary1.Add("9", 8);
       dictionary1.Add("10", 9);
       dictionary1.Add("11", 10);
       dictionary1.Add("12", 11);
       dictionary1.Add("13", 12);
       dictionary1.Add("14", 13);
       dictionary1.Add("15", 14);
       dictionary1.Add("16", 15);
       dictionary1.Add("17", 16);
       dictionary1.Add("18", 17);
       dictionary1.Add("19", 18);
       dictionary1.Add("20", 19);
       dictionary1.Add("21", 20);
       dictionary1.Add("22", 21);
       LookupTables.ParagraphAttributes = dictionary1;
     }
     // Names missing from the table are skipped silently.
     if (!LookupTables.ParagraphAttributes.TryGetValue(name, out index))
     {
       continue;
     }
     switch (index)
     {
       case 0:
       {
         // Every value except one literal is passed to props as a string option.
         if (reader.GetValue() != "ANF")
         {
           props.SetOption(reader.GetValue());
         }
         break;
       }
       case 1:
       {
         // Stored rather than applied, so the check after the loop can override any alignment set
         // from the alignment attribute.
         distributeValue = reader.GetValue();
         break;
       }
       case 2:
       {
         props.SetOption(reader.GetIntValue());
         break;
       }
       case 3:
       {
         // Only the two listed values change attribute 1130; any other value leaves it as it was.
         if (reader.GetValue() == "XNF")
         {
           format.SetAttr((short) 1130, false);
         }
         else if (reader.GetValue() == "WNF")
         {
           format.SetAttr((short) 1130, true);
         }
         break;
       }
       case 4:
       {
         // A linked style already on props is kept, so a later attribute cannot replace it.
         if (!SupportUtils.HasText(props.GetLinkedStyle()))
         {
           props.SetLinkedStyle(UnitConverter4.ParseStyleReference(reader.GetValue()));
         }
         break;
       }
       case 5:
       {
         alignmentValue = reader.GetValue();
         break;
       }
       case 6:
       {
         // rightToLeft is reassigned on each matching attribute, so the last value read decides
         // it.
         rightToLeft = reader.GetValue() == "eNF";
         if (reader.GetValue() == "PNF" || reader.GetValue() == "PNF2")
         {
           format.SetAttr((short) 1560, true);
         }
         if (reader.GetValue() == "ONF" || reader.GetValue() == "dNF")
         {
           format.SetAttr((short) 1560, false);
         }
         break;
       }
       case 7:
       {
         // The parsed number is divided by 20, so 240 becomes 12.
         format.SetAttr((short) 1170, UnitConverter4.ParseNumber(reader.GetValue()) / 20f);
         break;
       }
       case 8:
       {
         // Amount and rule are set together; a value ending in the suffix gives the Multiple rule,
         // any other gives Exactly. For example, 480 is stored as 24.
         if (reader.GetValue() != "bNF")
         {
           format.SetAttr((short) 1650, UnitConverter4.ParseLength(reader.GetValue()) / 20f);
           format.SetAttr((short) 1655, reader.GetValue().EndsWith("ENF") ? LineSpacingRule.Multiple : LineSpacingRule.Exactly);
         }
         break;
       }
       case 9:
       {
         // This attribute always forces the AtLeast rule, with its value divided by 20 as the
         // amount.
         format.SetAttr((short) 1655, LineSpacingRule.AtLeast);
         format.SetAttr((short) 1650, UnitConverter4.ParseNumber(reader.GetValue()) / 20f);
         break;
       }
       case 10:
       {
         if (reader.GetValue() == "UNF")
         {
           format.SetAttr((short) 1040, true);
         }
         else if (reader.GetValue() == "VNF")
         {
           format.SetAttr((short) 1040, false);
         }
         break;
       }
       case 11:
       {
         if (reader.GetValue() == "ZNF")
         {
           format.SetAttr((short) 1050, true);
         }
         else if (reader.GetValue() == "YNF")
         {
           format.SetAttr((short) 1050, false);
         }
         break;
       }
       case 12:
       {
         format.BackColor = UnitConverter4.ParseColor(reader.GetValue());
         // MergeTabInfo combines the value with whatever attribute 1460 already holds on the
         // format.
         if (reader.GetValue() != "fNF")
         {
           format.SetAttr((short) 1460, UnitConverter4.MergeTabInfo(reader.GetValue(), (TabInfo) format.GetAttr(1460)));
           props.GetParagraphFormat().SetAttr((short) 1460, UnitConverter4.MergeTabInfo(reader.GetValue(), (TabInfo) format.GetAttr(1460)));
         }
         break;
       }
       case 13:
       {
         // The flag is true only for an exact match of the literal; any other value stores false.
         format.SetAttr((short) 1240, reader.GetValue() == "#1+1\n#1-1");
         break;
       }
       case 14:
       {
         // This case can only clear attribute 1090, never set it.
         if (reader.GetValue() == "kNF")
         {
           format.SetAttr((short) 1090, false);
         }
         break;
       }
       case 15:
       {
         Weight weight = CharacterCodes.ParseWeight(reader.GetValue());
         // An Auto weight leaves attribute 1510 unset.
         if (weight != Weight.Auto)
         {
           format.SetAttr((short) 1510, weight);
         }
         break;
       }
       case 16:
       {
         if (reader.GetValue() == "LNF")
         {
           format.SetAttr((short) 1260, true);
         }
         else if (reader.GetValue() == "-LNF")
         {
           format.SetAttr((short) 1260, false);
         }
         break;
       }
       case 17:
       {
         // Only the listed value has an effect, and it only ever sets attribute 1410 to true.
         if (reader.GetValue() == "JNF3")
         {
           format.SetAttr((short) 1410, true);
         }
         break;
       }
       case 18:
       {
         // The document-wide measure is written only when props has no style name; entries with a
         // name leave it alone.
         if (props.GetStyleName() == null)
         {
           context.GetDocument().Settings.DefaultMeasure = UnitConverter4.ParseNumber(reader.GetValue());
         }
         break;
       }
       case 19:
       {
         // The flag is not used here; it is passed to every border that ApplyBorders creates.
         borderFlag = UnitConverter4.ParseBool(reader.GetValue());
         break;
       }
       case 20:
       {
         // Integer codes are kept as strings so the check after the loop can tell set from unset
         // by null.
         firstCode = reader.GetIntValue().ToString();
         break;
       }
       case 21:
       {
         secondCode = reader.GetIntValue().ToString();
         break;
       }
     }
   }
   if (alignmentValue != null)
   {
     // Resolving alignment here lets a direction attribute that comes after the alignment
     // attribute still take effect.
     format.SetAttr((short) 1020, CharacterCodes.ParseHorizontalAlignment(alignmentValue, rightToLeft));
   }
   // The result is stored only when both codes were read. It goes to the document setting when
   // props has no style name or the named one; otherwise it goes to the format.
   if (firstCode != null && secondCode != null)
   {
     bool flag = firstCode == "SNF" && secondCode == "TNF";
     if (props.GetStyleName() == null || props.GetStyleName() == "CNF")
     {
       context.GetDocument().Settings.LayoutFlag = flag;
     }
     else
     {
       format.SetAttr((short) 1470, flag);
     }
   }
   // Because this runs after the alignment step, Distribute overrides any alignment set there.
   if (distributeValue == "JNF")
   {
     format.SetAttr((short) 1020, HorizontalAlignment.Distribute);
   }
   // Borders come last, after TryReadAttribute has filled props' border objects from every
   // attribute.
   ParagraphReader.ApplyBorders(format, props, borderFlag);
 }

 /// <summary>
 /// Sets borders, spacing and indents of the paragraph format from the properties object.
 /// </summary>
 /// <param name="format">Paragraph format to set to.</param>
 /// <param name="props">Properties object to get border properties from.</param>
 /// <param name="borderFlag">Flag passed to each created border.</param>
 private static void ApplyBorders(WelriTec.Formatting.ParagraphFormat format, BoundsBase props, bool borderFlag)
 {
   // Each side gets a border when it has a style or a nonzero offset: Header gives top, Footer
   // gives bottom, Body gives left and Sidebar gives right.
   StyleSet styles = props.GetBorderStyles();
   BorderOffsets offsets = props.GetBorderOffsets();
   BorderSpacing spacing = props.GetBorderSpacing();
   if (styles.Header != null || offsets.Top != 0.0)
   {
     Border2 top = ParagraphReader.CreateBorderData(styles.Header, offsets.Top, borderFlag);
     ParagraphReader.ApplyBorder(format.Borders.Top, top);
   }
   // The Has checks separate an unset value from an explicit zero, so only spacing and indents
   // that were actually read are copied.
   if (spacing.GetParagraphSpacing().HasBefore())
   {
     format.SetAttr((short) 1200, (float) spacing.GetParagraphSpacing().GetBefore());
   }
   if (styles.Footer != null || offsets.Bottom != 0.0)
   {
     Border2 bottom = ParagraphReader.CreateBorderData(styles.Footer, offsets.Bottom, borderFlag);
     ParagraphReader.ApplyBorder(format.Borders.Bottom, bottom);
   }
   if (spacing.GetParagraphSpacing().HasAfter())
   {
     format.SetAttr((short) 1220, (float) spacing.GetParagraphSpacing().GetAfter());
   }
   if (styles.Body != null || offsets.Left != 0.0)
   {
     Border2 left = ParagraphReader.CreateBorderData(styles.Body, offsets.Left, borderFlag);
     ParagraphReader.ApplyBorder(format.Borders.Left, left);
   }
   if (spacing.GetIndents().HasLeft())
   {
     format.SetAttr((short) 1160, (float) spacing.GetIndents().GetLeft());
   }
   if (styles.Sidebar != null || offsets.Right != 0.0)
   {
     Border2 right = ParagraphReader.CreateBorderData(styles.Sidebar, offsets.Right, borderFlag);
     ParagraphReader.ApplyBorder(format.Borders.Right, right);
   }
   if (spacing.GetIndents().HasRight())
   {
     format.SetAttr((short) 1150, (float) spacing.GetIndents().GetRight());
   }
 }

 /// <summary>
 /// Sets Border type and related attributes properties.
 /// </summary>
 /// <param name="border">Border structure to set properties to.</param>
 /// <param name="data">Properties object to get border properties from.</param>
 internal static void ApplyBorder(WelriTec.Formatting.Border border, Border2 data)
 {
   // Every field is copied from the border data, and IsChanged is then set to true.
   border.LineWidth = (float) data.GetLineWidthPoints();
   border.BorderType = data.LineStyle;
   border.Space = (float) data.DistanceFromText;
   border.Color = data.LineColor;
   border.Shadow = data.Shadow;
   border.ShadeTheme = data.StyleLabel;
   border.IsChanged = true;
 }

 /// <summary>
 /// Creates border data from the specified border format.
 /// </summary>
 /// <param name="borderFormat">Border format to create from.</param>
 /// <param name="size">Border offset.</param>
 /// <param name="borderFlag">Flag to set on the created border.</param>
 private static Border2 CreateBorderData(BorderFormat2 borderFormat, double size, bool borderFlag)
 {
   // BuildElement gets the offset as size and a fixed third argument of 0; the flag is applied
   // afterwards through SetOverride.
   Border2 data = BorderFormat2.BuildElement(borderFormat, size, 0);
   data.SetOverride(borderFlag);
   return data;
 }

 /// <summary>
 /// Reads the child elements of the paragraph properties.
 /// </summary>
 /// <param name="context">Reading context.</param>
 /// <param name="props">Properties object of the paragraph.</param>
 /// <param name="format">Paragraph format to set to.</param>
 private static void ReadChildElements(DocumentContext4 context, BoundsBase props, WelriTec.Formatting.ParagraphFormat format)
 {
   DocumentStreamReader reader = context.GetReader();
   // Each pass visits one child of the element; children with a null or unknown name are skipped
   // with SkipElement so the reader still moves past them.
   while (reader.ReadChildElement("hNF"))
   {
     string name = reader.GetLocalName();
     if (name == null)
     {
       reader.SkipElement();
     }
     else if (name == "iNF")
     {
       // A left indent that is zero and was never explicitly set is taken from the parent style,
       // when FindStyle returns one that defines it.
       if (props.GetBorderSpacing().GetIndents().GetLeft() == 0.0 && !props.GetBorderSpacing().GetIndents().HasLeft())
       {
         BoundsBase baseProps = (BoundsBase) context.GetStyles().FindStyle(props.GetParentStyle(), "cNF");
         if (baseProps != null && baseProps.GetBorderSpacing().GetIndents().HasLeft())
         {
           props.GetBorderSpacing().GetIndents().SetLeft(baseProps.GetBorderSpacing().GetIndents().GetLeft());
         }
       }
       // Tabs are read after any inherited indent is in place, so their positions include it.
       format.SetAttr((short) 1140, ParagraphReader.ReadTabs(context, props.GetBorderSpacing().GetIndents().GetLeft()));
     }
     else if (name == "gNF")
     {
       ParagraphReader.ReadDropCap(context, format, props);
     }
     else if (name == "jNF")
     {
       ParagraphReader.IgnoreElement(context, props);
     }
     else
     {
       reader.SkipElement();
     }
   }
 }

 /// <summary>
 /// Reads the tab stops of the paragraph.
 /// </summary>
 /// <param name="context">Reading context.</param>
 /// <param name="offset">Offset added to each tab position.</param>
 private static WelriTec.Collections.TabCollection ReadTabs(DocumentContext4 context, double offset)
 {
   // A new collection is built for each tabs element; only children with the listed name become
   // tabs.
   WelriTec.Collections.TabCollection collection1 = new WelriTec.Collections.TabCollection(context.GetDocument());
   DocumentStreamReader reader = context.GetReader();
   while (reader.ReadChildElement("tNF"))
   {
     string name = reader.GetLocalName();
     if (name != null && name == "uNF")
     {
       collection1.Add(ParagraphReader.ReadTab(context, offset));
     }
     else
     {
       reader.SkipElement();
     }
   }
   return collection1;
 }

 /// <summary>
 /// Reads a single tab stop.
 /// </summary>
 /// <param name="context">Reading context.</param>
 /// <param name="offset">Offset added to the tab position.</param>
 private static WelriTec.Tab ReadTab(DocumentContext4 context, double offset)
 {
   WelriTec.Tab tab1 = new WelriTec.Tab(context.GetDocument());
   DocumentStreamReader reader = context.GetReader();
   // Empty strings rather than null are the defaults, so the parse calls after the loop always get
   // a string.
   string leader = "";
   string leaderStyle = "";
   string justification = "";
   string justificationStyle = "";
   int index;
   while (reader.MoveNext())
   {
     string name = reader.GetLocalName();
     if (name == null)
     {
       continue;
     }
     // Built once and shared through LookupTables. Indexes 5 to 8 have no case and so are ignored.
     if (LookupTables.TabAttributes == null)
     {
       Dictionary<string, int> dictionary1 = new Dictionary<string, int>(9);
       dictionary1.Add("0", 0);
       dictionary1.Add("1", 1);
       dictionary1.Add("2", 2);
       dictionary1.Add("3", 3);
       dictionary1.Add("4", 4);
       dictionary1.Add("5", 5);
       dictionary1.Add("6", 6);
       dictionary1.Add("7", 7);
       dictionary1.Add("8", 8);
       LookupTables.TabAttributes = dictionary1;
     }
     if (!LookupTables.TabAttributes.TryGetValue(name, out index))
     {
       continue;
     }
     switch (index)
     {
       case 0:
       {
         justification = reader.GetValue();
         break;
       }
       case 1:
       {
         leader = reader.GetValue();
         break;
       }
       case 2:
       {
         leaderStyle = reader.GetValue();
         break;
       }
       case 3:
       {
         justificationStyle = reader.GetValue();
         break;
       }
       case 4:
       {
         // The tab position is the parsed value plus the offset, so 1440 with an offset of 720
         // gives 2160.
         tab1.Position = (float) UnitConverter4.ParsePosition(reader.GetValue()) + (float) offset;
         break;
       }
     }
   }
   // The leader is set only when either part has text, but justification is always parsed, even
   // from two empty strings.
   if (SupportUtils.HasText(leader) || SupportUtils.HasText(leaderStyle))
   {
     tab1.TabLeader = CharacterCodes.ParseTabLeader(leader, leaderStyle);
   }
   tab1.Justification = CharacterCodes.ParseTabJustification(justification, justificationStyle);
   return tab1;
 }

 /// <summary>
 /// Reads drop cap attributes.
 /// </summary>
 /// <param name="context">Reading context.</param>
 /// <param name="format">Paragraph format to set to.</param>
 /// <param name="props">Properties object to set to.</param>
 private static void ReadDropCap(DocumentContext4 context, WelriTec.Formatting.ParagraphFormat format, BoundsBase props)
 {
   DocumentStreamReader reader = context.GetReader();
   // Drop-cap settings come from the attributes of the current element, read one by one with
   // MoveNext.
   while (reader.MoveNext())
   {
     string name = reader.GetLocalName();
     if (name == null)
     {
       continue;
     }
     if (name == "rNF")
     {
       format.DropCapLinesToDrop = reader.GetIntValue();
     }
     else if (name == "sNF")
     {
       format.SetAttr((short) 1500, UnitConverter4.ParseNumber(reader.GetValue()));
     }
     else if (name == "wNF")
     {
       // One literal value sets the boolean option; any other value is read as an integer index.
       if (reader.GetValue() == "yNF")
       {
         props.SetOption(true);
       }
       else
       {
         props.SetOptionIndex(reader.GetIntValue());
       }
     }
   }
 }

 private static void IgnoreElement(DocumentContext4 context, BoundsBase props)
 {
 }
 #endregion
}
