/*
 * Pairs an image stream with a file name, plus an optional description and `Guid`, and implements
 * the `spr⃫` members used to name and write it. `ResolveTarget` and `ResolveFileUri` derive their
 * results only from the stored file name. `WriteTo` compares that name against strings from
 * `ColumnCollection.b` to choose between two copy routines.
 */
using System.IO;
using WelriTec.Collections;

internal class StreamImageData : spr⃫
{
    private readonly string description;

    private readonly System.Guid identifier;

    private readonly Stream imageStream;

    private readonly string fileName;

    /// <summary>
    /// With this overload, `description` stays null and `identifier` stays at its default value.
    /// </summary>
    internal StreamImageData(Stream source, string name)
    {
        imageStream = source;
        fileName = name;
    }

    internal StreamImageData(Stream source, string name, string text, System.Guid id)
    {
        imageStream = source;
        fileName = name;
        description = text;
        identifier = id;
    }

    internal override string ResolveTarget(string path)
    {
        // The `path` argument is ignored; the stored file name is always returned.
        return fileName;
    }

    internal override string ResolveFileUri(string path)
    {
        return PathEncoder.ᜀ(fileName);
    }

    internal override void WriteTo(Stream output, string path)
    {
        // `copyAsIs` is true when `fileName` equals any of the compared strings from
        // `ColumnCollection.b`.
        bool copyAsIs;
        if (fileName == ColumnCollection.b("", 16)
            || fileName == ColumnCollection.b("", 16)
            || fileName == ColumnCollection.b("", 16))
        {
            copyAsIs = true;
        }
        else
        {
            copyAsIs = fileName == ColumnCollection.b("", 16);
        }
        if (!copyAsIs)
        {
            // Rewinding requires a seekable stream, since setting `Position` on a non-seekable
            // stream throws `NotSupportedException`. The `sprᯰ.ᜀ` branch below does not rewind.
            imageStream.Position = 0L;
            FlagChecker.ᜀ(imageStream, output);
            return;
        }
        sprᯰ.ᜀ(imageStream, output);
    }

    internal string Description
    {
        get
        {
            return description;
        }
    }

    internal System.Guid Identifier
    {
        get
        {
            return identifier;
        }
    }

    internal Stream ImageStream
    {
        get
        {
            return imageStream;
        }
    }

    internal string FileName
    {
        get
        {
            return fileName;
        }
    }
}
