/*
 * Holds, for the main text and the header/footer subdocuments, three position-keyed tables of
 * character, paragraph and section records, and moves them to and from a stream in one layout: a
 * run of n+1 positions followed by n fixed-size records. Load reads all six tables from offsets
 * and lengths supplied by its sprᶍ argument. Initialize writes them back in character, paragraph,
 * section order and records each table's new offset and length on that argument. Entries can also
 * be added in memory, with paragraph and section records added together under one key. The stream
 * field is shared by every read and write helper, so Load or Initialize must set it first.
 */
using System;
using System.IO;
using WelriTec.Collections;
using WelriTec.Core;

[CLSCompliant(false)]
internal class SubdocumentTableStore : sprᴘ
{
    /// <summary>
    /// Set by Load or Initialize and used by every private read and write helper, each of which
    /// expects it to sit at the start of the table it handles.
    /// </summary>
    private Stream stream;
    /// <summary>
    /// The outer key is the subdocument; each inner list maps a position key to its record, and the
    /// write helpers emit its Keys and then its Values.
    /// </summary>
    private SortedItemList<WordSubdocument, SortedItemList<int, FloatingShapeLayout>> characterTables;
    private SortedItemList<WordSubdocument, SortedItemList<int, sprῲ>> paragraphTables;
    private SortedItemList<WordSubdocument, SortedItemList<int, sprἛ>> sectionTables;
    /// <summary>
    /// Only AddParagraphSectionEntry sets these two fields, to the latest key added plus 3; after
    /// Load alone they stay 0. They are written as the closing position of the section tables and
    /// of the header paragraph table.
    /// </summary>
    private int mainEndPosition;
    private int headerEndPosition;

    internal SortedItemList<int, FloatingShapeLayout> MainCharacterTable()
    {
        if (characterTables.ContainsKey(WordSubdocument.Main))
        {
            return characterTables[WordSubdocument.Main];
        }
        return null;
    }

    internal SortedItemList<int, sprῲ> MainParagraphTable()
    {
        if (paragraphTables.ContainsKey(WordSubdocument.Main))
        {
            return paragraphTables[WordSubdocument.Main];
        }
        return null;
    }

    internal SortedItemList<int, sprἛ> MainSectionTable()
    {
        if (sectionTables.ContainsKey(WordSubdocument.Main))
        {
            return sectionTables[WordSubdocument.Main];
        }
        return null;
    }

    internal SortedItemList<int, FloatingShapeLayout> HeaderCharacterTable()
    {
        if (characterTables.ContainsKey(WordSubdocument.HeaderFooter))
        {
            return characterTables[WordSubdocument.HeaderFooter];
        }
        return null;
    }

    internal SortedItemList<int, sprῲ> HeaderParagraphTable()
    {
        if (paragraphTables.ContainsKey(WordSubdocument.HeaderFooter))
        {
            return paragraphTables[WordSubdocument.HeaderFooter];
        }
        return null;
    }

    internal SortedItemList<int, sprἛ> HeaderSectionTable()
    {
        if (sectionTables.ContainsKey(WordSubdocument.HeaderFooter))
        {
            return sectionTables[WordSubdocument.HeaderFooter];
        }
        return null;
    }

    /// <summary>
    /// Adds up the main and header character and paragraph entries, with a missing table adding 0;
    /// section tables are not counted.
    /// </summary>
    internal int CountEntries()
    {
        int num = 0;
        if (MainCharacterTable() != null)
        {
            num += MainCharacterTable().Count;
        }
        num += ((HeaderCharacterTable() == null) ? 0 : HeaderCharacterTable().Count);
        num += ((HeaderParagraphTable() == null) ? 0 : HeaderParagraphTable().Count);
        return num + ((MainParagraphTable() == null) ? 0 : MainParagraphTable().Count);
    }

    /// <summary>
    /// Chains to the parameterless constructor so the three outer lists exist before Load assigns
    /// into them through the indexer.
    /// </summary>
    internal SubdocumentTableStore(sprᶍ A_0, Stream A_1)
        : this()
    {
        Load(A_1, A_0);
    }

    internal SubdocumentTableStore()
    {
        characterTables = new SortedItemList<WordSubdocument, SortedItemList<int, FloatingShapeLayout>>();
        sectionTables = new SortedItemList<WordSubdocument, SortedItemList<int, sprἛ>>();
        paragraphTables = new SortedItemList<WordSubdocument, SortedItemList<int, sprῲ>>();
    }

