using System.IO;
using LanvoDex.Actions;

internal class ResourceRegistry
{
    private EntryCollection entries;
    private ExtraRecord journal;
    private string lastKey;
    private int lastIndex;

    /// <summary>
    /// Initializes a new instance of the <see cref="ResourceRegistry"/> class.
    /// </summary>
    public ResourceRegistry()
    {
        this.entries = new EntryCollection();
        this.journal = new ExtraRecord();
        this.lastKey = "";
        this.lastIndex = -1;
    }

    /// <summary>
    /// Gets the journal.
    /// </summary>
    internal ExtraRecord GetJournal()
    {
        return this.journal;
    }

    /// <summary>
    /// Reads the entries and the journal from the specified file.
    /// </summary>
    /// <param name="file">The file.</param>
    public void WriteEntries(WordBinaryFile file)
    {
        file.GetWordReader().BaseStream.Seek(file.GetFileInformation().EntriesOffset, SeekOrigin.Begin);
        entries.Load(file.GetWordReader());
        if (file.GetFileInformation().JournalLength != 0)
        {
            file.GetWordReader().BaseStream.Seek(file.GetFileInformation().JournalOffset, SeekOrigin.Begin);
            journal.Load(file.GetWordReader());
        }
    }

    /// <summary>
    /// Determines whether the last resolved key is the specified key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <returns>
    ///   <c>true</c> if the last resolved key is the specified key; otherwise, <c>false</c>.
    /// </returns>
    public bool MatchesKey(string key)
    {
        bool blRet=(lastKey == key);
        return blRet;
    }

    /// <summary>
    /// Registers the specified key.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="target">The target.</param>
    /// <returns>The index of the entry.</returns>
    public int ResolveIndex(string key, string target)
    {
        int ret;
        if (!MatchesKey(key))
        {
            ret = entries.IndexOf2(key);
            if (ret != -1)
            {
                lastKey = key;
                lastIndex = ret;
                return ret;
            }
            ActionEntry r1 = null;
            r1 = ActionEntry.Create();
            r1.SetTarget(target);
            r1.SetName(key);
            return entries.Items.Add(r1);
        }
        else
        {
            return lastIndex;
        }
    }

    /// <summary>
    /// Registers the font of the specified descriptor.
    /// </summary>
    /// <param name="descriptor">The descriptor.</param>
    /// <returns>The index of the entry.</returns>
    public int AppendFontData(FontDescriptor2 descriptor)
    {
        if (!MatchesKey(descriptor.GetFont().GetName()))
        {
            int ret = 0;
            ret = entries.IndexOf2(descriptor.GetFont().GetName());
            if (ret == -1)
            {
                Stream tmp = new MemoryStream();

                Stream compressed_fontfile_stream = descriptor.GetFont().GetFontFile().OpenStream();

                try
                {

                    FontProgram2 pff2 = null;
                    pff2 = FontParser.Parse(compressed_fontfile_stream, (uint)compressed_fontfile_stream.Length);

                    if (pff2 != null)
                    {
                        ret = entries.Add2(pff2);

                        //Add font file 2 to pdf fontfile2 list
                        FontRecord record = new FontRecord();

                        record.SetItalic(pff2.Style == 1);
                        record.SetBold(pff2.Weight > 500);
                        record.SetMask(4294967295L);
                        record.SetIndex((short)ret);

                        BinaryWriter bw = new BinaryWriter(tmp);
                        pff2.WriteHeader(bw);
                        compressed_fontfile_stream.Seek(0, SeekOrigin.Begin);

                        GeneralUtils.CopyStream(compressed_fontfile_stream, tmp);

                        tmp.Seek(0, SeekOrigin.Begin);
                        record.Data = tmp;

                        journal.GetFontRecords().Add(record);
                    }
                    else
                    {
                        return ResolveIndex(PdfNamedAction.DecryptString("", 2), "");
                    }

                }
                finally
                {
                    if (compressed_fontfile_stream != null)
                        compressed_fontfile_stream.Dispose();
                }
            }
            lastKey = descriptor.GetFont().GetName();
            lastIndex = ret;
            return ret;
        }
        else
        {
            return lastIndex;
        }
    }

    /// <summary>
    /// Writes the entries and the journal to the specified file.
    /// </summary>
    /// <param name="file">The file.</param>
    public void ApplyResources(WordBinaryFile file)
    {
        file.WriteRecord(entries);
        journal.WriteTo(file.GetTableWriter());
        file.WriteRecord(journal);
    }
}
