/*
 * Writes a group of XML elements for a sheet, each with an id made from DefaultStrings.SharedText
 * and a freshly incremented idCounter, then stores that id in attributeValues under a section key.
 * The main, secondary, left and right sections each write one element from data read off
 * cellContext. WriteItemDetails writes one element per item and then calls WriteRangeItems, which
 * adds elements for that item's records. All methods share the writer, idCounter and
 * attributeValues. Each one increments idCounter in its first attribute and reads it again after
 * closing the element, so the stored id matches only while nothing in between increments the
 * counter.
 */
using System.Drawing;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class SheetXmlWriter2 {

   private void WriteMainSection() {
      int key = 15;
      // When apkp() is false, nothing is written and cachedString10 is never added to
      // attributeValues.
      if (!cellContext.apkp()) {
         return;
      }
      ILayoutWriter layout = cellContext.apkj();
      Color color = layout.nyv().lkd();
      CellValue4 value = layout.nyt();
      ExcelFont font = layout.__n19581e27de7ced00ff1ce50b();
      writer.WriteStartElement(CellsColor.b("", key));
      writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, DefaultStrings.SharedText + (++idCounter));
      writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, CellsColor.b("", key));
      // The extra empty child element is written only when nzc() is true. Otherwise the element
      // holds just the border and line-style children.
      if (cellContext.apkj().nzc()) {
         writer.WriteStartElement(CellsColor.b("", key));
         writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, CellsColor.b("", key));
         writer.WriteEndElement();
      }
      // The color and the third argument both come from nyv(), while the middle value comes
      // straight from the layout.
      WriteBorderElement(color, value, layout.nyv().lkh());
      WriteLineStyleElement(font);
      writer.WriteEndElement();
      attributeValues.Add(cachedString10, DefaultStrings.SharedText + idCounter);
   }

   private void WriteSecondarySection() {
      int key = 12;
      Book2 book = cellContext.apkb();
      writer.WriteStartElement(CellsColor.b("", key));
      writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, DefaultStrings.SharedText + (++idCounter));
      writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, CellsColor.b("", key));
      WriteAlignmentElement();
      // All three border inputs are read from the Book2 returned by apkb().
      WriteBorderElement(cellContext.apkb().nyv().lkd(), cellContext.apkb().nyt(), book.nyv().lkh());
      writer.WriteEndElement();
      attributeValues.Add(CalculationKey, DefaultStrings.SharedText + idCounter);
   }

   private void WriteItemDetails() {
      int key = 5;
      // With no item collection, no item or range elements are written and no ItemKeyPrefix keys
      // are added.
      if (itemCollection == null) {
         return;
      }
      // The loop bound comes from itemCollection, but each item is fetched by the same index
      // through cellContext.apjx().
      int count = itemCollection.__ne629fa6598d732768f7c726b().Count;
      for (int index = 0; index < count; index++) {
         Cell2 item = cellContext.apjx().iee(index);
         writer.WriteStartElement(CellsColor.b("", key));
         writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, DefaultStrings.SharedText + (++idCounter));
         writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, CellsColor.b("", key));
         writer.WriteStartElement(CellsColor.b("", key));
         // Zero values of xea() and xej() are left out, so their attributes appear only for
         // non-zero numbers.
         if (item.xea() != 0) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, item.xea().ToString());
         }
         if (item.xej() != 0) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, item.xej().ToString());
         }
         string kindName = GetKindName(item.xcw());
         // GetKindName returns null for kinds it does not map, and then the attribute is left out.
         if (kindName != null) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, kindName);
         }
         string formatText = NumberFormatter7.aeaj(item.xdf().iez(), item.xer());
         // The format attribute is written only when the formatted text differs from the value it
         // is compared with.
         if (formatText != CellsColor.b("", key)) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, formatText);
         }
         // Size attributes are written only for an explicit attribute, meaning neither Automatic
         // nor None. Both sizes are derived from the same ifb() value through aeav, and each has a
         // suffix appended.
         if (item.xdf().iez() != CellAttribute.Automatic && item.xdf().iez() != CellAttribute.None) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, CellsColor.b("", key));
            double firstSize = NumberFormatter7.aeav((double)item.xdf().ifb());
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, firstSize.ToString() + CellsColor.b("", key));
            double secondSize = NumberFormatter7.aeav((double)item.xdf().ifb());
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, secondSize.ToString() + CellsColor.b("", key));
         }
         // Exactly one of three attributes is chosen: one when oda() and ode() are both true, and
         // another for each when only one of them is true. When both are false, nothing is
         // written.
         if (item.xcy().oda() && item.xcy().ode()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, CellsColor.b("", key));
         } else if (item.xcy().oda()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, CellsColor.b("", key));
         } else if (item.xcy().ode()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, CellsColor.b("", key));
         }
         // The style attribute needs occ to be false and odo() to be something other than
         // Automatic. adru can still return null, and then the attribute is skipped.
         if (!item.xcy().occ && item.xcy().odo() != BorderStyle4.Automatic) {
            string styleText = ValueConverter4.adru(item.xcy().odo(), item.xdc().qpi());
            if (styleText != null) {
               writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, styleText);
            }
         }
         // The text is wrapped in two nested elements, written only when odx() is true and oce()
         // is non-zero.
         if (item.xcy().odx() && item.xcy().oce() != 0) {
            string valueText = ValueConverter4.adru(item.xcy().oce());
            writer.WriteStartElement(CellsColor.b("", key));
            writer.WriteStartElement(CellsColor.b("", key));
            writer.WriteString(valueText);
            writer.WriteEndElement();
            writer.WriteEndElement();
         }
         writer.WriteEndElement();
         // When xde() is true, the cell at the same index in itemCollection supplies the border
         // color. If there is no such cell, the item's own xbs().lkd() color is used instead.
         Cell linkedCell = null;
         if (item.xde()) {
            linkedCell = itemCollection.__ne629fa6598d732768f7c726b().__n5feceb66ffc86f38d952786c(index);
         }
         if (linkedCell != null) {
            WriteBorderElement(linkedCell.__n7902699be42c8a8e46fbbb45().__n4e07408562bedb8b60ce05c1(), item.xbv(), item.xbs().lkh());
         } else {
            WriteBorderElement(item.xbs().lkd(), item.xbv(), item.xbs().lkh());
         }
         writer.WriteEndElement();
         // The key is ItemKeyPrefix followed by the item index, so item 3 is stored under
         // ItemKeyPrefix + 3.
         attributeValues.Add(ItemKeyPrefix + index, DefaultStrings.SharedText + idCounter);
         WriteRangeItems(item, index);
      }
   }

   private void WriteRangeItems(Cell2 item, int itemIndex) {
      int key = 14;
      NodeList records = item.xbm();
      // A null or empty record list writes nothing for this item.
      if (records == null) {
         return;
      }
      if (records.TotalCount() < 1) {
         return;
      }
      // previous starts as null, so the first record is compared against null.
      CellRecord2 previous = null;
      int count = records.TotalCount();
      for (int index = 0; index < count; index++) {
         CellRecord2 current = records.acuk(index);
         // An element is written only where StylesDiffer reports a change, so a run of matching
         // records produces at most one element, at the start of the run.
         if (StylesDiffer(previous, current)) {
            writer.WriteStartElement(CellsColor.b("", key));
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, DefaultStrings.SharedText + (++idCounter));
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, CellsColor.b("", key));
            // The typed-value child is added only when iin() is non-zero.
            if (current.iin() != 0) {
               WriteTypedValue(current);
            }
            WriteBorderElement(current.iit().lkd(), current.iir(), current.iit().lkh());
            writer.WriteEndElement();
            attributeValues.Add(cachedString26 + itemIndex + index, DefaultStrings.SharedText + idCounter);
         }
         // previous moves forward on every record, not just on written ones, so each record is
         // compared with the one just before it.
         previous = current;
      }
   }

   private void WriteTypedValue(CellRecord2 record) {
      int key = 3;
      writer.WriteStartElement(CellsColor.b("", key));
      writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, ValueConverter4.adtj(record.iin()));
      writer.WriteEndElement();
   }

   /// <summary>
   /// Maps line kinds to style words: Solid becomes "solid", Dot and RoundDot become "dotted", and
   /// Dash and LongDash become "dashed". Every other kind gives null.
   /// </summary>
   private string GetKindName(ValueKind9 kind) {
      switch(kind) {
         case ValueKind9.Solid:
          return "solid";
         case ValueKind9.Dot:
         case ValueKind9.RoundDot:
          return "dotted";
         case ValueKind9.Dash:
         case ValueKind9.LongDash:
          return "dashed";
         default:
          return null;
      }

   }

   private void WriteLeftSection() {
      int key = 8;
      // When apla() is null, the left element and its ListKey entry are both skipped.
      if (cellContext.apla() == null) {
         return;
      }
      writer.WriteStartElement(CellsColor.b("", key));
      writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, DefaultStrings.SharedText + (++idCounter));
      writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, CellsColor.b("", key));
      WriteBorderElement(cellContext.apla().lkd(), cellContext.apla().lkp(), cellContext.apla().lkh());
      writer.WriteEndElement();
      attributeValues.Add(ListKey, DefaultStrings.SharedText + idCounter);
   }

   private void WriteRightSection() {
      int key = 13;
      // When apky() is null, the right element and its EndKey entry are both skipped.
      if (cellContext.apky() == null) {
         return;
      }
      writer.WriteStartElement(CellsColor.b("", key));
      writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, DefaultStrings.SharedText + (++idCounter));
      writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key), null, CellsColor.b("", key));
      WriteBorderElement(cellContext.apky().lkd(), cellContext.apky().lkp(), cellContext.apky().lkh());
      writer.WriteEndElement();
      attributeValues.Add(EndKey, DefaultStrings.SharedText + idCounter);
   }
}
