/*
 * Keeps one archive entry's source path, entry name, content stream (an empty MemoryStream at
 * first) and a NamedDestinationCollection built from that same path. NormalizeEntryName looks a
 * name up in that collection and returns the descriptor's location. For a descriptor that isn't
 * enabled and isn't protocol-relative, it instead returns the location joined to the source path
 * by BuildEntryPath.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal partial class ArchiveEntry
{
    private readonly string FSourcePath;
    private readonly NamedDestinationCollection FDestinations;
    private Stream FContent;
    private string FEntryName;

    public ArchiveEntry(string sourcePath, string entryName)
    {
        DataUtilities.ThrowIfEmpty(sourcePath, PdfNamedAction.b("", 15));
        this.FSourcePath = sourcePath;
        this.SetEntryName(entryName);
        this.FContent = new MemoryStream();
        this.FDestinations = new NamedDestinationCollection(sourcePath);
    }

    public string SourcePath()
    {
        return this.FSourcePath;
    }

    public string ArchiveExtension()
    {
        // Leading dots are trimmed, so a source path ending in book.epub gives "epub" and one with
        // no extension gives an empty string.
        return Path.GetExtension(this.FSourcePath).TrimStart(new char[] { '.' });
    }

    public string EntryName()
    {
        return this.FEntryName;
    }

    public void SetEntryName(string value)
    {
        this.FEntryName = value;
    }

    public Stream ContentStream()
    {
        return this.FContent;
    }

    public void SetContentStream(Stream value)
    {
        this.FContent = value;
    }

    public NamedDestinationCollection Destinations()
    {
        return this.FDestinations;
    }

    public void SaveToFile(string fileName)
    {
        using (Stream output = File.Create(fileName))
        {
            try
            {
                // Rewinding copies the whole content even after earlier reads. The finally block
                // then closes the stream even if the copy throws, so later reads need a new stream
                // from SetContentStream.
                this.FContent.Position = 0L;
                DataUtilities.CopyStream(this.FContent, output);
                this.FContent.Position = 0L;
            }
            finally
            {
                this.FContent.Close();
            }
        }
    }

    public string NormalizeEntryName(string name)
    {
        if (!DataUtilities.IsNonEmpty(name))
            return "";

        ResourceDescriptor descriptor = this.FDestinations.FindByName(name);
        if (descriptor == null)
            return "";

        if (descriptor.IsEnabled)
        {
            string location = descriptor.Location;
            // For an enabled descriptor, a location starting with this prefix has it removed and
            // the rest URI-unescaped; any other enabled location comes back unchanged.
            if (location.StartsWith(PdfNamedAction.b("", 8)))
            {
                location = location.Replace(PdfNamedAction.b("", 8), "");
                location = UriResolver.UnescapeUri(location);
            }
            return location;
        }

        if (UriResolver.IsProtocolRelative(descriptor.Location))
            return descriptor.Location;

        return this.BuildEntryPath(descriptor);
    }

    public string BuildEntryPath(ResourceDescriptor descriptor)
    {
        if (descriptor.IsEnabled)
            throw new InvalidOperationException(PdfNamedAction.b("", 1));

        return ResourceContainerBase.CombinePath(this.FSourcePath, descriptor.Location);
    }

    public MemoryStream ReadContentStream()
    {
        return DataUtilities.ToMemoryStream(this.FContent);
    }
}