    /// <summary>
    /// Creates the subdocument's inner list on first use, then adds the record under position A_2.
    /// </summary>
    internal void AddCharacterEntry(FloatingShapeLayout A_0, WordSubdocument A_1, int A_2)
    {
        if (!characterTables.ContainsKey(A_1))
        {
            SortedItemList<int, FloatingShapeLayout> sortedItemList = new SortedItemList<int, FloatingShapeLayout>();
            characterTables.Add(A_1, sortedItemList);
        }
        characterTables[A_1].Add(A_2, A_0);
    }

    /// <summary>
    /// Adds the paragraph and section records under the same key A_3, creating either inner list if
    /// it is absent. For Main or HeaderFooter the end position becomes A_3 + 3, so key 40 gives 43;
    /// the field reflects the most recent call, not the largest key.
    /// </summary>
    internal void AddParagraphSectionEntry(WordSubdocument A_0, sprῲ A_1, sprἛ A_2, int A_3)
    {
        if (!paragraphTables.ContainsKey(A_0))
        {
            SortedItemList<int, sprῲ> sortedItemList = new SortedItemList<int, sprῲ>();
            paragraphTables.Add(A_0, sortedItemList);
        }
        if (!sectionTables.ContainsKey(A_0))
        {
            SortedItemList<int, sprἛ> sortedItemList2 = new SortedItemList<int, sprἛ>();
            sectionTables.Add(A_0, sortedItemList2);
        }
        paragraphTables[A_0].Add(A_3, A_1);
        sectionTables[A_0].Add(A_3, A_2);
        if (A_0 == WordSubdocument.Main)
        {
            mainEndPosition = A_3 + 3;
        }
        if (A_0 == WordSubdocument.HeaderFooter)
        {
            headerEndPosition = A_3 + 3;
        }
    }

    /// <summary>
    /// Reads each table from the offset and length returned by a pair of accessors on A_1:
    /// character tables first, then paragraph, then section, each for Main and then HeaderFooter.
    /// </summary>
    internal void Load(Stream A_0, sprᶍ A_1)
    {
        stream = A_0;
        ReadCharacterTable(WordSubdocument.Main, A_1.ᝇ(), A_1.ឨ());
        ReadCharacterTable(WordSubdocument.HeaderFooter, A_1.ឱ(), A_1.ᝎ());
        ReadParagraphTable(WordSubdocument.Main, A_1.ស(), A_1.ᝉ());
        ReadParagraphTable(WordSubdocument.HeaderFooter, A_1.ᝦ(), A_1.ᝆ());
        ReadSectionTable(WordSubdocument.Main, A_1.bcb(), A_1.ᝬ());
        ReadSectionTable(WordSubdocument.HeaderFooter, A_1.ᝍ(), A_1.ឣ());
    }

    /// <summary>
    /// Appends the tables at the stream's current position. A_2 closes the main character and main
    /// paragraph tables and A_3 the header character table; the others use the stored end
    /// positions.
    /// </summary>
    internal void Initialize(Stream A_0, sprᶍ A_1, int A_2, int A_3)
    {
        stream = A_0;
        WriteCharacterTables(A_1, A_2, A_3);
        WriteParagraphTables(A_1, A_2);
        WriteSectionTables(A_1);
    }

    /// <summary>
    /// Returns the position key of paragraph A_1, taken from the header table when A_0 is true and
    /// that table exists, otherwise from the main table. An index equal to the count means just
    /// past the last paragraph: with keys {0, 10, 25}, index 1 gives 10 and index 3 gives 25 + 3 =
    /// 28. Any other out-of-range index gives -1, and with no table at all the result is 0.
    /// </summary>
    internal int ComputeOffset(bool A_0, int A_1)
    {
        if (A_0 && HeaderParagraphTable() != null)
        {
            if (A_1 == HeaderParagraphTable().Count)
            {
                return GetPositionAt(HeaderParagraphTable(), A_1 - 1) + 3;
            }
            return GetPositionAt(HeaderParagraphTable(), A_1);
        }
        if (MainParagraphTable() != null)
        {
            if (A_1 == MainParagraphTable().Count)
            {
                return GetPositionAt(MainParagraphTable(), A_1 - 1) + 3;
            }
            return GetPositionAt(MainParagraphTable(), A_1);
        }
        return 0;
    }

