/*
 * Reads and writes a shape property table in two phases. First comes one fixed entry per property:
 * a 16-bit id with flag bits, then a 32-bit field. After that comes the variable-length data of
 * the complex properties, in collection index order. Read picks the property class from the
 * complex flag and the id. Write rebuilds the flags and puts each complex property's data length
 * where a simple property has its value.
 */
using System.IO;

internal class ShapePropertyCollection : IntKeyedList
{
    public ShapePropertyCollection()
    {
    }

    internal void Add(EscherProperty property)
    {
        SetValue(property.Id, property);
    }

    /// <summary>
    /// These overloads wrap a plain integer or a string in the matching property type and store it
    /// by id.
    /// </summary>
    internal void Add(int id, int value)
    {
        Add((EscherProperty)new SimpleEscherProperty(id, value));
    }

    internal void Add(int id, string value)
    {
        Add((EscherProperty)new StringEscherProperty(id, value));
    }

    internal void Read(BinaryReader reader, int count)
    {
        for (int i = 0; i < count; i++)
        {
            int flags = reader.ReadUInt16();
            // The low 14 bits hold the id and the top bit marks a complex property; bit 14, which
            // Write sets for some ids, is dropped here.
            int id = flags & 16383;
            bool isComplex = (flags & 32768) != 0;
            int value = reader.ReadInt32();

            EscherProperty property;
            if (!isComplex)
            {
                property = new SimpleEscherProperty(id, value);
            }
            else
            {
                // Clearing the low six bits gives the id's 64-wide block, e.g. id 1350 falls in
                // block 1344; ids in the six listed blocks go to CreateLineProperty.
                int group = id & -64;
                if (group == 448 || group == 1344 || group == 1408 || group == 1472 || group == 1536 || group == 1600)
                {
                    property = CreateLineProperty(id, value);
                }
                else
                {
                    property = CreateComplexProperty(id, value);
                }
            }

            if (property != null)
            {
                Add(property);
            }
        }

        // Complex data follows the whole fixed table, so it is read only afterwards, in index
        // order, and the stream must hold the blocks in that same order.
        for (int i = 0; i < Count; i++)
        {
            EscherProperty property = (EscherProperty)GetByIndex(i);
            if (property.IsComplex)
            {
                ((ComplexEscherProperty)(object)property).ReadComplexData(reader);
            }
        }
    }

    private static EscherProperty CreateLineProperty(int id, int value)
    {
        int group = id & -64;
        // Shifts the id into block 448 so that one check covers all six blocks: id 1350 in block
        // 1344 becomes 454 and yields a string property, and offset 15 in any block maps to 463
        // and yields an array.
        int normalizedId = id - (group - 448);
        if (normalizedId == 454)
        {
            return new StringEscherProperty(id, value);
        }
        if (normalizedId == 463)
        {
            return new ArrayEscherProperty(id, value);
        }
        return new RawEscherProperty(id, value);
    }

    /// <summary>
    /// Any id not listed becomes a raw property rather than being rejected.
    /// </summary>
    private static EscherProperty CreateComplexProperty(int id, int value)
    {
        switch (id)
        {
            case 192:
            case 197:
            case 261:
            case 272:
            case 391:
            case 896:
            case 897:
            case 909:
            case 910:
            case 919:
            case 922:
            case 1921:
            case 1922:
            case 1923:
            case 1924:
            case 1925:
            case 1926:
            case 1927:
            case 1928:
                return new StringEscherProperty(id, value);
            case 325:
            case 326:
            case 337:
            case 338:
            case 341:
            case 342:
            case 343:
            case 407:
            case 899:
            case 1284:
            case 1288:
                return new ArrayEscherProperty(id, value);
            case 780:
                return new AuxiliaryEscherProperty(id, value);
            case 898:
                return new HyperlinkEscherProperty(id, value);
            case 1792:
                return new MetroBlobEscherProperty(id, value);
            default:
                return new RawEscherProperty(id, value);
        }
    }

    internal int Write(BinaryWriter writer)
    {
        // The return value is the number of bytes written from this position: the fixed entries
        // plus all complex data.
        int start = (int)writer.BaseStream.Position;

        for (int i = 0; i < Count; i++)
        {
            EscherProperty property = (EscherProperty)GetByIndex(i);
            int flags = property.Id;
            if (IsBlipProperty(property.Id))
            {
                flags |= 16384;
            }
            if (property.IsComplex)
            {
                flags |= 32768;
            }
            // The cast keeps only the low 16 bits, which matches the UInt16 that Read takes.
            writer.Write((short)flags);
            if (property.IsComplex)
            {
                writer.Write(((ComplexEscherProperty)(object)property).ComplexDataLength);
            }
            else
            {
                writer.Write(property.Value);
            }
        }

        for (int i = 0; i < Count; i++)
        {
            EscherProperty property = (EscherProperty)GetByIndex(i);
            if (property.IsComplex)
            {
                ((ComplexEscherProperty)(object)property).WriteComplexData(writer);
            }
        }

        return (int)writer.BaseStream.Position - start;
    }

    private static bool IsBlipProperty(int id)
    {
        switch (id)
        {
            case 260:
            case 261:
            case 390:
            case 391:
            case 453:
            case 454:
                return true;
            default:
                return false;
        }
    }
}
