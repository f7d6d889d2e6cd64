internal partial class SegmentTable2 : Record2 {

    public SegmentTable2(int A_0, int A_1, CharacterSet A_2, int A_3) : base(A_0, A_1, FilterCodes(A_2)) {
        aire = A_3;
	}


	public int Depth() { return aire; }
	
    /// <summary>
    /// Copies entries in order and stops at the first code for which CharCodeMapper.aerl is true,
    /// so that entry and all later ones are dropped.
    /// </summary>
    private static CharacterSet FilterCodes(CharacterSet A_0) {
        CharacterSet a = new CharacterSet();
        for (int b = 0; b < A_0.alca(); b++) {
            int c = A_0.alcg(b);
            if (CharCodeMapper.aerl(c)) {
                return a;
            }
            a.alby(c, A_0.alcd(b));
        }
        return a;
    }

    public static SegmentTable2 ReadTable(ByteReader2 A_0, TableHeader A_1) {
        CharacterSet a = new CharacterSet();

        // Header values are read in the same order WriteTo emits them: the value b marks the
        // table's end relative to its start, c becomes the depth, d is twice the segment count,
        // and three further values are skipped.
        A_0.aazu().Position = A_1.asqa();

        A_0.aazz();
        int b = A_0.aazz();
        int c = A_0.aazz();
        int d = A_0.aazz();
        A_0.aazz();
        A_0.aazz();
        A_0.aazz();

        // A negative count is clamped to zero. For example, d = 8 gives four segments and four
        // entries in each of f, g, h and i.
        int e = System.Math.Max(d / 2, 0);
        int[] f = ReadValues(A_0, e);
        A_0.aazz();
        int[] g = ReadValues(A_0, e);
        int[] h = ReadSignedValues(A_0, e);
        int[] i = ReadValues(A_0, e);

        int l = ((int)A_1.asqa()) + b;
        // The values left between the current position and the computed end fill o; when l + 4 is
        // within the stream length, two extra values are read.
        int m = l - ((int)A_0.aazu().Position);
        int n = m / 2;
        if (l + 4 <= A_0.aazu().Length) {
            n += 2;
        }
        if (n < 0) {
            n = 0;
        }

        int[] o = ReadValues(A_0, n);
        for (int p = 0; p < e; p++) {
            for (int r = g[p]; r <= f[p]; r++) {
                int w;
                // Code 65535 always maps to 0 regardless of its segment.
                if (r == 65535) {
                    w = 0;
                }
                else if (i[p] == 0) {
                    // With a zero offset, the value is the code plus the signed delta, wrapped to
                    // 16 bits.
                    w = (r + h[p]) & 65535;
                    if (w == 65535) {
                        w = 0;
                    }
                }
                else if (i[p] == 65535) {
                    w = 0;
                }
                else {
                    int s = r - g[p];
                    int u = i[p] / 2;
                    // The offset counts from the position of i[p] inside its own array, so e - p
                    // is subtracted to rebase it onto o. For example, with e = 4, p = 1, i[p] = 8
                    // and r - g[p] = 2: v = 4 + 2 - 4 + 1 = 3. An out-of-range index gives 0, and
                    // a nonzero looked-up value receives the delta.
                    int v = (u + s) - e + p;
                    w = (v >= 0 && v < o.Length) ? o[v] : 0;
                    if (w != 0) {
                        w = (w + h[p]) & 65535;
                    }
                }
                a.alcd(r, w);
            }
        }

        return new SegmentTable2(A_1.aspx(), A_1.aspy(), a, c);
    }

    static int[] ReadValues(ByteReader2 A_0, int A_1) {
        int[] a = new int[A_1];
        for (int b = 0; b < A_1; b++) {
            a[b] = A_0.aazz();
        }
        return a;
    }

    static int[] ReadSignedValues(ByteReader2 A_0, int A_1) {
        int[] a = new int[A_1];
        for (int b = 0; b < A_1; b++) {
            a[b] = A_0.aazy();
        }
        return a;
    }

    public override void WriteTo(OutputWriter A_0) {
        A_0.aazr(0x0004);

        // A 65535 entry is appended when it is missing, so e is at least 1 even for an empty set.
        bool b = !Owner().alch(65535);

        int e = Owner().alca() + (b ? 1 : 0);
        int f = e * 2;
        // g is twice the largest power of two not exceeding e. For example, e = 5 gives 2 << 2 =
        // 8, h = log2(4) = 2 and l = 10 - 8 = 2.
        int g = 2 << (int)System.Math.Floor(System.Math.Log(e) / System.Math.Log(2));
        int h = (int)(System.Math.Log(g / 2) / System.Math.Log(2));
        int l = (2 * e) - g;

        int[] m = new int[e];
        int[] n = new int[e];
        int[] o = new int[e];
        int[] p = new int[e];

        int[] r = new int[0];

        int s = 0;
        for (int t = 0; t < Owner().alca(); t++) {
            int u = Owner().alcg(t);
            int v = (int)Owner().alcd(t);

            // Each code becomes its own one-code segment with a zero offset, so the reader's delta
            // branch reproduces (code + delta) & 65535 as the stored value.
            m[s] = u;
            n[s] = u;
            o[s] = v - u;
            s++;
        }

        if (b) {
            m[e - 1] = 0xFFFF;
            n[e - 1] = 0xFFFF;
            o[e - 1] = -0xFFFF;
        }

        // The total is 16 for the eight fixed values plus four arrays of e two-byte values (f *
        // 4); r is empty, so it adds nothing.
        int w = 16 + (f * 4) + (r.Length * 2);
        A_0.aazr(w);
        A_0.aazr(aire);
        A_0.aazr(f);
        A_0.aazr(g);
        A_0.aazr(h);
        A_0.aazr(l);
        WriteValues(m, A_0);
        // A zero separates the first two arrays, matching the value the reader skips between them.
        A_0.aazr(0);
        WriteValues(n, A_0);
        WriteValues(o, A_0);
        WriteValues(p, A_0);
        WriteValues(r, A_0);
    }

    static void WriteValues(int[] A_0, OutputWriter A_1) {
        int[] a = A_0;
        for (int b = 0, c = a.Length; b < c; b++) {
            int d = a[b];
            A_1.aazr(d);
        }
    }

}