    internal int GetParagraphPosition(WordSubdocument A_0, int A_1)
    {
        sprῲ a;
        if (A_0 == WordSubdocument.TextBox)
        {
            a = GetParagraphAt(MainParagraphTable(), A_1);
        }
        else
        {
            a = GetParagraphAt(HeaderParagraphTable(), A_1);
        }
        return a.ᜁ();
    }

    /// <summary>
    /// Returns the record stored under position A_1 in the subdocument's character list, or null
    /// when that list is null.
    /// </summary>
    internal FloatingShapeLayout GetCharacterEntry(WordSubdocument A_0, int A_1)
    {
        FloatingShapeLayout result = default(FloatingShapeLayout);
        SortedItemList<int, FloatingShapeLayout> sortedItemList = characterTables[A_0];
        if (sortedItemList != null)
        {
            result = sortedItemList[A_1];
        }
        else
        {
            result = null;
        }
        return result;
    }

    /// <summary>
    /// Unlike the paragraph and section readers, this always installs a list, which is empty when
    /// A_2 is 0. After Load both character tables are therefore non-null, and Initialize writes
    /// them even when empty, as just a closing position.
    /// </summary>
    private void ReadCharacterTable(WordSubdocument A_0, int A_1, int A_2)
    {
        stream.Position = A_1;
        SortedItemList<int, FloatingShapeLayout> sortedItemList = new SortedItemList<int, FloatingShapeLayout>();
        characterTables[A_0] = sortedItemList;
        if (A_2 != 0)
        {
            // Records are read in sequence straight after the positions. The final position is a
            // closing marker with no record, so the loop stops one short of the array length.
            int[] array = ReadPositions(26, A_2);
            int i = 0;
            for (int num = array.Length - 1; i < num; i++)
            {
                FloatingShapeLayout value = new FloatingShapeLayout(stream);
                sortedItemList.Add(array[i], value);
            }
        }
    }

    /// <summary>
    /// Installs a list only when A_2 is positive; otherwise a list already stored for this
    /// subdocument stays, and on a fresh store the table remains absent.
    /// </summary>
    private void ReadParagraphTable(WordSubdocument A_0, int A_1, int A_2)
    {
        SortedItemList<int, sprῲ> sortedItemList = null;
        if (A_2 > 0)
        {
            sortedItemList = new SortedItemList<int, sprῲ>();
            paragraphTables[A_0] = sortedItemList;
            stream.Position = A_1;
            int[] array = ReadPositions(sprῲ.hpr, A_2);
            int i = 0;
            for (int num = array.Length - 1; i < num; i++)
            {
                sprῲ value = new sprῲ(stream);
                sortedItemList.Add(array[i], value);
            }
        }
    }

    /// <summary>
    /// Same layout as the paragraph reader, with 6 passed to ReadPositions as the size of one
    /// record.
    /// </summary>
    private void ReadSectionTable(WordSubdocument A_0, int A_1, int A_2)
    {
        SortedItemList<int, sprἛ> sortedItemList = null;
        if (A_2 > 0)
        {
            sortedItemList = new SortedItemList<int, sprἛ>();
            sectionTables[A_0] = sortedItemList;
            stream.Position = A_1;
            int[] array = ReadPositions(6, A_2);
            int i = 0;
            for (int num = array.Length - 1; i < num; i++)
            {
                sprἛ value = new sprἛ(stream);
                sortedItemList.Add(array[i], value);
            }
        }
    }

    /// <summary>
    /// Throws InvalidDataException for a negative length or one that runs past the stream's end.
    /// The formula treats the table as n+1 four-byte positions plus n records of A_0 bytes, so
    /// length = 4 + n*(A_0 + 4) and the position count is (length - 4)/(A_0 + 4) + 1. For example,
    /// A_0 = 26 and length 64 give 60/30 + 1 = 3 positions and 2 records. The stream is left just
    /// past the positions.
    /// </summary>
    private int[] ReadPositions(int A_0, int A_1)
    {
        if (A_1 < 0 || A_1 > stream.Length - stream.Position)
        {
            throw new InvalidDataException("Table length exceeds the stream.");
        }
        int num = (A_1 - 4) / (A_0 + 4) + 1;
        int[] array = new int[num];
        int num2 = 0;
        while (true)
        {
            if (num2 >= num)
            {
                break;
            }
            array[num2] = (int)sprᴘ.ᜃ(stream);
            num2++;
        }
        return array;
    }

