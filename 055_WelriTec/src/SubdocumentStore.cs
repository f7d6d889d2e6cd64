/*
 * Keeps the text chunks of seven subdocument kinds, each in a list keyed by integer position, and
 * loads or saves them against a binary stream. The loading constructor moves the shared reader to
 * each kind's position taken from a RecordBlock and passes ReadItem as a callback to sprᷤ.ᜀ.
 * ReadItem stores into whichever list currentItems holds, so the loads must run one after another.
 * SaveTo writes every present list in a fixed order and hands positions back to the RecordBlock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

using WelriTec.Collections;
using WelriTec.Core;

[CLSCompliant(false)]
internal class SubdocumentStore : BinaryStreamHelper
{
    /// <summary>
    /// ReadItem writes into this list. LoadSubdocument replaces it before each load, so the
    /// callback always fills the subdocument currently being read.
    /// </summary>
    private SortedItemList<int, TextChunk> currentItems;
    /// <summary>
    /// Written after the key table by WriteItems; it is set from SaveTo's third argument.
    /// </summary>
    private int endPosition;
    /// <summary>
    /// Passed to sprᷤ.ᜀ on every load.
    /// </summary>
    internal int FormatVersion = 2;
    private System.IO.Stream stream;
    private System.IO.BinaryReader reader;

    /// <summary>
    /// Returns null when Main has no list, as do the six accessors below for their kinds. After the
    /// loading constructor all seven kinds have a list, possibly empty, while the parameterless
    /// constructor starts with none.
    /// </summary>
    [SpecialName]
    internal SortedItemList<int, TextChunk> MainItems()
    {
        if (this.subdocuments.ContainsKey(WordSubdocument.Main))
        {
            return this.subdocuments[WordSubdocument.Main];
        }
        return null;
    }

    [SpecialName]
    internal SortedItemList<int, TextChunk> HeaderFooterItems()
    {
        if (this.subdocuments.ContainsKey(WordSubdocument.HeaderFooter))
        {
            return this.subdocuments[WordSubdocument.HeaderFooter];
        }
        return null;
    }
    [SpecialName]
    internal SortedItemList<int, TextChunk> FootnoteItems()
    {
        if (this.subdocuments.ContainsKey(WordSubdocument.Footnote))
        {
            return this.subdocuments[WordSubdocument.Footnote];
        }
        return null;
    }
    [SpecialName]
    internal SortedItemList<int, TextChunk> AnnotationItems()
    {
        if (this.subdocuments.ContainsKey(WordSubdocument.Annotation))
        {
            return this.subdocuments[WordSubdocument.Annotation];
        }
        return null;
    }
    [SpecialName]
    internal SortedItemList<int, TextChunk> EndnoteItems()
    {
        if (this.subdocuments.ContainsKey(WordSubdocument.Endnote))
        {
            return this.subdocuments[WordSubdocument.Endnote];
        }
        return null;
    }
    [SpecialName]
    internal SortedItemList<int, TextChunk> TextBoxItems()
    {
        if (this.subdocuments.ContainsKey(WordSubdocument.TextBox))
        {
            return this.subdocuments[WordSubdocument.TextBox];
        }
        return null;
    }
    [SpecialName]
    internal SortedItemList<int, TextChunk> HeaderTextBoxItems()
    {
        if (this.subdocuments.ContainsKey(WordSubdocument.HeaderTextBox))
        {
            return this.subdocuments[WordSubdocument.HeaderTextBox];
        }
        return null;
    }
    /// <summary>
    /// Initialised before any constructor body runs; the loading constructor then replaces it with
    /// another empty dictionary.
    /// </summary>
    private Dictionary<WordSubdocument, SortedItemList<int, TextChunk>> subdocuments = new Dictionary<WordSubdocument, SortedItemList<int, TextChunk>>();
    /// <summary>
    /// Each kind takes two values from the RecordBlock: the first becomes the reader position and
    /// the second is passed on to sprᷤ.ᜀ.
    /// </summary>
    internal SubdocumentStore(RecordBlock A_0, System.IO.BinaryReader A_1)
    {
        this.subdocuments = new Dictionary<WordSubdocument, SortedItemList<int, TextChunk>>();
        this.reader = A_1;
        this.LoadSubdocument(WordSubdocument.Main, A_0.ឣ(), A_0.bwz());
        this.LoadSubdocument(WordSubdocument.HeaderFooter, A_0.bvi(), A_0.bwg());
        this.LoadSubdocument(WordSubdocument.Footnote, A_0.ᜤ(), A_0.ᜋ());
        this.LoadSubdocument(WordSubdocument.Annotation, A_0.ᜪ(), A_0.bwi());
        this.LoadSubdocument(WordSubdocument.Endnote, A_0.byc(), A_0.bxa());
        this.LoadSubdocument(WordSubdocument.TextBox, A_0.bvt(), A_0.bvl());
        this.LoadSubdocument(WordSubdocument.HeaderTextBox, A_0.ᝊ(), A_0.ᝁ());
    }
    internal SubdocumentStore()
    {
    }
    /// <summary>
    /// Creates the list for a kind on first use, so a store built empty gains only the kinds that
    /// items were added to. The chunk is stored under key A_2.
    /// </summary>
    internal void AddItem(WordSubdocument A_0, TextChunk A_1, int A_2)
    {
        SortedItemList<int, TextChunk> items;
        if (!this.subdocuments.ContainsKey(A_0))
        {
            items = new SortedItemList<int, TextChunk>();
            this.subdocuments.Add(A_0, items);
        }
        this.subdocuments[A_0].Add(A_2, A_1);
    }

    /// <summary>
    /// Does nothing when no list exists. Otherwise each present kind is written at the current
    /// stream position in the order Main, HeaderFooter, Footnote, Annotation, Endnote, TextBox,
    /// HeaderTextBox.
    /// </summary>
    internal void SaveTo(Stream A_0, RecordBlock A_1, int A_2)
    {
        this.stream = A_0;
        this.endPosition = A_2;
        if (this.subdocuments.Count > 0)
        {
            if (this.MainItems() != null)
            {
                // Before writing, the stream position goes to A_1.ᝦ. Afterwards, the position
                // minus the value A_1.ឣ() returns goes to A_1.bxa; ឣ is the accessor the loading
                // constructor reads Main's position from. The six blocks below follow the same
                // pattern.
                A_1.ᝦ((int)this.stream.Position);
                this.WriteItems(this.MainItems());
                A_1.bxa((int)(this.stream.Position - A_1.ឣ()));
            }
            if (this.HeaderFooterItems() != null)
            {
                A_1.ᜑ((int)this.stream.Position);
                this.WriteItems(this.HeaderFooterItems());
                A_1.ᜡ((int)(this.stream.Position - A_1.bvi()));
            }
            if (this.FootnoteItems() != null)
            {
                A_1.bwh((int)this.stream.Position);
                this.WriteItems(this.FootnoteItems());
                A_1.ᝆ((int)(this.stream.Position - A_1.ᜤ()));
            }
            if (this.AnnotationItems() != null)
            {
                A_1.ᝊ((int)this.stream.Position);
                this.WriteItems(this.AnnotationItems());
                A_1.ᜰ((int)(this.stream.Position - A_1.ᜪ()));
            }
            if (this.EndnoteItems() != null)
            {
                A_1.ᝡ((int)this.stream.Position);
                this.WriteItems(this.EndnoteItems());
                A_1.bww((int)(this.stream.Position - A_1.byc()));
            }
            if (this.TextBoxItems() != null)
            {
                A_1.bwu((int)this.stream.Position);
                this.WriteItems(this.TextBoxItems());
                A_1.bxv((int)(this.stream.Position - A_1.bvt()));
            }
            if (this.HeaderTextBoxItems() != null)
            {
                A_1.ថ((int)this.stream.Position);
                this.WriteItems(this.HeaderTextBoxItems());
                A_1.bxp((int)(this.stream.Position - A_1.ᝊ()));
            }
        }
    }
    /// <summary>
    /// Throws KeyNotFoundException when the kind has no list, unlike the null-returning accessors.
    /// </summary>
    internal SortedItemList<int, TextChunk> GetItems(WordSubdocument A_0)
    {
        return this.subdocuments[A_0];
    }

    /// <summary>
    /// Returns null when the lookup yields null. Otherwise it checks at most the next two entries
    /// for a chunk whose ᜀ() returns 21 and passes it, or a new TextChunk if none matches, to the
    /// found chunk's ᜀ. For a found item at index 4 in a list of 6, only index 5 is checked.
    /// </summary>
    internal TextChunk FindItem(WordSubdocument A_0, int A_1)
    {
        SortedItemList<int, TextChunk> sortedItemList = this.subdocuments[A_0];
        TextChunk currentItem = sortedItemList[A_1];
        if (currentItem == null)
        {
            return currentItem;
        }
        int num = sortedItemList.IndexOfValue(currentItem);
        TextChunk result = new TextChunk();
        for (int i = num + 1; i <= num + 2 && i < sortedItemList.Count; i++)
        {
            TextChunk value = sortedItemList.GetByIndex(i);
            if (value.ᜀ() == 21)
            {
                result = value;
                break;
            }
        }
        currentItem.ᜀ(result);
        return currentItem;
    }
    
    /// <summary>
    /// Builds one chunk from the reader and stores it under key A_1 in the current list.
    /// </summary>
    private void ReadItem(BinaryReader A_0, int A_1, int A_2)
    {
        TextChunk item = new TextChunk(A_0);
        this.currentItems[A_1] = item;
    }
    private void LoadSubdocument(WordSubdocument A_0, int A_1, int A_2)
    {
        this.currentItems = new SortedItemList<int, TextChunk>();
        this.subdocuments[A_0] = this.currentItems;
        this.reader.BaseStream.Position = (long)A_1;
        sprᷤ.ᜀ(this.reader, A_2, this.FormatVersion, new ItemReadCallback(this.ReadItem));
    }
    /// <summary>
    /// Writes every key in index order, then endPosition, then each chunk through its ᜀ(stream).
    /// The key table therefore holds one value more than there are chunks.
    /// </summary>
    private void WriteItems(SortedItemList<int, TextChunk> A_0)
    {
        for (int i = 0; i < A_0.Count; i++)
        {
            BinaryStreamHelper.ᜁ(this.stream, A_0.GetKey(i));
        }
        BinaryStreamHelper.ᜁ(this.stream, this.endPosition);
        foreach (int key in A_0.Keys)
        {
            A_0[key].ᜀ(this.stream);
        }
    }
}
