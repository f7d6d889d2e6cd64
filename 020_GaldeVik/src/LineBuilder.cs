/*
 * Takes one row of bar widths from the document, finds the longest run of near-equal widths, and
 * turns the widths between the run's entries into a character string held in a BarcodeItem.
 * BuildTextLines calls BuildLines. BuildLines splits the widths into odd and even positions,
 * smooths each half and groups it into Segment runs. It then picks the longest run and checks the
 * widths around it against settings before building the item.
 */
using System;
using System.Collections.Generic;

internal class LineBuilder {
    /// <summary>
    /// BuildLines may return null; this wrapper turns a null or empty result into an empty
    /// PathBuilderList.
    /// </summary>
    internal static PathBuilderList BuildTextLines(Document2 document, spr៌ settings) {
        PathBuilderList result = new PathBuilderList();
        PathBuilderList lines = BuildLines(document, settings);
        if (lines != null && lines.Count > 0) {
            result.AddRange(lines);
        }
        return result;
    }

    private static PathBuilderList BuildLines(Document2 document, spr៌ settings) {
        int key = 6;
        PathBuilderList result = new PathBuilderList();
        int rowIndex = document.ᜃ();
        sprᤸ widths = document.ᜀ(rowIndex);
        if (widths.Count < settings.ᜆ()) {
            return null;
        }

        SegmentCollection firstPass = new SegmentCollection();
        SegmentCollection secondPass = new SegmentCollection();
        // Pass 1 reads indices 1, 3, 5, … and pass 2 reads indices 2, 4, 6, …, and neither reads
        // the last width; if either pass gets fewer than two values, the whole call returns null.
        for (int offset = 1; offset <= 2; offset++) {
            IndexedValueCollection values = new IndexedValueCollection();
            for (int i = offset; i < widths.Count - 1; i += 2) {
                values.Add(new IndexedValue(i, widths.ᜀ(i)));
            }
            if (values.Count < 2) {
                return null;
            }

            // Smoothing works in place, so a changed value feeds the next comparison: 10, 11, 10
            // turns the middle into 10, and the first and last values are never changed.
            for (int i = 1; i < values.Count - 1; i++) {
                IndexedValue previous = values[i - 1];
                IndexedValue current = values[i];
                IndexedValue next = values[i + 1];
                if (Math.Abs(current.Value - previous.Value) <= 1 && Math.Abs(previous.Value - next.Value) <= 1) {
                    current.Value = previous.Value;
                }
            }

            SegmentCollection target = offset == 1 ? firstPass : secondPass;
            int runValue = -1;
            int runFirst = -1;
            int runLast = -1;
            int runCount = -1;
            // If the last item arrives while the run has two or more entries, it joins the run
            // whatever its value and the run is added; any other run still open at the end is not
            // added. Example: values 4, 4, 4, 9 at indices 1, 3, 5, 7 give Segment(4, 1, 7, 4).
            for (int i = 0; i < values.Count; i++) {
                int itemValue = values[i].Value;
                if (runValue == -1) {
                    runValue = itemValue;
                    runFirst = values[i].Index;
                    runLast = values[i].Index;
                    runCount = 1;
                    continue;
                }
                bool closesAtEnd = i == values.Count - 1 && runCount >= 2;
                if (runValue == itemValue && !closesAtEnd) {
                    runLast = values[i].Index;
                    runCount++;
                    continue;
                }
                if (closesAtEnd) {
                    runLast = values[i].Index;
                    runCount++;
                }
                target.Add(new Segment(runValue, runFirst, runLast, runCount));
                runValue = itemValue;
                runFirst = values[i].Index;
                runLast = values[i].Index;
                runCount = 1;
            }
        }

        // Even-pass runs come after odd-pass runs, so when two runs have the same Length, the
        // strict comparison below keeps the first odd-pass run.
        foreach (Segment segment in secondPass) {
            firstPass.Add(segment);
        }

        int longest = -1;
        Segment best = null;
        foreach (Segment segment in firstPass) {
            if (segment.Length > longest) {
                longest = segment.Length;
                best = segment;
            }
        }
        if (best == null) {
            return null;
        }

        // best.End is the run's first index and best.Width its last, so a run over indices 1..7
        // gives bars from indices 0, 2, 4, 6, 8.
        sprᤸ bars = new sprᤸ();
        for (int i = best.End - 1; i <= best.Width + 1; i += 2) {
            bars.Add(widths.ᜀ(i));
        }
        if (bars.Count < settings.ᜀ() || bars.Count > settings.ᜁ()) {
            return null;
        }

        string text = "";
        int narrowWidth = bars.ᜃ();
        int widestWidth = bars.ᜀ();
        // When no width exists two places beyond each end of the run and settings.ᜂ() is positive,
        // the row is rejected.
        bool insideRow = best.End - 2 >= 0 && best.Width + 2 < widths.Count;
        if (!insideRow && settings.ᜂ() > 0) {
            return null;
        }
        if (!settings.ᜀ(widths.ᜀ(best.End - 2), widths.ᜀ(best.Width + 2), narrowWidth)) {
            return null;
        }

        // With narrowWidth 2 and widestWidth 6, bars of 4 or more get the first symbol and the
        // rest get the second. Otherwise every bar gets one symbol, chosen by the width at
        // best.End.
        if (widestWidth > narrowWidth * 2) {
            foreach (int bar in bars) {
                text += bar >= narrowWidth * 2 ? GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("⭻", key) : GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("㉻", key);
            }
        } else {
            bool isWide = widths.ᜀ(best.End) < narrowWidth;
            foreach (int bar in bars) {
                text += isWide ? GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("⭻", key) : GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("㉻", key);
            }
        }

        if (text.Length == 0) {
            return null;
        }

        BarcodeItem item = new BarcodeItem(text.ToCharArray(), best.End - 1, best.Width + 1, '\0', '\0', settings.ᜃ());
        item.Scale(100f);
        result.Add(item);
        return result;
    }

    public LineBuilder() {
    }

    /// <summary>
    /// The constructor is called with a run: Start gets the run's value, End its first index, Width
    /// its last index and Length its entry count.
    /// </summary>
    private class Segment {
        public int Start;
        public int End;
        public int Width;
        public int Length;

        public Segment(int start, int end, int width, int length) {
            Start = start;
            End = end;
            this.Width = width;
            this.Length = length;
        }
    }

    private class SegmentCollection : List<Segment> {
        internal SegmentCollection() {
        }

        internal SegmentCollection(int capacity) : base(capacity) {
        }

        internal new Segment this[int index] {
            get { return base[index]; }
            set { base[index] = ToSegment(value); }
        }

        private Segment ToSegment(object item) {
            return (Segment)item;
        }
    }

    private class IndexedValue {
        public int Index;
        public int Value;

        public IndexedValue(int index, int value) {
            Index = index;
            Value = value;
        }
    }

    private class IndexedValueCollection : List<IndexedValue> {
        internal IndexedValueCollection() {
        }

        internal IndexedValueCollection(int capacity) : base(capacity) {
        }

        internal new IndexedValue this[int index] {
            get { return base[index]; }
            set { base[index] = ToIndexedValue(value); }
        }

        private IndexedValue ToIndexedValue(object item) {
            return (IndexedValue)item;
        }
    }
}
