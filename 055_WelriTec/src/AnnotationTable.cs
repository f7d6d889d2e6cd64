/*
 * Keeps a document's annotations together with their author names and the start and end ranges
 * that tie each one to text. Reading goes through ᜀ(stream, fib): the base class reads first, then
 * the author list is read, and then AnnotationBookmarkTable is built from the same reader. Writing
 * through ᜁ(stream, fib) follows the same order and records each block's offset and length in the
 * fib. Annotations sit in cga, and their positions are read from cfz at the same index. An
 * annotation's tag links it to a range in the bookmark table, and a tag of -1 means it has no
 * range.
 */
using System;
using System.Collections.Generic;
using System.IO;

[System.CLSCompliant(false)]
internal class AnnotationTable: bg {
    private List<string> authors;

    private AnnotationBookmarkTable bookmarks;

    /// <summary>
    /// Holds the last annotation returned by GetAnnotation, so repeated lookups of one index skip
    /// the list.
    /// </summary>
    private sprἺ cachedAnnotation;

    private int cachedIndex = -1;

    internal AnnotationTable(Stream stream, sprᡃ fib) : base(stream, fib) {
    }

    internal AnnotationTable() {
        bookmarks = new AnnotationBookmarkTable();
    }

    internal override void ᜀ(Stream stream, sprᡃ fib) {
        base.ᜀ(stream, fib);
        ReadAuthors(fib.ᜬ(), fib.ᝨ());
        bookmarks = new AnnotationBookmarkTable(cgc, fib);
    }

    internal override void ᜁ(Stream stream, sprᡃ fib) {
        base.ᜁ(stream, fib);
        WriteAuthors();
        bookmarks.Write(cgd, fib);
    }

    /// <summary>
    /// Adds the annotation first, then stores its range under its tag. An annotation whose tag is
    /// -1 gets no range.
    /// </summary>
    internal void AddAnnotation(sprἺ annotation, int position, int start, int end) {
        AddAnnotation(annotation, position);
        int tag = annotation.ᜁ();
        if (tag != -1) {
            bookmarks.Add(tag, new AnnotationRange(start, end));
        }
    }

    internal void AddAnnotation(sprἺ annotation, int position) {
        cga.Add(annotation);
        ᜋ(position);
    }

    /// <summary>
    /// Merges duplicate names. If authors is [A, B], adding "B" returns 1 and adding "C" appends it
    /// and returns 2.
    /// </summary>
    internal int AddAuthor(string name) {
        int result = authors.IndexOf(name);
        if (result == -1) {
            result = authors.Count;
            authors.Add(name);
        }
        return result;
    }

    /// <summary>
    /// An index at or past Count leaves the cache as it is and returns whatever was cached, which
    /// is null before the first successful lookup.
    /// </summary>
    internal sprἺ GetAnnotation(int index) {
        if (index != cachedIndex && index < cga.Count) {
            cachedAnnotation = cga[index];
            cachedIndex = index;
        }
        return cachedAnnotation;
    }

    /// <summary>
    /// Returns an empty string if there is no annotation or if its author index is past the end of
    /// the author list.
    /// </summary>
    internal string GetAuthor(int index) {
        sprἺ annotation = GetAnnotation(index);
        if (annotation == null) {
            return "";
        }
        if (annotation.ᜄ() >= authors.Count) {
            return "";
        }
        return authors[(int)annotation.ᜄ()].ToString();
    }

    /// <summary>
    /// Gives the distance back from the annotation's position to its range start. For position 120
    /// and start 100 this returns 20. A tag of -1 or an unknown tag gives 0.
    /// </summary>
    internal int GetStartOffset(int index) {
        sprἺ annotation = GetAnnotation(index);
        if (annotation.ᜁ() == -1) {
            return 0;
        }
        AnnotationRange range = bookmarks[annotation.ᜁ()];
        if (range == null) {
            return 0;
        }
        return cfz[index] - range.Start;
    }

    /// <summary>
    /// Mirrors GetStartOffset on the other side: for end 150 and position 120 this returns 30.
    /// </summary>
    internal int GetEndOffset(int index) {
        sprἺ annotation = GetAnnotation(index);
        if (annotation.ᜁ() == -1) {
            return 0;
        }
        AnnotationRange range = bookmarks[annotation.ᜁ()];
        if (range == null) {
            return 0;
        }
        return range.End - cfz[index];
    }

    internal int GetPosition(int index) {
        return cfz[index];
    }

