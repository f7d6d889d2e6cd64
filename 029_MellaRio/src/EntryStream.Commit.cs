// Rest of EntryStream (src/XlsFile.Ole.cs), written from its caller EntryStorage.Commit (each child of a storage
// commits before the storage links them): a stream commits by writing its data into the compound file.
internal partial class EntryStream
{
    public void Commit()
    {
        this.Flush();
    }
}
