// Rest of EntryStorage (src/XlsFile.Ole.cs), written from IStringList's callers (the .xls serializer's property
// streams): the stream and storage tests and delete under the names StorageWrapper gives them, over EntryStorage's own members.
using System;

internal partial class EntryStorage
{
    public Boolean ContainsStream( String aName )
    {
        return this.HasStream( aName );
    }

    public void Delete( String aName )
    {
        this.DeleteStream( aName );
    }

    public Boolean Contains( String aName )
    {
        return this.HasStorage( aName );
    }
}