    /// <summary>
    /// Each table's start is set on A_0 before writing. Its length is then stored as the current
    /// position minus the start returned by the accessor Load uses for that table.
    /// </summary>
    private void WriteCharacterTables(sprᶍ A_0, int A_1, int A_2)
    {
        if (MainCharacterTable() != null)
        {
            A_0.ᝅ((int)stream.Position);
            WriteCharacterTable(MainCharacterTable(), A_1);
            A_0.bbf((int)(stream.Position - A_0.ᝇ()));
        }
        if (HeaderCharacterTable() != null)
        {
            A_0.ធ((int)stream.Position);
            WriteCharacterTable(HeaderCharacterTable(), A_2);
            A_0.bah((int)(stream.Position - A_0.ឱ()));
        }
    }

    private void WriteParagraphTables(sprᶍ A_0, int A_1)
    {
        if (MainParagraphTable() != null)
        {
            A_0.ᝃ((int)stream.Position);
            WriteParagraphTable(MainParagraphTable(), A_1);
            A_0.ᝥ((int)(stream.Position - A_0.ស()));
        }
        if (HeaderParagraphTable() != null)
        {
            A_0.គ((int)stream.Position);
            // The header paragraph table takes the header part's own closing position, as the
            // header section table does.
            WriteParagraphTable(HeaderParagraphTable(), headerEndPosition);
            A_0.ᝐ((int)(stream.Position - A_0.ᝦ()));
        }
    }

    private void WriteSectionTables(sprᶍ A_0)
    {
        if (MainSectionTable() != null)
        {
            A_0.ᜐ((int)stream.Position);
            WriteSectionTable(MainSectionTable(), mainEndPosition);
            A_0.ᜉ((int)(stream.Position - A_0.bcb()));
        }
        if (HeaderSectionTable() != null)
        {
            A_0.baf((int)stream.Position);
            WriteSectionTable(HeaderSectionTable(), headerEndPosition);
            A_0.ᜏ((int)(stream.Position - A_0.ᝍ()));
        }
    }

    /// <summary>
    /// Writes every key, then the closing position A_1, then every record, which is the layout
    /// ReadPositions and the section reader expect.
    /// </summary>
    private void WriteSectionTable(SortedItemList<int, sprἛ> A_0, int A_1)
    {
        foreach (int key in A_0.Keys)
        {
            sprᴘ.ᜁ(stream, key);
        }
        sprᴘ.ᜁ(stream, A_1);
        foreach (sprἛ value in A_0.Values)
        {
            value.ᜀ(stream);
        }
    }

    /// <summary>
    /// Same key run, closing position and record layout as WriteSectionTable.
    /// </summary>
    private void WriteParagraphTable(SortedItemList<int, sprῲ> A_0, int A_1)
    {
        foreach (int key in A_0.Keys)
        {
            sprᴘ.ᜁ(stream, key);
        }
        sprᴘ.ᜁ(stream, A_1);
        foreach (sprῲ value in A_0.Values)
        {
            value.ᜀ(stream);
        }
    }

    /// <summary>
    /// Same layout again, with each record written through WriteTo.
    /// </summary>
    private void WriteCharacterTable(SortedItemList<int, FloatingShapeLayout> A_0, int A_1)
    {
        foreach (int key in A_0.Keys)
        {
            sprᴘ.ᜁ(stream, key);
        }
        sprᴘ.ᜁ(stream, A_1);
        foreach (FloatingShapeLayout value in A_0.Values)
        {
            value.WriteTo(stream);
        }
    }

    /// <summary>
    /// Returns null for an index outside 0..Count-1.
    /// </summary>
    private sprῲ GetParagraphAt(SortedItemList<int, sprῲ> A_0, int A_1)
    {
        if (A_1 < 0 || A_1 > A_0.Count - 1)
        {
            return null;
        }
        return A_0.Values[A_1];
    }

    /// <summary>
    /// Returns -1 for an index outside 0..Count-1, which ComputeOffset passes on for out-of-range
    /// indices.
    /// </summary>
    private int GetPositionAt(SortedItemList<int, sprῲ> A_0, int A_1)
    {
        if (A_1 < 0 || A_1 > A_0.Count - 1)
        {
            return -1;
        }
        return A_0.Keys[A_1];
    }
}