    /// <summary>
    /// Each entry is an Int16 character count followed by that many UTF-16 characters, so a count
    /// of 3 reads 6 bytes. Reading stops at a zero count or when the stream reaches offset +
    /// length.
    /// </summary>
    private void ReadAuthors(int offset, int length) {
        if (length <= 0) {
            return;
        }
        cgc.BaseStream.Position = offset;
        int num = cgc.ReadInt16();
        while (num != 0) {
            string text = System.Text.Encoding.Unicode.GetString(cgc.ReadBytes(num * 2));
            AddAuthor(text);
            num = cgc.BaseStream.Position != offset + length ? cgc.ReadInt16() : 0;
        }
    }

    private void WriteAuthors() {
        if (authors.Count <= 0) {
            return;
        }
        // The start is recorded before anything is written, so that the final position minus that
        // start gives the block's length.
        cfx.kem((int)cgd.BaseStream.Position);
        int count = authors.Count;
        for (int num = 0; num < count; num++) {
            string text = authors[num];
            // text.Length counts UTF-16 code units, which matches the two bytes per unit that
            // GetBytes writes and ReadAuthors expects.
            cgd.Write((short)text.Length);
            cgd.Write(System.Text.Encoding.Unicode.GetBytes(text));
        }
        cfx.ᝠ((int)(cgd.BaseStream.Position - cfx.ᜬ()));
    }

    protected override void ᜅ() {
        base.ᜅ();
        // Creates the author list that AddAuthor, ReadAuthors and WriteAuthors all depend on.
        authors = new List<string>();
    }

    protected override void ᜀ() {
        int num = cfx.ᝀ();
        if (num <= 0) {
            return;
        }
        cgc.BaseStream.Position = cfx.kdv();
        // The block length is in bytes and each entry takes four, so 40 bytes gives 10 entries.
        int num2 = num / 4;
        ᜅ(num2);
    }

    protected override void ᜁ() {
        int num = cfx.ឳ();
        if (num <= 0) {
            return;
        }
        cgc.BaseStream.Position = cfx.ᜫ();
        ᜁ(num, 30);
        base.ᜁ();
    }

    protected override void ᜀ(BinaryReader reader, int A_1, int A_2) {
        // Stops quietly at the end of the stream instead of reading a partial record.
        if (reader.BaseStream.Position >= reader.BaseStream.Length) {
            return;
        }
        base.ᜀ(reader, A_1, A_2);
        cga.Add(new sprἺ(reader));
    }

    protected override void ᜃ() {
        cfx.ᜌ((int)cgd.BaseStream.Position);
        ᜇ(cgi);
        int count = cga.Count;
        for (int num = 0; num < count; num++) {
            sprἺ annotation = cga[num];
            annotation.ᜀ(cgd);
        }
        cfx.ᜟ((int)(cgd.BaseStream.Position - cfx.ᜫ()));
    }

    protected override void ᜂ() {
        // Skipped when cfy is empty, so no offset or length is recorded for this block.
        if (cfy.Count <= 0) {
            return;
        }
        cfx.ᜄ((int)cgd.BaseStream.Position);
        ᜆ();
        cfx.ᝤ((int)(cgd.BaseStream.Position - cfx.kdv()));
    }

    internal class AnnotationRange {
        private int start = -1;

        private int end = -1;

        internal int Start {
            get {
                return start;
            }
            set {
                start = value;
            }
        }

        internal int End {
            get {
                return end;
            }
            set {
                end = value;
            }
        }

        internal AnnotationRange(int start, int end) {
            this.end = end;
            this.start = start;
        }
    }

    /// <summary>
    /// Keeps tags and ranges as parallel lists, so the tag at index i belongs to the range at index
    /// i.
    /// </summary>
    internal class AnnotationBookmarkTable {
        private List<int> tags = new List<int>();

        private sprᴬ      ranges;

        private int       count;

        internal AnnotationBookmarkTable(BinaryReader reader, sprᡃ fib) {
            Read(reader, fib);
        }

        internal AnnotationBookmarkTable() {
            ranges = new sprᴬ();
        }

        internal AnnotationRange this[int tag] {
            get {
                if (tags.Contains(tag)) {
                    int index = tags.IndexOf(tag);
                    // Builds a new AnnotationRange on each call, so changing the result does not
                    // change the table.
                    return new AnnotationRange(ranges.ᜁ(index), ranges.ᜀ(index));
                }
                return null;
            }
        }

