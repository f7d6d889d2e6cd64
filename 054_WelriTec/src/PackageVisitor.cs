/*
 * Resolves a part name to a stream in the compound file. It drops the name's first character,
 * descends from the root through each '/'-separated segment with aewq, and opens the last segment
 * with aews, so "/a/b/c" walks a, then b, and opens c.
 */
using System;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;

#pragma warning disable

internal class PackageVisitor : IPackageVisitor
{
    private const char PathSeparator = '/';

    private readonly CompoundFile2 compoundFile;

    internal PackageVisitor(CompoundFile2 compoundFile)
    {
        this.compoundFile = compoundFile;
    }

    public System.IO.Stream __n5feceb66ffc86f38d952786c(IPartName partName)
    {
        string path = partName.rvs().Substring(1);
        IPackageItem item = compoundFile.Root();
        while (path.IndexOf('/') > 0)
        {
            int index = path.IndexOf('/');
            item = item.aewq(path.Substring(0, index));
            path = path.Substring(index + 1);
        }
        return item.aews(path);
    }
}
