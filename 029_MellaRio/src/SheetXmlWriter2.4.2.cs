internal partial class SheetXmlWriter2
{
        #region WriteSheetContent
        /// <summary>
        /// Fetches five CellFormat15 values from cellContext and writes one block for each in a
        /// fixed order. A block is a range or cell entry under its own key, up to two font entries,
        /// then WriteEntry on xje(). Each entry writer bumps idCounter, so the numeric IDs follow
        /// this order. Reordering the blocks or adding a block shifts every later ID and the values
        /// stored in attributeValues.
        /// </summary>
        private void WriteSheetContent()
        {
            CellFormat15 first;
            CellFormat15 second;
            CellFormat15 third;
            CellFormat15 fourth;
            CellFormat15 fifth;

            first = cellContext.apkd();
            second = cellContext.apke();
            third = cellContext.apkh();
            fourth = cellContext.apkg();
            fifth = cellContext.apkf();

            // A block runs only when xjj() returns true. Inside it, each font entry is written
            // only when ailk() on xjn() or xjl() is something other than NodeKind4.None.
            if (first.xjj())
            {
                WriteRangeEntry(first, ReturnKey);

                if (first.xjn().ailk() != NodeKind4.None)
                    WriteFontEntry(first.xjn(), ValueKeyD, true);

                if (first.xjl().ailk() != NodeKind4.None)
                    WriteFontEntry(first.xjl(), ValueKeyA, true);

                WriteEntry(first.xje(), BinaryOperatorKey);
            }

            // Unlike the other four blocks, this one also runs when
            // NumberFormatter7.aeaw(cellChar) is true, even if second.xjj() is false.
            if (second.xjj() || NumberFormatter7.aeaw(cellChar))
            {
                WriteCellEntry(second, RowKeyB);

                if (second.xjn().ailk() != NodeKind4.None)
                    WriteFontEntry(second.xjn(), NameKey, true);

                if (second.xjl().ailk() != NodeKind4.None)
                    WriteFontEntry(second.xjl(), FirstItemKey, true);

                WriteEntry(second.xje(), CellKeyB);
            }

            if (third.xjj())
            {
                WriteCellEntry(third, ErrorKey);

                if (third.xjn().ailk() != NodeKind4.None)
                    WriteFontEntry(third.xjn(), NameKey, true);

                if (third.xjl().ailk() != NodeKind4.None)
                    WriteFontEntry(third.xjl(), FirstItemKey, true);

                WriteEntry(third.xje(), CellKeyC);
            }

            if (fourth.xjj())
            {
                WriteRangeEntry(fourth, RowKeyD);

                if (fourth.xjn().ailk() != NodeKind4.None)
                    WriteFontEntry(fourth.xjn(), ValueKeyH, true);

                if (fourth.xjl().ailk() != NodeKind4.None)
                    WriteFontEntry(fourth.xjl(), ValueKeyG, true);

                WriteEntry(fourth.xje(), CellKeyD);
            }

            if (fifth.xjj())
            {
                WriteCellEntry(fifth, RowKeyE);

                if (fifth.xjn().ailk() != NodeKind4.None)
                    WriteFontEntry(fifth.xjn(), ValueKeyF, true);

                if (fifth.xjl().ailk() != NodeKind4.None)
                    WriteFontEntry(fifth.xjl(), ValueKeyE, true);

                WriteEntry(fifth.xje(), CellKeyE);
            }
        }

        #endregion

        #region WriteRangeEntry
        /// <summary>
        /// Writes one element with an ID, a fixed Lang and BorderDefault as DefaultLang. Its body
        /// comes from WriteStyleElement, the border element and the version info. It then stores
        /// the same ID text under key in attributeValues, so later output can refer to it. For
        /// example, if idCounter is 4 on entry, the element gets SharedText followed by 5, and 5 is
        /// stored.
        /// </summary>
        private void WriteRangeEntry(
            CellFormat15 format,
            string key)
        {
            int id;

            writer.WriteStartElement("locale:");
            // The assignment inside the concatenation raises idCounter before the value is built.
            // The written ID is therefore always one past the counter's value on entry.
            writer.WriteAttributeString("locale:", "ID" + "locale:", null, DefaultStrings.SharedText +
                (idCounter = id = idCounter + 1));
            writer.WriteAttributeString("locale:", "Lang" + "locale:", null, "en-US" + "locale:");
            writer.WriteAttributeString("locale:", "DefaultLang" + "locale:", null, BorderDefault);

            WriteStyleElement(format);
            WriteBorderElement(format.xhr().lkd(), format.xik(), format.xhr().lkh());
            WriteVersionInfo(format.xhx().qlv());

            writer.WriteEndElement();
            // idCounter is read again here instead of the local id. The stored value matches the
            // written ID only while the nested writes above leave idCounter unchanged.
            attributeValues.Add(key, DefaultStrings.SharedText + idCounter);
        }

        #endregion

        #region WriteCellEntry
        /// <summary>
        /// Follows the same steps as WriteRangeEntry, but WriteCellFormat writes the body and
        /// FillDefault is the DefaultLang value. Under the same condition as in WriteRangeEntry,
        /// the ID written and the ID stored under key are equal.
        /// </summary>
        private void WriteCellEntry(
            CellFormat15 format,
            string key)
        {
            int id;

            writer.WriteStartElement("locale:");
            writer.WriteAttributeString("locale:", "ID" + "locale:", null, DefaultStrings.SharedText +
                (idCounter = id = idCounter + 1));
            writer.WriteAttributeString("locale:", "Lang" + "locale:", null, "en-US" + "locale:");
            writer.WriteAttributeString("locale:", "DefaultLang" + "locale:", null, FillDefault);

            WriteCellFormat(format);
            WriteBorderElement(format.xhr().lkd(), format.xik(), format.xhr().lkh());
            WriteVersionInfo(format.xhx().qlv());

            writer.WriteEndElement();
            attributeValues.Add(key, DefaultStrings.SharedText + idCounter);
        }

        #endregion

        #region WriteFontEntry
        /// <summary>
        /// Writes a shorter entry with only ID and Lang. The body comes from
        /// WriteBorderElementWithFlag, given value's color, value itself, null and flag. Every
        /// caller in WriteSheetContent passes true for flag.
        /// </summary>
        private void WriteFontEntry(
            CellValue4 value,
            string key,
            bool flag)
        {
            int id;

            writer.WriteStartElement("locale:");
            writer.WriteAttributeString("locale:", "ID" + "locale:", null, DefaultStrings.SharedText +
                (idCounter = id = idCounter + 1));
            writer.WriteAttributeString("locale:", "Lang" + "locale:", null, "en-US" + "locale:");
            WriteBorderElementWithFlag(value.GetColor(), value, null, flag);

            writer.WriteEndElement();
            attributeValues.Add(key, DefaultStrings.SharedText + idCounter);
        }

        #endregion

        #region WriteDimension
        /// <summary>
        /// Writes an element carrying BorderDefault, with one child from WriteCountAttributes(2,
        /// 1). Both counts are positive, so that child always gets both attributes.
        /// </summary>
        private void WriteDimension(
            SampleReading reading)
        {
            writer.WriteStartElement("locale:");
            writer.WriteAttributeString("locale:", "DefaultLang" + "locale:", null, BorderDefault);
            WriteCountAttributes(2, 1);

            writer.WriteEndElement();
        }

        #endregion

        #region WriteTreeAndGetKey
        /// <summary>
        /// Returns null and writes nothing when qmg() returns null. Otherwise it expands the text
        /// into entries through BuildCodeList and writes each entry as an element holding its group
        /// elements. It returns the first entry's aqgz, or null if BuildCodeList produced no
        /// entries.
        /// </summary>
        private string WriteTreeAndGetKey(
            SampleReading reading)
        {
            string text;
            string firstKey;
            System.Collections.ArrayList entries;

            text = reading.qmg();
            if (text == null)
                return null;

            entries = BuildCodeList(reading.qmi(), text);
            firstKey = null;

            foreach (EntryNode entry in entries)
            {
                // The element name is built from the entry's aqhc through NumberFormatter7.aeaj. A
                // section entry from AddSectionEntry therefore gets its own element name.
                writer.WriteStartElement("locale:" + NumberFormatter7.aeaj(entry.aqhc) + "locale:");
                writer.WriteAttributeString("locale:", "Val" + "locale:", null, entry.aqgz);
                if (firstKey == null)
                    firstKey = entry.aqgz;

                foreach (GroupNode group in entry.aqhe)
                {
                    string groupText = group.lze;
                    System.Collections.ArrayList groupAttributes = group.lzd;
                    TagKind tagKind = group.lzc;
                    writer.WriteStartElement("locale:" + NumberFormatter7.aeaj(tagKind));
                    // Each attribute is a two-item array holding the name first and the value
                    // second.
                    foreach (string[] attribute in groupAttributes)
                        writer.WriteAttributeString("locale:", attribute[0], null, attribute[1]);

                    // A group with null text becomes an empty element, with only its attributes.
                    if (groupText != null)
                        writer.WriteString(groupText);

                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            return firstKey;
        }

        #endregion

        #region WriteVersionInfo
        /// <summary>
        /// Writes VersionDefault plus the two halves of a name split at '-'. For example, "en-US"
        /// yields "en" and "US", and any further parts are dropped.
        /// </summary>
        private void WriteVersionInfo(
            SampleReading reading)
        {
            string[] cultureParts;

            writer.WriteStartElement("locale:");
            // The Name must contain at least one hyphen. Without one, cultureParts[1] throws
            // IndexOutOfRangeException.
            cultureParts = book.fnf().ards().ahgo().acar().Name.Split('-');
            writer.WriteAttributeString("locale:", "fieldAegr" + "locale:", null, VersionDefault);
            writer.WriteAttributeString("locale:", "fieldAegq" + "locale:", null, cultureParts[0]);
            writer.WriteAttributeString("locale:", "fieldAegt0" + "locale:", null, cultureParts[1]);

            WriteCountAttributes(2, 1);

            writer.WriteEndElement();
        }

        #endregion

        #region WriteCountAttributes
        /// <summary>
        /// Each attribute is written only when its argument is greater than zero, but the element
        /// itself is always written. For example, (2, 1) writes both "2" and "1", while (0, 0)
        /// writes a bare element.
        /// </summary>
        private void WriteCountAttributes(
            int count,
            int step)
        {
            writer.WriteStartElement("locale:");
            if (count > 0)
                writer.WriteAttributeString("locale:", "locale:", null, count.ToString());
            if (step > 0)
                writer.WriteAttributeString("locale:", "locale:", null, step.ToString());
            writer.WriteEndElement();
        }
        #endregion

        #region WriteTextElement
        private void WriteTextElement(
            string text)
        {
            writer.WriteStartElement("locale:");
            writer.WriteString(text);
            writer.WriteEndElement();
        }

        #endregion

        #region WriteOptionalAttribute
        private void WriteOptionalAttribute(
            string name,
            string value,
            bool markEmpty)
        {
            // The element is always written. A null or empty value omits Val, and markEmpty adds
            // IsEmpty on its own, so both attributes, either one or neither can appear.
            writer.WriteStartElement("locale:" + name);
            if (value != null && value != "")
                writer.WriteAttributeString("locale:", "Val" + "locale:", null, value);
            if (markEmpty)
                writer.WriteAttributeString("locale:", "IsEmpty" + "locale:", null, "locale:");
            writer.WriteEndElement();
        }

        #endregion

        #region BuildCodeList
        /// <summary>
        /// Turns text and index into the entry list that WriteTreeAndGetKey writes, choosing among
        /// four cases. Text that aeah accepts gives at most one index-only entry, and text
        /// containing the marker gives one section entry. Text that splits into fewer than two
        /// parts gives a single entry, and otherwise each part gives one entry.
        /// </summary>
        private System.Collections.ArrayList BuildCodeList(
            int index,
            string text)
        {
            System.Collections.ArrayList entries;
            EntryNode entry = null;
            string[] parts;
            string key;
            int partIndex;

            entries = new System.Collections.ArrayList();

            // Before any case is chosen, text that aeah accepts is replaced by
            // NameFormatter.actw(index), but only when index is positive.
            if (NumberFormatter7.aeah(text) && index > 0)
                text = NameFormatter.actw(index);

            if (NumberFormatter7.aeah(text))
            {
                // If the replacement still satisfies aeah, an entry initialised only from index is
                // added when index is positive. With zero or a negative index, the list comes back
                // empty.
                if (index > 0)
                {
                    EntryNode emptyEntry = new EntryNode();
                    emptyEntry.aqhk(index);
                    entries.Add(emptyEntry);
                }
                return entries;
            }

            if (text.IndexOf("locale:") != -1)
            {
                AddSectionEntry(index, entries);
                return entries;
            }

            parts = NumberFormatter7.aear(text);
            // This also covers a split that returns no parts, in which case the whole text still
            // becomes one entry keyed by index.
            if (parts.Length <= 1)
            {
                EntryNode singleEntry = new EntryNode();
                singleEntry.aqhk("locale:" + index, index, text);
                entries.Add(singleEntry);
                return entries;
            }

            // The loop gives one entry per part. For example, with index 7 and three parts, the
            // keys are built from 7 and 0, then 7 and 1, then 7 alone. Only the last key, built
            // from 7 alone, matches the key a single-part text would get.
            for (partIndex = 0; partIndex < parts.Length; partIndex++)
            {
                if (partIndex == parts.Length - 1)
                    key = "locale:" + index;
                else
                    key = "locale:" + index + "locale:" + partIndex;
                entry = new EntryNode();
                entry.aqhk(key, index, parts[partIndex]);
                // Every part except the last gets one extra attribute pair.
                if (partIndex != parts.Length - 1)
                    entry.aqhd.Add(new string[] { "locale:", "locale:" });
                entries.Add(entry);
            }
            // The loop only runs with two or more parts, so entry holds the last part's entry here
            // and is not null. That entry receives the part count, 3 in the example above.
            entry.aqhj(parts.Length);
            return entries;
        }

        #endregion

        #region AddSectionEntry
        /// <summary>
        /// Appends one Section entry keyed from index, holding one Property group with null text
        /// and one attribute pair. WriteTreeAndGetKey later writes it as a single element with one
        /// attribute-only child.
        /// </summary>
        private void AddSectionEntry(
            int index,
            System.Collections.ArrayList entries)
        {
            EntryNode entry = null;

            entry = new EntryNode();
            entries.Add(entry);
            entry.aqgz = "locale:" + index;
            entry.aqhc = EntryType.Section;

            GroupNode group = new GroupNode(TagKind.Property, null);
            entry.aqhe.Add(group);
            group.lzd.Add(new string[] { "locale:", "locale:" });
        }

        #endregion
}
