/*
 * Parses, rewrites and serializes a table made of a nine-value header, led by a Mode value. In
 * Mode 131072 only, the header is followed by a list of codes and then by length-prefixed ASCII
 * strings that some codes refer to. The constructor reads this from a BinaryInput, and the
 * override writes the same layout to a ByteWriter. Read must follow the constructor, because Remap
 * uses the codes and strings it loaded. Any Mode other than 65536, 131072 and 196608, including
 * MarkerThree, throws.
 */
using System;

internal class StringTable : ContentSerializer
{
    internal const int MarkerOne = 65536;
    internal const int MarkerTwo = 131072;
    internal const int MarkerThree = 151552;
    internal const int MarkerFour = 196608;
    /// <summary>
    /// Codes from this value up to 32767 index Strings at code minus 258; other codes carry no
    /// string.
    /// </summary>
    const int StandardNameCount = 258;


    internal int[] Codes;
    internal int Offset;
    internal int Flags;
    internal int Tail;
    internal int MaxCode;
    internal int Position;
    internal int Length;
    internal System.Collections.ArrayList Strings;		// of string
    internal int CodeCount;
    internal short MajorVersion;
    internal short MinorVersion;
    internal int Mode;

    internal StringTable(BinaryInput input)
    {
        Mode = input.abrn();
        Flags = input.abrn();
        MajorVersion = input.abrq();
        MinorVersion = input.abrq();
        Offset = input.abrn();
        Length = input.abrn();
        MaxCode = input.abrn();
        Position = input.abrn();
        Tail = input.abrn();

        ushort sval;

        switch (Mode)
        {
            case MarkerOne: break;
            case 131072:
                // Codes keeps every code, including ones above 32767, but only codes up to 32767
                // can raise t and so the number of strings read.
                CodeCount = input.abrr();
                Codes = new int[CodeCount];
                int t = 0, n = 0;
                while (n < Codes.Length)
                {
                    sval = input.abrr();
                    Codes[n] = sval;
                    if (sval <= 32767) t = Math.Max((int)sval, t);
                    n++;
                }
                // Example: codes {0, 258, 260, 40000} give t = 260 and tc = 3, so three strings
                // are read. Any t below 257 makes tc negative.
                int tc = t - 258 + 1;
                // tc can be negative if t is zero.
                if (tc < 0) tc = 0;
                int tcount = tc;
                // In this mode Strings is always created, possibly empty. In the other modes Codes
                // and Strings stay null, and no write path touches them.
                Strings = new System.Collections.ArrayList(tcount);

                // tcount can be zero.
                for (int s = 0; s < tcount; s++)
                    Strings.Add(ReadString(input));
                break;
            case 196608:
                // no more datafields.
                break;

            default:
                throw new System.InvalidOperationException("Wrong string table class algorithm.");
        }
    }

    /// <summary>
    /// Writes the header in the same order the constructor read it. CodeCount is written rather
    /// than Codes.Length, so the two must agree for the output to read back; the constructor and
    /// Remap both keep them equal.
    /// </summary>
    internal override void __nef2d127de37b942baad06145(ByteWriter writer)
    {
        writer.abri(Mode);
        writer.abri(Flags);
        writer.abrj(MajorVersion);
        writer.abrj(MinorVersion);
        writer.abri(Offset);
        writer.abri(Length);
        writer.abri(MaxCode);
        writer.abri(Position);
        writer.abri(Tail);

        switch (Mode)
        {
            case MarkerOne: break;
            case 131072:
                writer.abrj(CodeCount);
                int[] fc = Codes;
                int n = 0;
                while (n < fc.Length)
                {
                    int data = fc[n];
                    writer.abrj(data);
                    n++;
                }
                int i = 0;
                while (i < Strings.Count)
                {
                    WriteString((string)Strings[i], writer);
                    i++;
                }
                break;

            case 196608:
                // no more datafields.
                break;

            default:
                throw new System.InvalidOperationException("Wrong string table class algorithm.");
        }
    }

    internal void Read(AttributeList attributes)
    {
        // These values are cleared before Mode is checked, so even an unknown Mode leaves them at
        // zero when it throws.
        Length = 0;
        MaxCode = 0;
        Position = 0;
        Tail = 0;

        switch (Mode)
        {
            case MarkerOne: break;
            case 131072:
                this.Remap(attributes);
                break;
            case 196608:
                break;

            default:
                throw new System.InvalidOperationException("Wrong string table class algorithm.");
        }
    }

    private void Remap(AttributeList attributes)
    {
        // The new array is indexed by altx(n), so each such value must be below altq(). Slots that
        // no entry targets stay zero.
        int[] dt = new int[attributes.altq()];
        System.Collections.ArrayList vt = new System.Collections.ArrayList();
        int n = 0;

        while (n < attributes.altq())
        {
            int clidx = attributes.alto(n);
            int v = (int)attributes.altx(n);

            // This reads the old Codes. Codes and Strings are replaced only after the loop, so
            // every lookup here still sees the loaded values.
            int level = Codes[clidx];
            if (level >= StandardNameCount && level <= 32767)
            {
                // Strings are appended in entry order and renumbered from 258. If the first
                // referencing entry held old code 260, its string moves to vt[0] and gets code
                // 258. Two entries sharing an old code each add a copy.
                string si = (string)Strings[level - StandardNameCount];
                int nidx = vt.Add(si);
                dt[v] = (ushort)(nidx + StandardNameCount);
            }
            else
            {
                dt[v] = (ushort)level;
            }

            n++;
        }

        CodeCount = (ushort)attributes.altq();
        Codes = dt;
        Strings = vt;
    }

    private static string ReadString(BinaryInput input)
    {
        // Each string is a length read by abru followed by that many bytes. ASCII decoding turns
        // bytes above 127 into '?'.
        int l = input.abru();
        byte[] b = input.abrq(l);
        System.Text.Encoding nen = System.Text.Encoding.ASCII;
        return nen.GetString(b);
    }

    private static void WriteString(string value, ByteWriter writer)
    {
        // The length is written as a single byte, so more than 255 characters cannot fit. ASCII
        // encoding gives one byte per character and replaces non-ASCII characters with '?'.
        if (value.Length > 255) throw new System.InvalidOperationException("String too big.");

        System.Text.Encoding nen = System.Text.Encoding.ASCII;
        byte[] b = nen.GetBytes(value);
        writer.abrh((byte)b.Length);
        writer.abrh(b, 0, b.Length);
    }
}
