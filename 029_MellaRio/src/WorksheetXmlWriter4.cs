/*
 * Writes a workbook's shape data to an XmlTextWriter as a single "FormalStoreApp" element, taking
 * its optional state_type attribute from the record list's Key and its content from each item
 * string, written raw. Either constructor supplies the workbook, and WriteSheetXml writes nothing
 * when ShapeData is null.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal class WorksheetXmlWriter4
{
    private PackageWriter5 packageWriter;
        
    private Workbook2 workbook;
        
    private string prefix;

    internal WorksheetXmlWriter4(PackageWriter5 packageWriter)
    {
        prefix = "";
        this.packageWriter = packageWriter;
        this.workbook = packageWriter.Workbook;
    }

    /// <summary>
    /// This constructor sets only the workbook, so packageWriter stays null.
    /// </summary>
    internal WorksheetXmlWriter4(Workbook2 workbook)
    {
        prefix = "";
        this.workbook = workbook;
    }

    internal void WriteSheetXml(System.Xml.XmlTextWriter writer)
    {
        if ((this.workbook.ShapeData != null))
        {
            RecordList4 aStateSrc = this.workbook.ShapeData;
            writer.WriteStartElement("FormalStoreApp");
            // The attribute is written only when the key is non-empty; an empty key yields the
            // element without it.
            if ((aStateSrc.Key.Length > 0))
            {
                writer.WriteAttributeString("state_type", aStateSrc.Key);
            }
            System.Collections.IEnumerator aEnum_0 = default(System.Collections.IEnumerator);
            try
            {
                for (aEnum_0 = aStateSrc.Items.GetEnumerator(); aEnum_0.MoveNext(); )
                {
                    // Every item must be a string, or this cast throws InvalidCastException.
                    var aStateDataItem_0 = (string)aEnum_0.Current;
                    // WriteRaw emits the text without escaping, so each item must already be
                    // well-formed XML for the output to stay valid.
                    writer.WriteRaw(aStateDataItem_0);
                }
            }
            finally
            {
                // Disposing only when the enumerator implements IDisposable matches the cleanup a
                // foreach loop performs.
                if ((aEnum_0 is IDisposable))
                {
                    (aEnum_0 as IDisposable).Dispose();
                }
            }
            writer.WriteEndElement();
        }
    }
}
