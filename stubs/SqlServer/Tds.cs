// Stands in for SQL Server: the TDS 7.4 wire format (packets, tokens, data types) that
// System.Data.SqlClient speaks, for the types 002_ActualizadorDB and 005_obdazoidad read and send.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServer
{
    enum ColType { Int, BigInt, SmallInt, TinyInt, Bit, Float, Decimal, NVarChar, DateTime, VarBinary }

    class Column
    {
        public string Name;
        public ColType Type;
        public byte Precision = 18, Scale;
        public bool Max;
    }

    /// <summary>Reads whole client messages and writes server messages split into packets.</summary>
    class TdsStream
    {
        readonly NetworkStream net;
        public int PacketSize = 4096;
        public TdsStream(NetworkStream n) { net = n; }

        /// <summary>Returns the message type, or -1 when the client has gone. Reset is set when the
        /// client asks for the connection to be reset (a pooled connection opened again).</summary>
        public int Read(out byte[] payload, out bool reset)
        {
            var ms = new MemoryStream();
            int type = -1; reset = false; payload = null;
            var head = new byte[8];
            while (true)
            {
                if (!Fill(head, 8)) return -1;
                type = head[0];
                if ((head[1] & 0x08) != 0) reset = true;
                int len = (head[2] << 8) | head[3];
                var body = new byte[len - 8];
                if (!Fill(body, body.Length)) return -1;
                ms.Write(body, 0, body.Length);
                if ((head[1] & 0x01) != 0) break;
            }
            payload = ms.ToArray();
            return type;
        }

        bool Fill(byte[] b, int n)
        {
            int got = 0;
            while (got < n) { int r = net.Read(b, got, n - got); if (r <= 0) return false; got += r; }
            return true;
        }

        public void Write(byte type, byte[] data)
        {
            int max = PacketSize - 8, off = 0;
            byte id = 1;
            do
            {
                int n = Math.Min(max, data.Length - off);
                var p = new byte[n + 8];
                p[0] = type; p[1] = (byte)(off + n >= data.Length ? 1 : 0);
                p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8); p[6] = id++;
                Buffer.BlockCopy(data, off, p, 8, n);
                net.Write(p, 0, p.Length);
                off += n;
            } while (off < data.Length);
        }
    }

    /// <summary>Builds the token stream of one answer.</summary>
    class TokenWriter
    {
        public readonly MemoryStream Ms = new MemoryStream();
        readonly BinaryWriter w;
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // Latin1_General CI_AS
        public const ushort DoneMore = 1, DoneError = 2, DoneCount = 0x10, DoneAttn = 0x20;
        public TokenWriter() { w = new BinaryWriter(Ms, Encoding.Unicode); }

        void BVarChar(string s) { s ??= ""; w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }
        void UsVarChar(string s) { s ??= ""; w.Write((ushort)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

        /// <summary>Writes a token whose body is prefixed by its length in a USHORT.</summary>
        void Sized(byte token, Action<BinaryWriter> body)
        {
            var ms = new MemoryStream(); var bw = new BinaryWriter(ms, Encoding.Unicode);
            body(bw); bw.Flush();
            w.Write(token); w.Write((ushort)ms.Length); w.Write(ms.ToArray());
        }

        public void EnvChange(byte type, string nv, string ov) => Sized(0xE3, b =>
        {
            b.Write(type);
            b.Write((byte)nv.Length); b.Write(Encoding.Unicode.GetBytes(nv));
            b.Write((byte)ov.Length); b.Write(Encoding.Unicode.GetBytes(ov));
        });

        public void EnvChangeBytes(byte type, byte[] nv, byte[] ov) => Sized(0xE3, b =>
        {
            b.Write(type); b.Write((byte)nv.Length); b.Write(nv); b.Write((byte)ov.Length); b.Write(ov);
        });

        public void Message(bool error, int number, byte state, byte cls, string text, string proc = "", int line = 1) =>
            Sized(error ? (byte)0xAA : (byte)0xAB, b =>
            {
                b.Write(number); b.Write(state); b.Write(cls);
                b.Write((ushort)text.Length); b.Write(Encoding.Unicode.GetBytes(text));
                b.Write((byte)9); b.Write(Encoding.Unicode.GetBytes("SQLSERVER"));
                b.Write((byte)proc.Length); b.Write(Encoding.Unicode.GetBytes(proc));
                b.Write(line);
            });

        public void LoginAck() => Sized(0xAD, b =>
        {
            b.Write((byte)1); b.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            const string prog = "Microsoft SQL Server";
            b.Write((byte)prog.Length); b.Write(Encoding.Unicode.GetBytes(prog));
            b.Write(new byte[] { 15, 0, 0x10, 0x00 });
        });

        public void Done(byte token, ushort status, ushort cmd, long count)
        {
            w.Write(token); w.Write(status); w.Write(cmd); w.Write(count);
        }

        public void ReturnStatus(int v) { w.Write((byte)0x79); w.Write(v); }

        public void ColMetadata(List<Column> cols)
        {
            w.Write((byte)0x81); w.Write((ushort)cols.Count);
            foreach (var c in cols)
            {
                w.Write(0); w.Write((ushort)0x0001);
                switch (c.Type)
                {
                    case ColType.Int: w.Write((byte)0x26); w.Write((byte)4); break;
                    case ColType.BigInt: w.Write((byte)0x26); w.Write((byte)8); break;
                    case ColType.SmallInt: w.Write((byte)0x26); w.Write((byte)2); break;
                    case ColType.TinyInt: w.Write((byte)0x26); w.Write((byte)1); break;
                    case ColType.Bit: w.Write((byte)0x68); w.Write((byte)1); break;
                    case ColType.Float: w.Write((byte)0x6D); w.Write((byte)8); break;
                    case ColType.Decimal: w.Write((byte)0x6A); w.Write((byte)17); w.Write(c.Precision); w.Write(c.Scale); break;
                    case ColType.DateTime: w.Write((byte)0x6F); w.Write((byte)8); break;
                    case ColType.NVarChar: w.Write((byte)0xE7); w.Write(c.Max ? (ushort)0xFFFF : (ushort)8000); w.Write(Collation); break;
                    case ColType.VarBinary: w.Write((byte)0xA5); w.Write(c.Max ? (ushort)0xFFFF : (ushort)8000); break;
                }
                BVarChar(c.Name);
            }
        }

        public void Row(List<Column> cols, object[] row)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < cols.Count; i++) Value(cols[i], row[i]);
        }

        void Value(Column c, object v)
        {
            bool nul = v == null || v is DBNull;
            switch (c.Type)
            {
                case ColType.Int: case ColType.BigInt: case ColType.SmallInt: case ColType.TinyInt:
                    {
                        int n = c.Type == ColType.Int ? 4 : c.Type == ColType.BigInt ? 8 : c.Type == ColType.SmallInt ? 2 : 1;
                        if (nul) { w.Write((byte)0); break; }
                        w.Write((byte)n);
                        long l = Convert.ToInt64(v);
                        for (int i = 0; i < n; i++) w.Write((byte)(l >> (8 * i)));
                        break;
                    }
                case ColType.Bit:
                    if (nul) w.Write((byte)0); else { w.Write((byte)1); w.Write(Convert.ToBoolean(v) ? (byte)1 : (byte)0); }
                    break;
                case ColType.Float:
                    if (nul) w.Write((byte)0); else { w.Write((byte)8); w.Write(Convert.ToDouble(v)); }
                    break;
                case ColType.Decimal:
                    {
                        if (nul) { w.Write((byte)0); break; }
                        decimal d = Math.Round(Convert.ToDecimal(v), c.Scale, MidpointRounding.AwayFromZero);
                        w.Write((byte)17); w.Write(d < 0 ? (byte)0 : (byte)1);
                        var big = System.Numerics.BigInteger.Abs(new System.Numerics.BigInteger(d * Pow10(c.Scale)));
                        var bytes = big.ToByteArray();
                        var buf = new byte[16]; Buffer.BlockCopy(bytes, 0, buf, 0, Math.Min(16, bytes.Length));
                        w.Write(buf);
                        break;
                    }
                case ColType.DateTime:
                    {
                        if (nul) { w.Write((byte)0); break; }
                        var dt = (DateTime)v;
                        var day = dt.Date - new DateTime(1900, 1, 1);
                        w.Write((byte)8); w.Write((int)day.TotalDays);
                        w.Write((uint)Math.Round(dt.TimeOfDay.TotalMilliseconds * 0.3));
                        break;
                    }
                case ColType.NVarChar:
                    Var(c.Max, nul ? null : Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)));
                    break;
                case ColType.VarBinary:
                    Var(c.Max, nul ? null : v as byte[] ?? Encoding.UTF8.GetBytes(v.ToString()));
                    break;
            }
        }

        static decimal Pow10(int n) { decimal r = 1; while (n-- > 0) r *= 10; return r; }

        void Var(bool max, byte[] b)
        {
            if (!max) { if (b == null) w.Write((ushort)0xFFFF); else { w.Write((ushort)b.Length); w.Write(b); } return; }
            if (b == null) { w.Write(ulong.MaxValue); return; }
            w.Write((ulong)b.Length);
            if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
            w.Write(0);
        }

        public byte[] ToArray() { w.Flush(); return Ms.ToArray(); }
    }

    /// <summary>Reads the parameters of an RPC request.</summary>
    class TdsReader
    {
        readonly byte[] b; public int Pos;
        public TdsReader(byte[] data, int pos) { b = data; Pos = pos; }
        public bool More => Pos < b.Length;
        public byte U8() => b[Pos++];
        public ushort U16() { var v = BitConverter.ToUInt16(b, Pos); Pos += 2; return v; }
        public int I32() { var v = BitConverter.ToInt32(b, Pos); Pos += 4; return v; }
        public byte[] Bytes(int n) { var r = new byte[n]; Buffer.BlockCopy(b, Pos, r, 0, n); Pos += n; return r; }
        public string Ucs2(int chars) { var s = Encoding.Unicode.GetString(b, Pos, chars * 2); Pos += chars * 2; return s; }
        public string BVarChar() => Ucs2(U8());

        /// <summary>Skips ALL_HEADERS (TDS 7.2+) at the start of a batch, RPC or transaction request.</summary>
        public void SkipAllHeaders() { int total = BitConverter.ToInt32(b, Pos); Pos += total; }

        /// <summary>Reads TYPE_INFO and the value that follows it, as a .NET value.</summary>
        public object TypedValue()
        {
            byte t = U8();
            switch (t)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6E: case 0x24: case 0x6C:
                    {
                        byte maxlen = U8();
                        byte prec = 0, scale = 0;
                        if (t == 0x6C || t == 0x6A) { prec = U8(); scale = U8(); }
                        int len = U8();
                        if (len == 0) return DBNull.Value;
                        var v = Bytes(len);
                        switch (t)
                        {
                            case 0x26: return len == 1 ? v[0] : len == 2 ? BitConverter.ToInt16(v, 0) : len == 4 ? (object)BitConverter.ToInt32(v, 0) : BitConverter.ToInt64(v, 0);
                            case 0x68: return v[0] != 0;
                            case 0x6D: return len == 4 ? (double)BitConverter.ToSingle(v, 0) : BitConverter.ToDouble(v, 0);
                            case 0x6F:
                                if (len == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(v, 0)).AddMinutes(BitConverter.ToUInt16(v, 2));
                                return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(v, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(v, 4) / 0.3));
                            case 0x6E: return len == 4 ? BitConverter.ToInt32(v, 0) / 10000m : ((long)BitConverter.ToInt32(v, 0) << 32 | BitConverter.ToUInt32(v, 4)) / 10000m;
                            case 0x24: return new Guid(v).ToString();
                            default: return Dec(v, scale);
                        }
                    }
                case 0x6A:
                    {
                        U8(); U8(); byte scale = U8();
                        int len = U8();
                        return len == 0 ? DBNull.Value : Dec(Bytes(len), scale);
                    }
                case 0x28: { int len = U8(); if (len == 0) return DBNull.Value; var v = Bytes(3); return new DateTime(1, 1, 1).AddDays(v[0] | v[1] << 8 | v[2] << 16); }
                case 0x2A:
                    {
                        byte scale = U8(); int len = U8();
                        if (len == 0) return DBNull.Value;
                        var v = Bytes(len); long t100 = 0;
                        for (int i = len - 4; i >= 0; i--) t100 = t100 << 8 | v[i];
                        for (int i = scale; i < 7; i++) t100 *= 10;
                        return new DateTime(1, 1, 1).AddDays(v[len - 3] | v[len - 2] << 8 | v[len - 1] << 16).AddTicks(t100);
                    }
                case 0xE7: case 0xA7: case 0xEF: case 0xAF: case 0xA5: case 0xAD:
                    {
                        ushort max = U16();
                        bool text = t != 0xA5 && t != 0xAD, unicode = t == 0xE7 || t == 0xEF;
                        if (text) Bytes(5);
                        byte[] v;
                        if (max == 0xFFFF) v = Plp();
                        else { ushort len = U16(); v = len == 0xFFFF ? null : Bytes(len); }
                        if (v == null) return DBNull.Value;
                        if (!text) return v;
                        return unicode ? Encoding.Unicode.GetString(v) : Encoding.Latin1.GetString(v);
                    }
                case 0x63: case 0x23: case 0x22:
                    {
                        int max = I32(); if (t != 0x22) Bytes(5);
                        int tn = U8(); Bytes(tn * 2);
                        int len = I32();
                        if (len == -1) return DBNull.Value;
                        var v = Bytes(len);
                        return t == 0x63 ? Encoding.Unicode.GetString(v) : t == 0x23 ? (object)Encoding.Latin1.GetString(v) : v;
                    }
                default: throw new NotSupportedException("TDS type 0x" + t.ToString("X2"));
            }
        }

        static decimal Dec(byte[] v, int scale)
        {
            var mag = new System.Numerics.BigInteger(v.AsSpan(1), isUnsigned: true);
            decimal d = (decimal)mag;
            for (int i = 0; i < scale; i++) d /= 10;
            return v[0] == 0 ? -d : d;
        }

        byte[] Plp()
        {
            ulong total = BitConverter.ToUInt64(b, Pos); Pos += 8;
            if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            while (true) { int n = I32(); if (n == 0) break; ms.Write(b, Pos, n); Pos += n; }
            return ms.ToArray();
        }
    }
}
