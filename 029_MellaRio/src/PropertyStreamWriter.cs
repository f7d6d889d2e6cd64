/*
 * Moves document properties between a compound storage and two property targets, in both
 * directions. WriteToContainer reads the two property streams when they exist. The first section
 * of each stream goes into the PropertyStore, and the second section of the document-summary
 * stream goes into the SourceContext. Summary revision and edit-time values are converted on the
 * way in. WriteWorkbook builds fresh property bags from the same two targets, converts those
 * values back and stores the bags as new streams. Both passes work through the m_Store and
 * m_Source fields, which each entry point sets before the helpers use them.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System;
using System.IO;
using System.Text;

internal class PropertyStreamWriter
{
    #region Members

    PropertyStore m_Store;
    SourceContext m_Source;

    PropertySet m_SummarySet;
    PropertySet m_DocumentSummarySet;
    PropertySet m_CustomSet;

    /// <summary>
    /// Base of the file-time scale: the targets hold edit time as minutes since this date, and the
    /// stream holds it as a DateTime measured from it.
    /// </summary>
    static readonly DateTime FileTimeEpoch = new DateTime(1601, 1, 1);

    #endregion

    #region Methods

    internal void WriteToContainer(StorageDirectory storage, PropertyStore store, SourceContext source)
    {
        // Any exception while locating or parsing either stream ends the read with no error.
        // Properties already added stay in the targets, and the rest are skipped.
        try
        {
            this.m_Store = store;
            this.m_Source = source;

            Stream summaryStr = storage.FindStream(CellsColor.Decrypt("ِڋډڍٌڎ؏، ةآءآةٞ،ةآء؟ءؠءسؐڎڎ؏ڐٞ،ةآؠػءآءةءآٞءؿ؟ػآػؼػةسؓ’ډٍڎڏ،ؾكةડْܭࣰଓڲޮૌૌୢદ୲ର୵୰ࡩࢌ,ممسؾضةؾآةءؿآةءٞ،ةآءٲؿؿ۴ٶٵٳ‘،؟ٟ‘،؟ٟ‘،؟ٟ،ؾؿ،ؾؽ،ؾٻ،ؾٺ،ؾٸ،ؾٴ،ؾٵؾكٿؾكٿؾكيؾكٿؾكٿةٞ،،آؿ،؟،,", 19));

            // A storage without this stream returns null here and so contributes no summary
            // properties.
            if (summaryStr != null)
            {
                this.ReadSummary(summaryStr);
            }

            Stream documentSummaryStr = storage.FindStream(CellsColor.Decrypt("ِډڋٍډڏ،ؾكةડǂ଩إଷ੧ਸਫ਼৤ଶࡥࡨࠩܪܪܬଯୟوՊڈڍ،ةآؾؾؿةءةؾةؾؿٞ،؟ٟ‘،؟ٟ‘،؟ٟ،ؾٲ،ؾ۳،ؾ۴،ؾ٭،ؾٯ،ؾٲ،ؾٷ،ؾٸ،ؾٶ،ؾٷ،ؾٷؾكٿؾكٿؾكٿؾكٿؾكؾكػءبءفءصءضءعءئ،ؿآءآءؿآءوկؾكؿڱةٞ،،‘،,", 19));

            if (null != documentSummaryStr)
            {
                this.ReadDocumentSummary(documentSummaryStr);
            }
        }
        catch
        {
        }
    }

    private void ReadSummary(Stream stream)
    {
        PropertyBag parser = new PropertyBag(stream);

        // Only the first section of the summary stream is read; any further sections are ignored.
        if (parser.GetSections().Count > 0)
        {
            PropertyEntry book = parser.GetSections().GetAt(0).GetProperties();

            PropertyStreamWriter.ReadSection(book, this.m_Store, PropertyScope.Summary);
        }
    }

    private void ReadDocumentSummary(Stream stream)
    {
        PropertyBag parser = new PropertyBag(stream);

        if (parser.GetSections().Count > 0)
        {
            PropertyEntry book = parser.GetSections().GetAt(0).GetProperties();

            PropertyStreamWriter.ReadSection(book, this.m_Store, PropertyScope.DocumentSummary);
        }

        // A second section, when present, holds user-defined properties. Unlike the first section,
        // these go to the source context rather than the store.
        if (parser.GetSections().Count > 1)
        {
            PropertyEntry custom = parser.GetSections().GetAt(1).GetProperties();

            PropertyStreamWriter.ReadSection(custom, this.m_Source, PropertyScope.Custom);
        }
    }

    /// <summary>
    /// Copies every record of one section into target and chooses the name by scope: summary and
    /// document-summary names come from a lookup by id, and custom names come from the record
    /// itself. When no name results, one is built from the scope number and the id and flagged as
    /// generated, so AddToSections can drop it again on write.
    /// </summary>
    private static void ReadSection(PropertyEntry properties, PropertyTarget target, PropertyScope scope)
    {
        int index = 0;

        for (; index < properties.Count; index++)
        {
            PropertyRecord data = properties.GetProperty(index);
            string str = null;
            bool generated = false;

            switch (scope)
            {
                case PropertyScope.Summary:
                    str = PropertyStore.GetPropertyName(data.Id, scope);
                    switch ((PropertyKind)data.Id)
                    {
                        case PropertyKind.RevisionNumber:
                            // Revision arrives as text: "7" becomes 7, while null or non-numeric
                            // text such as "abc" becomes 0.
                            try
                            {
                                data.Value = int.Parse((string)data.Value);
                            }
                            catch (System.Exception)
                            {
                                data.Value = 0;
                            }
                            break;
                        case PropertyKind.EditTime:
                            // A DateTime of 1601-01-01 02:30 becomes 150.0 minutes. The result is
                            // a double, which is the type AddToSections unboxes on write.
                            System.TimeSpan timeSpan = (System.DateTime)data.Value - PropertyStreamWriter.FileTimeEpoch;
                            data.Value = timeSpan.TotalMinutes;
                            break;
                    }
                    break;
                case PropertyScope.DocumentSummary:
                    str = PropertyStore.GetPropertyName(data.Id, scope);
                    break;
                case PropertyScope.Custom:
                    str = data.Name;
                    break;
                default:
                    throw new Exception(CellsColor.Decrypt("", 13));
            }

            // Reached for ids the lookup does not know and for custom records without a name.
            if (str == null)
            {
                str = string.Concat(CellsColor.Decrypt("", 13), (int)scope, CellsColor.Decrypt("", 13), data.Id);
                generated = true;
            }

            target.Add(scope, data.Id, str, data.Value, generated);
        }
    }

    /// <summary>
    /// Returns the UTF-16 little-endian bytes of text followed by two zero bytes, so "ab" gives 4
    /// bytes plus 2, six in all. The new array starts zero-filled, so the terminator needs no
    /// explicit write.
    /// </summary>
    internal static byte[] EncodeUnicodeNullTerminated(string text)
    {
        byte[] bytes = Encoding.Unicode.GetBytes(text);
        byte[] destinationArray = new byte[bytes.Length + 2];
        Array.Copy(bytes, destinationArray, bytes.Length);
        return destinationArray;
    }

    /// <summary>
    /// Builds a summary bag and a document-summary bag, the latter with a document-summary section
    /// and a custom section. It fills them from the store first and the source second, then writes
    /// each bag to its own stream in storage.
    /// </summary>
    internal void WriteWorkbook(PropertyStore store, SourceContext source, StorageDirectory storage)
    {
        string caption = null;
        this.m_Store = store;

        // When the store holds this entry, its text is taken out of the store. If that text is
        // non-empty, it is placed in the source as null-terminated UTF-16 bytes so it is written
        // with the source's properties. The text is restored to the store after saving.
        if (store.Contains(CellsColor.Decrypt("ٌڌڊڏ،ؾكةડǂ଩إଷ੧ਸਫ਼৤ଶࡥࡨࠩܪܪܬଯୟوՊڈڍ،ةآؾؾؿةءةؾةؾؿ،ؾؾؾؾ،ؾؿؾ‘،,", 8)))
        {
            caption = store.GetValueText();

            store.Remove(CellsColor.Decrypt("ٌڌڊڏ،ؾكةડǂ଩إଷ੧ਸਫ਼৤ଶࡥࡨࠩܪܪܬଯୟوՊڈڍ،ةآؾؾؿةءةؾةؾؿ،ؾؾؾؾ،ؾؿؾ‘،,", 8));

            if (caption != null && caption != "")
            {
                source.Remove(CellsColor.Decrypt("", 8));
                source.SetValue(CellsColor.Decrypt("ٌڌڊڏ،ؾكةડǂ଩إଷ੧ਸਫ਼৤ଶࡥࡨࠩܪܪܬଯୟوՊڈڍ،ةآؾؾؿةءةؾةؾؿ،ؾؾؾؾ،ؾؿؾ‘،,", 8), PropertyStreamWriter.EncodeUnicodeNullTerminated(caption));
            }
        }

        this.m_Source = source;

        PropertyBag summaryBag = new PropertyBag();
        this.m_SummarySet = new PropertySet(PropertySet.SummaryFormatId);
        summaryBag.GetSections().Add(this.m_SummarySet);

        PropertyBag documentSummaryBag = new PropertyBag();
        this.m_DocumentSummarySet = new PropertySet(PropertySet.DocumentSummaryFormatId);
        documentSummaryBag.GetSections().Add(this.m_DocumentSummarySet);
        this.m_CustomSet = new PropertySet(PropertySet.CustomFormatId);
        documentSummaryBag.GetSections().Add(this.m_CustomSet);

        // The store is added before the source, so within each section the store's records come
        // first.
        this.AddToSections(this.m_Store);
        this.AddToSections(this.m_Source);

        // An empty custom section is dropped, so the stream then carries only the document-summary
        // section.
        if (this.m_CustomSet.GetProperties().Count == 0)
        {
            documentSummaryBag.GetSections().Remove(this.m_CustomSet);
        }

        // Each bag is saved into a new memory stream, which is assigned to the storage under its
        // stream name and not disposed here.
        Stream summaryStr = new MemoryStream();
        summaryBag.Save(summaryStr);
        storage[CellsColor.Decrypt("ٌڌڊڏ،ؾكةડ૩ੑ଩إଷ੧ਸਫ਼৤ଶࡥࡨࠩܪܪܬଯୟوՊڈڍ،ؿأةخؾؾؿةءةؾةؾؿٞ،؟ٟ‘،؟ٟ‘،؟ٟ،ؾۯ،ؾۼ،ؾٻ،ؾۺ،ؾہ،ؾۿ‘،,", 8)] = summaryStr;

        Stream documentSummaryStr = new System.IO.MemoryStream();
        documentSummaryBag.Save(documentSummaryStr);
        storage[CellsColor.Decrypt("ٌڊڍڋڍ،ؾكةડ੩૑଩إଷ੧ਸਫ਼৤ଶࡥࡨࠩܪܪܬଯୟوՊڈڍ،ؿأةخؾؾؿةءةؾةؾؿٞ،؟ٟ‘،؟ٟ‘،؟ٟ،ؾۯ،ۼٻ،ۺۺ،ۿ‘،,", 8)] = documentSummaryStr;

        // Undoes the move made above: the caption text returns to the store, and an entry is
        // removed from the source.
        if (caption != null && caption != "")
        {
            store.SetValueText(caption);
            source.Remove(CellsColor.Decrypt("ٌڌڊڏ،ؾكةડٶواكطري่أجؿءضوىءٞ،؟ٟ‘،؟ٟ‘،؟ٟ،۹۶۽ۼ۝ڊ،ۿ‘،,", 8));
        }
    }

    /// <summary>
    /// Adds each item of target to the section that matches its scope and reverses ReadSection's
    /// conversions. A revision of 7 is written as "7", and an edit time of 90.0 minutes as
    /// 1601-01-01 01:30. Items with any other scope throw.
    /// </summary>
    private void AddToSections(PropertyTarget target)
    {
        foreach (PropertyItem item in target)
        {
            switch (item.GetScope())
            {
                case PropertyScope.Summary:
                    object value = item.GetValue();
                    switch ((PropertyKind)item.GetId())
                    {
                        case PropertyKind.RevisionNumber:
                            value = value.ToString();
                            break;
                        case PropertyKind.EditTime:
                            // The (double) cast unboxes, so the stored value must be a boxed
                            // double, as ReadSection produces.
                            System.TimeSpan editTime = System.TimeSpan.FromMinutes((double)value);
                            value = PropertyStreamWriter.FileTimeEpoch + editTime;
                            break;
                    }
                    this.m_SummarySet.GetProperties().Add(new PropertyRecord(item.GetId(), null, value));
                    break;
                case PropertyScope.DocumentSummary:
                    this.m_DocumentSummarySet.GetProperties().Add(new PropertyRecord(item.GetId(), null, item.GetValue()));
                    break;
                case PropertyScope.Custom:
                    // Generated names are written as null, so a name built during reading is not
                    // stored as a real one.
                    string name = item.IsNameGenerated() ? null : item.GetName();
                    this.m_CustomSet.GetProperties().Add(new PropertyRecord(item.GetId(), name, item.GetValue()));
                    break;
                default:
                    throw new Exception(CellsColor.Decrypt("", 9));
            }
        }
    }

    #endregion
}
