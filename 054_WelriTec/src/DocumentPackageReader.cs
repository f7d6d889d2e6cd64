/*
 * Builds a collection of package entries from a record stream and writes that collection out to
 * another stream. Loading reads records in a loop, turns each qualifying record into a
 * PackageEntry whose content stream holds either written text or Base64-decoded bytes, adds it to
 * the inherited collection, and only then calls ᜄ(). LoadContent walks the same collection,
 * rewinding each entry stream and choosing 8bit or base64 output by the entry's ᜄ() value.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

internal class DocumentPackageReader : PackageReaderBase
{
    #region Constructors

    public DocumentPackageReader()
    { }

    public DocumentPackageReader(string aPath)
    {
        // The using block closes the file as soon as Load returns, including when Load throws.
        using (Stream file = new FileStream(
               aPath, FileMode.Open, FileAccess.Read))
        {
            this.Load(file);
        }
    }

    public DocumentPackageReader(Stream aStream)
    {
        // Unlike the path overload, the caller's stream is left open after loading.
        Load(aStream);
    }

    #endregion

    #region Methods

    private void Load(Stream aStream)
    {
        // ᜄ() is called only after ReadParts has added every part, and an exception while reading
        // means it is never called.
        ReadParts(aStream);
        ᜄ();
    }

    /// <summary>
    /// Reads all parts of the package from the stream.
    /// </summary>
    /// <param name="aStream"></param>
    private void ReadParts(Stream aStream)
    {
        BinaryRecordReader rawContent = new BinaryRecordReader(aStream);

        // Loops until rawContent.ᜃ("") returns false; records that fail the ᜭ() check go to
        // rawContent.ᜂ() instead of becoming parts.
        while (rawContent.ᜃ(""))
        {
            if (rawContent.ᜭ() == "")
            {
                PackageEntry nextPart = ReadPart(rawContent);
                ᜂ().ᜀ(nextPart);
            }
            else
            {
                rawContent.ᜂ();
            }
        }

    }

    /// <summary>
    /// Reads a single part of the package.
    /// </summary>
    /// <param name="rawContent"></param>
    private static PackageEntry ReadPart(BinaryRecordReader rawContent)
    {
        string disp;

        string name = rawContent.ᜀ("", "");
        string fileName = rawContent.ᜀ("", "");

        // The third value is read only to advance the reader and is then discarded.
        rawContent.ᜀ("", "");

        PackageEntry item = new PackageEntry(name, fileName);

        rawContent.ᜃ("");
        if ((disp = rawContent.ᜭ()) != null)
        {
            //If it is TEXT.
            if (disp == "")
            {
                // The writer is flushed but never disposed, because disposing a StreamWriter would
                // close the entry's stream.
                StreamWriter tmpStreamWriter = new StreamWriter(item.ᜅ());
                rawContent.ᜃ("");
                tmpStreamWriter.Write(rawContent.ᜬ());
                tmpStreamWriter.Flush();
            }
            //If it is Base64.
            else if (disp == "")
            {
                string text = rawContent.ᜢ();
                // Convert.FromBase64String throws FormatException on malformed input, which
                // propagates out of ReadPart and the constructor.
                byte[] buffer = System.Convert.FromBase64String(text);
                item.ᜅ().Write(buffer, 0, buffer.Length);
            }
        }

        // Rewinds the content stream so later readers start at the first byte; if disp was null
        // the entry is left empty.
        item.ᜅ().Position = 0;

        return item;
    }


    public override void LoadContent(Stream outDevice)
    {
        PackageWriter2 rawOuput = new PackageWriter2(outDevice, true);

        rawOuput.ᜏ().ᜀ(true);
        rawOuput.ᜏ().ᜁ("", "");

        rawOuput.ᜊ("");
        rawOuput.ᜇ("", "");

        foreach (PackageEntry fi in ᜂ())
        {
            // Rewinds first, since loading or an earlier call leaves the position at the end of
            // the data.
            fi.ᜅ().Position = 0;
            rawOuput.ᜊ("");
            rawOuput.ᜇ("", fi.ᜁ());
            rawOuput.ᜇ("", fi.ᜄ());
            //If it's text then is written directly.
            if (fi.ᜄ().EndsWith(".txt"))
            {
                // The reader is not disposed, so the entry's stream stays open for later calls.
                StreamReader sr = new StreamReader(fi.ᜅ());
                string content = sr.ReadToEnd();
                // Without the Multiline option the pattern matches only when the whole text is
                // newlines, so "\n\n" becomes empty while "a\n" is written unchanged.
                Regex reg = new Regex("^[\n]*$");
                content = reg.Replace(content, "");
                rawOuput.ᜊ("Content-Transfer-Encoding: 8bit");
                rawOuput.ᜋ(content);
                rawOuput.ᜐ();
            }
            else
            {
                rawOuput.ᜇ("", "");
                rawOuput.ᜊ("Content-Transfer-Encoding: base64");
                rawOuput.ᜀ(fi.ᜅ());
                rawOuput.ᜐ();
            }

            rawOuput.ᜐ();
        }

        // Flush it out
        rawOuput.ᜎ();
    }

    #endregion
}
