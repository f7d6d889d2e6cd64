using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType.LzComp;

#if LANVODEX_024_UNNAMED_DECLS // LzCodec: the EOT LZCOMP decompressor a second time (as 015 ArrayUtil / 024 LzCompDecompressor), named by no compiled file; on types held nowhere (CodeTableBuilder, DataTransform)
class LzCodec
{
    public static byte[] Decompress(byte[] input)
    {
        return Decompress(input, LzCompVersion.Version0);
    }

    private static byte[] Decompress(byte[] input, LzCompVersion version)
    {
        if (input == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }

        if (input.Length == 0)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 14));
        }

        using (var m = new MemoryStream(input))
        {
            var reader = new BitReader2(m, true);
            bool transformed = false;

            if (version == LzCompVersion.Version0)
            {
                transformed = reader.ReadBit();
            }

            var decompressedSize = (int)reader.ReadBits(24);
            byte[] decompressed = Decompress(reader, decompressedSize);

            if (transformed)
            {
                return DataTransform.aqpx(decompressed);
            }

            return decompressed;
        }
    }

    private static byte[] Decompress(BitReader2 reader, int length)
    {
        if (length == 0)
        {
            return ArrayHelpers.EmptyBytes;
        }

        using (var mout = new MemoryStream(length))
        {
            var tables = new CodeTableBuilder(length);

            while (mout.Position < length)
            {
                int symbol = tables.CodeTable.xcy(reader);

                if (symbol < 256)
                {
                    mout.WriteByte((byte)symbol);
                }
                else if (symbol == tables.BlockCodeA)
                {
                    mout.WriteByte(PutByte(tables, mout, 2));
                }
                else if (symbol == tables.BlockCodeB)
                {
                    mout.WriteByte(PutByte(tables, mout, 4));
                }
                else if (symbol == tables.BlockCodeC)
                {
                    mout.WriteByte(PutByte(tables, mout, 6));
                }
                else
                {
                    int len = DecodeLength(tables, reader, symbol);
                    int offset = DecodeOffset(tables, reader, symbol);

                    if (offset >= 512)
                    {
                        len++;
                    }

                    byte[] bytes = CopyBytes(tables, mout, offset + len - 1, len);
                    mout.Write(bytes, 0, bytes.Length);
                }
            }

            return mout.ToArray();
        }
    }

    private static byte PutByte(CodeTableBuilder tables, Stream m, int distance)
    {
        return CopyBytes(tables, m, distance, 1)[0];
    }

    private static byte[] CopyBytes(CodeTableBuilder tables, Stream m, int distance, int len)
    {
        int historySize = tables.TableData.Length;

        if (m.Position - distance < -historySize)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 15));
        }

        if (len > distance)
        {
            throw new InvalidOperationException(PdfNamedAction.b("", 15));
        }

        var bytes = new byte[len];
        long start = m.Position - distance;

        if (start < 0)
        {
            long index = historySize + start;
            long fromHistory = Math.Min(historySize - index, (long)len);
            Array.Copy(tables.TableData, index, bytes, 0L, fromHistory);
        }

        if (start + len > 0)
        {
            long from = Math.Max(0L, start);
            int fromOutput = (int)(start + len - from);
            byte[] read = Copy(m, from, fromOutput);
            Array.Copy(read, 0, bytes, len - fromOutput, fromOutput);
        }

        return bytes;
    }

    private static byte[] Copy(Stream input, long offset, int length)
    {
        long o = input.Position;
        var b = new byte[length];
        input.Position = offset;
        input.Read(b, 0, length);
        input.Position = o;
        return b;
    }

    private static int DecodeLength(CodeTableBuilder tables, BitReader2 reader, int symbol)
    {
        int code = (symbol - 256) % 8;
        int len = 0;

        while (true)
        {
            len <<= 2;
            len += code & 3;

            if ((code & 4) == 0)
            {
                break;
            }

            code = tables.DistanceTable.xcy(reader);
        }

        len += 2;
        return len;
    }

    private static int DecodeOffset(CodeTableBuilder tables, BitReader2 reader, int symbol)
    {
        int count = (symbol - 256) / 8 + 1;
        int offset = 0;

        for (int i = 0; i < count; i++)
        {
            int c = tables.LiteralTable.xcy(reader);
            offset <<= 3;
            offset += c;
        }

        offset++;
        return offset;
    }
}
#endif

class ResourceKey : IEquatable<ResourceKey>
{
    private readonly bool _isInternal;
    private readonly string _name;
    private readonly IPageVisitor _kind;

    public ResourceKey(string name, IPageVisitor kind, bool isInternal)
    {
        if (name == null) throw new ArgumentNullException(PdfNamedAction.b("", 18));
        if (kind == null) throw new ArgumentNullException(PdfNamedAction.b("", 18));
        _name = name;
        _isInternal = isInternal;
        _kind = kind;
    }

    public string Name { get { return _name; } }

    public IPageVisitor Kind { get { return _kind; } }

    public bool IsInternal { get { return _isInternal; } }

    public override int GetHashCode()
    {
        unchecked
        {
            var hashCode = _isInternal.GetHashCode();
            hashCode = (hashCode * 397) ^ (_name != null ? _name.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (_kind != null ? _kind.GetHashCode() : 0);
            return hashCode;
        }
    }

    public static bool operator ==(ResourceKey left, ResourceKey right)
    {
        return Equals(left, right);
    }

    public static bool operator !=(ResourceKey left, ResourceKey right)
    {
        return !Equals(left, right);
    }

    public bool Equals(ResourceKey other)
    {
        if (ReferenceEquals(null, other)) return false;
        if (ReferenceEquals(this, other)) return true;
        if (!_isInternal.Equals(other._isInternal)) return false;
        if (!string.Equals(_name, other._name)) return false;
        return Equals(_kind, other._kind);
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != GetType()) return false;
        return Equals((ResourceKey) obj);
    }
}
