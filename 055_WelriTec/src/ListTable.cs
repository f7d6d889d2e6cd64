/*
 * Keeps a document's list definitions and the list override records that point at them. It reads
 * both from a stream at positions given by a sprᶍ object and writes them back out. Definitions and
 * overrides are each read and written in two passes: first every record, then a second call on
 * each record in the same order, so the order of the collections sets the stream layout. Each Add
 * method appends one override and returns its 1-based position, which is the index
 * FindListDefinition expects.
 */
using System;
using System.IO;

/// <summary>
/// List Table for Document
/// </summary>
internal class ListTable : sprᴘ
{
    #region  Fields
    /// <summary>
    /// Starting value for nextListId; because of the post-increment, the first list added by
    /// AddDefaultList or AddDefaultListCompact takes exactly this id.
    /// </summary>
    const int ListNumber = 1720085641;
    spr᬴ mListDefinitions;
    sprỉ mListLevelSubRecords;
    private const string strSymbolFont = "\uF0B7";
    private const string strSymbolFont2 = "o";
    private const string strSymbolFont3 = "\uF0A7";
    /// <summary>
    /// Twips per inch; level positions are inches times this value, so 0.5 becomes 720.
    /// </summary>
    const int fixedTwips = 1440;
    /// <summary>
    /// Next id given to a default definition; it rises by one for each definition the two default
    /// builders add, and reading from a stream does not change it.
    /// </summary>
    int nextListId = ListNumber;
    #endregion

    #region Constructors
    /// <summary>
    /// Both collections start empty, so a new table can be filled by the Add methods or written at
    /// once, and then writes nothing.
    /// </summary>
    internal ListTable()
    {
        this.mListDefinitions = new spr᬴();
        this.mListLevelSubRecords = new sprỉ();
    }

    // Create from a reader
    internal ListTable(sprᶍ department, Stream stream)
        : this()
    { 
        // Read list definitions
        ReadListDefinitions(department, stream);

        // Read list overrides
        ReadListOverrides(department, stream);

        // Seek to the end of the table
        SeekToTableEnd(department, stream);
    }
    #endregion

    #region Methods
    internal void ReadListDefinitions(sprᶍ department, Stream stream)
    {
        Int32 count, read;

        // A zero from bca() means there are no definitions to read, and the stream position is
        // left untouched.
        if (department.bca() == 0)
        {
            return;
        }

        // seek to first list definition
        stream.Position = department.bby();
        count = sprᴘ.ᜂ(stream);
        read = 0;

        while (read < count)
        {
            this.mListDefinitions.Add(new spr᭳(stream));

            read++;
        }

        // Every definition record is built before any of them reads its second part, so this loop
        // starts where the last record ended and reads in collection order.
        foreach (spr᭳ definition in mListDefinitions)
            definition.ᜃ(stream);
    }
    internal void ReadListOverrides(sprᶍ department, Stream stream)
    {
        Int32 count, read;

        // As with definitions, a zero here skips reading and leaves the stream where it is.
        if (department.ឲ() == 0)
        {
            return;
        }

        // Seek to first list override
        stream.Position = department.ᜢ();
        count = sprᴘ.ᜁ(stream);

        read = 0;

        while (read < count)
        {
            this.mListLevelSubRecords.Add(new sprᩖ(stream));

            read++;
        }

        foreach (sprᩖ listOverride in mListLevelSubRecords)
            listOverride.ᜀ(stream);
    }
    internal void SeekToTableEnd(sprᶍ department, Stream stream)
    {
        // Moves the stream to the position from department.ᜂ(), wherever the two reads left it.
        stream.Position = department.ᜂ();
    }
    internal Int32 WriteListOverrides(Stream stream)
    {
        Int32 lenpos;
        // With no overrides nothing is written, not even a count, and 0 is returned.
        if (mListLevelSubRecords.Count == 0)
        {
            return 0;
        }

        // start of the compound entry
        lenpos = (Int32) stream.Position;

        // write the overrides
        sprᴘ.ᜁ(stream, mListLevelSubRecords.Count);
        foreach (sprᩖ i in mListLevelSubRecords)
            ((sprᩖ)i).ᜂ(stream);

        // write the override data
        foreach (sprᩖ i in mListLevelSubRecords)
            ((sprᩖ)i).ᜁ(stream);


        // Covers the count, every record and every record's data; for example, writing from 100 to
        // 160 returns 60.
        return (Int32) stream.Position - lenpos;
    }
    internal Int32 WriteListDefinitions(Stream stream)
    {
        Int32 fdpsize = 0;
        Int32 startPos;
        if (mListDefinitions.Count == 0)
        {
            return 0;
        }

        startPos = (Int32) stream.Position;
        // The definition count is cast to Int16 before it is written.
        sprᴘ.ᜀ(stream, (Int16)mListDefinitions.Count);

        // write the definitions
        foreach (spr᭳ i in mListDefinitions)
            ((spr᭳)i).ᜂ(stream);

        // Only the count and the definition records are measured; the level data written below is
        // left out of the returned size, while WriteListOverrides returns everything it wrote.
        fdpsize = (Int32) stream.Position - startPos;

        // write the level data
        foreach (spr᭳ i in mListDefinitions)
            ((spr᭳)i).ᜁ(stream);
        
        return fdpsize;
    }
    internal Int32 WritePadding(Stream stream)
    {
        // Write out default values
        byte[] data =
            new byte[8];
        // Writes eight bytes, 255, 255, 1 and five zeros, and always reports 8.
        data[0] = data[1] = 255;
        data[2] = 1;
        stream.Write(data, 0, data.Length);
        return data.Length;
    }

