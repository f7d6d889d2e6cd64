// Written from its callers (DocxPackageWriter.WriteSdtProperties WriteSdtControl), after the out-of-build twin DocxPackageWriter.9.3 (hidden strings kept as given).
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
    private void WriteSdtDocPart(SdtDocPart docPart)
    {
        const int key = 2;
        if (!string.IsNullOrEmpty(docPart.BuildingBlockType))
        {
            this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
            this.writer.WriteAttribute(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)], docPart.BuildingBlockType);
            this.writer.WriteEndElement();
        }
        if (!string.IsNullOrEmpty(docPart.BuildingBlockCategory))
        {
            this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
            this.writer.WriteAttribute(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)], docPart.BuildingBlockCategory);
            this.writer.WriteEndElement();
        }
        if (docPart.IsUnique)
        {
            this.writer.WriteStartElement(ColumnCollection.b("", key), this.namespaceMap[ColumnCollection.b("", key)]);
            this.writer.WriteEndElement();
        }
    }
}
