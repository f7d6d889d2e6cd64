/*
 * Keeps a source name, a target name and two ordered string lists, and serializes them in a fixed
 * order: source name, target name, primary list, secondary list. The reading constructor and Write
 * must keep that order. The FindOrAdd methods give each string a stable index in its list.
 */
using System;
using System.Collections.Specialized;
using System.IO;

internal class NameTable
{
    #region Fields

    private readonly string sourceName, targetName;
    private readonly StringCollection primaryNames = new StringCollection();
    private readonly StringCollection secondaryNames = new StringCollection();

    #endregion

    #region Constructors

    internal NameTable(string A_0)
    {
        sourceName = A_0;
    }

    internal NameTable(BinaryReader A_0)
    {
        primaryNames = new StringCollection();
        secondaryNames = new StringCollection();
        sourceName = StringCodec.ReadString(A_0, true, false);
        targetName = StringCodec.ReadString(A_0, true, false);
        StringListRecord.ReadFrom(A_0, PrimaryNames());
        StringListRecord.ReadFrom(A_0, SecondaryNames());
    }

    #endregion

    #region Methods

    internal void Write(BinaryWriter A_0)
    {
        // The accessors are used here, so a field that StringHelper.nns rejects is written as an
        // empty string instead of its raw value.
        StringCodec.WriteString(SourceName(), SourceName().Length, A_0, true, false);
        StringCodec.WriteString(TargetName(), TargetName().Length, A_0, true, false);
        StringListRecord.WriteTo(A_0, PrimaryNames(), true);
        StringListRecord.WriteTo(A_0, SecondaryNames(), true);
    }

    internal int FindOrAddPrimary(string A_0)
    {
        // Returns the index of an exact existing match, or appends the string and returns the new
        // last index, so this method never adds a string twice.
        int result = PrimaryNames().IndexOf(A_0);
        if (result < 0)
        {
            result = PrimaryNames().Add(A_0);
        }
        return result;
    }

    internal int FindOrAddSecondary(string A_0)
    {
        int result = SecondaryNames().IndexOf(A_0);
        if (result < 0)
        {
            result = SecondaryNames().Add(A_0);
        }
        return result;
    }
    #endregion

    #region Properties

    internal string SourceName()
    {
        return StringHelper.nns(sourceName) ? sourceName : "";
    }

    internal string TargetName()
    {
        return StringHelper.nns(targetName) ? targetName : "";
    }

    internal StringCollection PrimaryNames()
    {
        return primaryNames;
    }

    internal StringCollection SecondaryNames()
    {
        return secondaryNames;
    }
    #endregion
}