    internal Int16 AddDefaultList()
    {   
        spr᭳ lvlTextLeaf;
        Int32 LsidExtension =0;
        Single xLeft =.5F;
        lvlTextLeaf = new spr᭳(this.nextListId++);
        this.mListDefinitions.Add(lvlTextLeaf);
        // xLeft takes 0.5, 2.0 and 3.5, so the loop runs three times and adds nine levels at
        // xLeft, xLeft + 0.5 and xLeft + 1 inches. The first pass gives 720, 1440 and 2160 twips,
        // level numbers run 0 to 8, and patterns cycle Arabic, LowLetter, LowRoman.
        while (xLeft < 4.5)
        {
            lvlTextLeaf.ᜅ().Add(this.CreateNumberedLevel((Int32) (fixedTwips * xLeft), LsidExtension++,WelriTec.Documents.ListPatternType.Arabic,WelriTec.Documents.ListNumberAlignment.Left)); 
            lvlTextLeaf.ᜅ().Add(this.CreateNumberedLevel((Int32) (fixedTwips * (xLeft + .5)), LsidExtension++,WelriTec.Documents.ListPatternType.LowLetter,WelriTec.Documents.ListNumberAlignment.Right));
            lvlTextLeaf.ᜅ().Add(this.CreateNumberedLevel((Int32) (fixedTwips * (xLeft + 1)) ,LsidExtension++, WelriTec.Documents.ListPatternType.LowRoman,WelriTec.Documents.ListNumberAlignment.Left));
            xLeft += 1.5F;

        }
        sprᩖ feature = new sprᩖ();
        feature.ᜀ(lvlTextLeaf.ᜄ());
        this.mListLevelSubRecords.Add(feature);
        // The override count after adding is the new override's 1-based index; Convert.ToInt16
        // throws OverflowException past 32767.
        return Convert.ToInt16(this.mListLevelSubRecords.Count);
    }


    internal spr᭳ FindListDefinition(Int32 index)
    {
        // index is 1-based, so 1 selects the first override; the definition is then looked up with
        // the value that override's ᜁ() returns.
        sprᩖ featureData = mListLevelSubRecords.ᜀ(index - 1);

        return mListDefinitions.ᜂ(featureData.ᜁ());
    }


    //--------------------------------------------------
    /// <summary>
    /// Return a copy
    /// </summary>
    /// <returns></returns>
    internal ListTable Clone()
    {
        // MemberwiseClone copies references, so the clone shares both collections with this table,
        // while nextListId is copied and then advances on its own.
        return this.MemberwiseClone() as ListTable;
    }
    internal Int16 AddDefaultListCompact()
    {   
        spr᭳ lvlTextLeaf;
        Single xLeft =.5F;
        lvlTextLeaf = new spr᭳(this.nextListId++);
        this.mListDefinitions.Add(lvlTextLeaf);
        // Same nine positions as AddDefaultList, but with bullet levels cycling through the three
        // symbol strings and no level numbers.
        while (xLeft < 4.5)
        {
            lvlTextLeaf.ᜅ().Add(this.CreateBulletLevel((Int32) (fixedTwips * xLeft), strSymbolFont)); 
            lvlTextLeaf.ᜅ().Add(this.CreateBulletLevel((Int32) (fixedTwips * (xLeft + .5)), strSymbolFont2));
            lvlTextLeaf.ᜅ().Add(this.CreateBulletLevel((Int32) (fixedTwips * (xLeft + 1)), strSymbolFont3));
            xLeft += 1.5F;

        }
        sprᩖ feature = new sprᩖ();
        feature.ᜀ(lvlTextLeaf.ᜄ());
        this.mListLevelSubRecords.Add(feature);
        return Convert.ToInt16(this.mListLevelSubRecords.Count);
    }
    /// <summary>
    /// Add List
    /// </summary>
    /// <param name="definition"></param>
    /// <param name="format"></param>
    /// <param name="context"></param>
    /// <returns></returns>
    internal Int16 AddListWithFormat(spr᭳ definition, WelriTec.Formatting.ListFormat format, ListApplyContext context)
    {
        this.mListDefinitions.Add(definition);
        // The definition is appended before its override is created.
        return AddListOverride(definition, format, context);
    }
    internal Int16 AddListOverride(spr᭳ definition, WelriTec.Formatting.ListFormat format, ListApplyContext context)
    {
        sprᬀ Level = null;
        sprᩖ featureData = new sprᩖ();

        // A named override is looked up only when LFOStyleName is set; if the lookup gives null,
        // the override is added without applied levels.
        if (format.LFOStyleName != null)
        {
            string strName = format.LFOStyleName;
            Level = format.Document.ListOverrides.ᜀ(strName);
        }
        if (Level != null)
        {
            sprὀ.ApplyOverrideLevels(Level, featureData, context);
        }
        featureData.ᜀ(definition.ᜄ());

        this.mListLevelSubRecords.Add(featureData);

        return Convert.ToInt16(this.mListLevelSubRecords.Count);
    }
    #endregion
    
    #region Properties

    /// <summary>
    /// Returns the live collection, so callers that add or remove items change this table directly.
    /// </summary>
    internal sprỉ ListOverrides
    {
        get { return mListLevelSubRecords; }
    }
    internal spr᬴ ListDefinitions
    {
        get { return mListDefinitions; }
    }
    #endregion 

    //
    // Help Functions*---------------------------------------------------
    //
    private sprᾆ CreateBulletLevel(Int32 position, String symbol)
    {
        return new sprᾆ();
    }
    private sprᾆ CreateNumberedLevel(Int32 position, Int32 level, WelriTec.Documents.ListPatternType pattern, WelriTec.Documents.ListNumberAlignment alignment)
    {
        return new sprᾆ();
    }
    
}