        internal void Read(BinaryReader reader, sprᡃ fib) {
            ReadTags(reader, fib.ᜉ(), fib.ᜇ());
            ranges = new sprᴬ();
            // With no tags, an empty range set is kept, so Add and Write still work.
            if (count > 0) {
                ranges = new sprᴬ(reader.BaseStream, count, fib.ឤ(), fib.kfl(), fib.kfm(), fib.kfn());
            }
        }

        internal void Add(int tag, AnnotationRange range) {
            tags.Add(tag);
            ranges.ᜅ(range.Start);
            // The end is set on the last entry, which is the one just appended by the line above.
            ranges.ᜃ(ranges.ᜁ() - 1, range.End);
        }

        internal void Write(BinaryWriter writer, sprᡃ fib) {
            if (ranges.ᜁ() == 0) {
                return;
            }
            int num3 = ranges.ᜁ();
            int[] array  = new int[num3];
            int[] array2 = new int[num3];
            for (int num = 0; num < ranges.ᜁ(); num++) {
                array[num] = ranges.ᜁ(num);
                array2[num] = tags[num];
            }
            // Sorts the start positions in ascending order and moves each tag along with its
            // start.
            Array.Sort(array, array2, new PositionComparer());
            fib.ᜢ((int)writer.BaseStream.Position);
            WriteNames(writer, array2);
            fib.ក((int)(writer.BaseStream.Position - fib.ᜉ()));
            int num2 = fib.kdc() + 2;
            fib.kdk((int)writer.BaseStream.Position);
            // The final argument is written as a trailing value after all the starts.
            WriteStarts(writer, array, array2, num2);
            fib.ᝮ((int)(writer.BaseStream.Position - fib.ឤ()));
            fib.ដ((int)writer.BaseStream.Position);
            WriteEnds(writer, num2);
            fib.ken((int)(writer.BaseStream.Position - fib.kfm()));
        }

        /// <summary>
        /// The layout skips two bytes, reads an Int16 count, skips another Int16, and then reads
        /// 12-byte entries, keeping only each entry's middle Int32 as the tag.
        /// </summary>
        private void ReadTags(BinaryReader reader, int offset, int length) {
            if (length <= 0) {
                return;
            }
            reader.BaseStream.Position = offset + 2;
            count = reader.ReadInt16();
            reader.ReadInt16();
            for (int num = 0; num < count; num++) {
                reader.ReadInt32();
                tags.Add(reader.ReadInt32());
                reader.ReadInt32();
            }
        }

        /// <summary>
        /// Writes the same layout that ReadTags reads back: a three-Int16 header, then three Int32s
        /// per tag with the tag in the middle.
        /// </summary>
        private void WriteNames(BinaryWriter writer, int[] tagValues) {
            writer.Write((short)-1);
            writer.Write((short)ranges.ᜁ());
            writer.Write((short)10);
            int num = 0;
            while (num < tagValues.Length) {
                writer.Write(16777216);
                writer.Write(tagValues[num]);
                writer.Write(-1);
                num++;
            }
        }

        /// <summary>
        /// After the sorted starts and the trailing value, writes each sorted tag's index in tags.
        /// With tags [7, 3] and starts [50, 10], the sorted starts are [10, 50] and the written
        /// indices are [1, 0].
        /// </summary>
        private void WriteStarts(BinaryWriter writer, int[] starts, int[] tagValues, int lastPosition) {
            int[] array = new int[starts.Length];
            for (int num = 0; num < starts.Length; num++) {
                array[num] = tags.IndexOf(tagValues[num]);
                writer.Write(starts[num]);
            }
            writer.Write(lastPosition);
            for (int num2 = 0; num2 < starts.Length; num2++) {
                writer.Write(array[num2]);
            }
        }

        private void WriteEnds(BinaryWriter writer, int lastPosition) {
            for (int num = 0; num < ranges.ᜁ(); num++) {
                writer.Write(ranges.ᜀ(num));
            }
            writer.Write(lastPosition);
        }

        /// <summary>
        /// Orders boxed ints in ascending order for Array.Sort.
        /// </summary>
        internal class PositionComparer: System.Collections.IComparer {
            public int Compare(object x, object y) {
                int num = (int)x;
                int num2 = (int)y;
                if (num > num2) {
                    return 1;
                }
                if (num == num2) {
                    return 0;
                }
                return -1;
            }
        }
    }
}
