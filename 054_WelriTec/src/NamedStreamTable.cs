/*
 * Stores memory streams and nested tables of the same kind under string keys, so one table can
 * hold a tree of named streams. Getters cast the stored entry back to the expected type, and the
 * Required variants wrap them and throw InvalidOperationException when the lookup yields null.
 */
using System;
using System.Windows;
using System.IO;
using WelriTec.Collections;

internal partial class NamedStreamTable
    : KeyedTableBase
{
    public NamedStreamTable()
        : this(Guid.Empty)
    {
    }

    public Guid Id
    {
        get;
        set;
    }

    public void AddStream(string value, MemoryStream ocode)
    {
        base.Add(value, ocode);
    }

    public void AddTable(string key, NamedStreamTable value)
    {
        base.Add(key, value);
    }

    public MemoryStream GetStream(string appChannelId)
    {
        MemoryStream stream = this[appChannelId] as MemoryStream;
        if (stream != null)
        {
            // Rewinds to the start so each caller reads the whole stream, even if an earlier
            // reader left it at the end.
            stream.Position = 0;
        }
        return stream;
    }

    public MemoryStream GetRequiredStream(string appChannelId)
    {
        MemoryStream stream = GetStream(appChannelId);
        if (stream == null)
        {
            throw new InvalidOperationException(
                string.Format(Messages.CannotFindIDInPackage, appChannelId));
        }
        return stream;
    }

    public NamedStreamTable GetTable(string appChannelId)
    {
        // A direct cast: an entry that is a stream rather than a table throws
        // InvalidCastException, while null passes through as null.
        return (NamedStreamTable)(this[appChannelId]);
    }

    public NamedStreamTable GetRequiredTable(string packageId)
    {
        NamedStreamTable table = GetTable(packageId);
        if (table != null)
        {
            return table;
        }
        throw new InvalidOperationException(string.Format(ColumnCollection.b("ェ唢ィ閝開回装架芑号", 17), packageId));
    }
}
