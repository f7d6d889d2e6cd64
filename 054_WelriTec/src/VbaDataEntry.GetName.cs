// Written from its callers (the docx vbaData part: the reader DocxReader.PackageParts and the
// writer DocxPackageWriter.SaveCustomPart SaveDocumentEvents, as the twin writer DocumentFieldWriter.5 names them): one wne:mcd entry
// of Document.VbaData, its name, encryption flag and command group, kept in the entry's three texts in the order the
// reader takes them.

internal partial class VbaDataEntry
{
    internal string GetName()
    {
        return this.PrimaryText;
    }

    internal void SetName(string value)
    {
        this.PrimaryText = value;
    }

    internal string GetEncryption()
    {
        return this.SecondaryText;
    }

    internal void SetEncryption(string value)
    {
        this.SecondaryText = value;
    }

    internal string GetCommandGroup()
    {
        return this.TertiaryText;
    }

    internal void SetCommandGroup(string value)
    {
        this.TertiaryText = value;
    }
}
