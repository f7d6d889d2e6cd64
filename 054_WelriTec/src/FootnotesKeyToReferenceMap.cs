/*
 * Holds two tables for one footnote type: a ReferenceMap of per-reference flags and a TextMap of
 * text positions. Both tables are read from and written to a binary stream. The reading
 * constructor picks which pair of ranges in pieceTable.ᝃ to load from the type. Save writes both
 * tables and stores the byte ranges it produced back into the matching pair. FindReference looks
 * up a character position in the flag table and uses the resulting index to fetch a start and end
 * position from the text table.
 */
using System;
using System.IO;

using WelriTec;
using WelriTec.Documents.Converters.BinaryDoc;

internal class FootnotesKeyToReferenceMap
{
    private readonly FootnoteType m_footnoteType;
    private readonly ReferenceMap m_descriptors;
    private readonly TextMap m_positions;

    internal FootnotesKeyToReferenceMap(FootnoteType footnoteType)
    {
        m_footnoteType = footnoteType;
        m_descriptors = new ReferenceMap();
        m_positions = new TextMap();
    }

    /// <summary>
    /// The fsg/fsh pair is loaded for Footnote; every other type loads ᜮ/ᜯ.
    /// </summary>
    internal FootnotesKeyToReferenceMap(FootnoteType footnoteType, sprᷤ pieceTable, BinaryReader reader) : this(footnoteType)
    {
        bool forFootnote = footnoteType == FootnoteType.Footnote;
        m_descriptors.ᜀ(reader, forFootnote ? pieceTable.ᝃ.fsg : pieceTable.ᝃ.ᜮ);
        m_positions.ᜀ(reader, forFootnote ? pieceTable.ᝃ.fsh : pieceTable.ᝃ.ᜯ);
    }

    internal void Save(sprᷤ pieceTable, BinaryWriter writer)
    {
        int startPosition;
        int length;

        // Descriptors are written before positions, and each range starts where the stream stood
        // just before its write and spans the length that write returns.
        startPosition = (int)writer.BaseStream.Position;
        length = m_descriptors.ᜁ(writer);
        ByteRange descriptors = new ByteRange(startPosition, length);

        startPosition = (int)writer.BaseStream.Position;
        length = m_positions.ᜁ(writer);
        ByteRange positions = new ByteRange(startPosition, length);

        // Unlike the reading constructor, which treats any non-Footnote type as an endnote, this
        // throws for other types, after both tables have already been written to the stream.
        FootnoteType footnoteType = m_footnoteType;
        switch (footnoteType)
        {
            case FootnoteType.Endnote:
                {
                    pieceTable.ᝃ.ᜮ = descriptors;
                    pieceTable.ᝃ.ᜯ = positions;
                    break;
                }
            case FootnoteType.Footnote:
                {
                    pieceTable.ᝃ.fsg = descriptors;
                    pieceTable.ᝃ.fsh = positions;
                    break;
                }
            default:
                throw new InvalidOperationException();
        }
    }

    internal FootnoteReference FindReference(int footnoteCharacterPosition)
    {
        int index = m_descriptors.ᜈ(footnoteCharacterPosition);
        // A negative index means no reference is found at this position, and the method returns
        // null.
        if (index < 0)
        {
            return null;
        }

        int startPosition = m_positions.ᜇ(index);
        int endPosition = m_positions.ᜇ(index + 1);    // m_positions contain extra element with the end position of the last reference
        ReferenceFlags descriptor = m_descriptors.ᜀ(index);

        // Only the ᜁ flag of the descriptor is carried into the returned reference.
        return new FootnoteReference(startPosition, endPosition, descriptor.ᜁ);
    }

    internal void SetReferenceFlag(int footnoteCharacterPosition, bool numberIsReseved)
    {
        // A fresh ReferenceFlags with only ᜁ set is passed for this position.
        m_descriptors.ᜀ(footnoteCharacterPosition, (object)new ReferenceFlags { ᜁ = numberIsReseved });
    }

    internal void ClearText(int documentCharacterPosition)
    {
        // Passes null for the position, while RemoveText calls a different TextMap method; how the
        // two differ is decided inside TextMap.
        m_positions.ᜀ(documentCharacterPosition, (object)null);
    }

    internal void RemoveText(int documentCharacterPosition)
    {
        m_positions.ᜄ(documentCharacterPosition);
    }

    internal static SubDocumentType ToSubDocumentType(FootnoteType footnoteType)
    {
        // Any type other than Footnote maps to Endnote.
        if (footnoteType == FootnoteType.Footnote)
        {
            return SubDocumentType.Footnote;
        }
        return SubDocumentType.Endnote;
    }

    internal FootnoteType Kind { get { return m_footnoteType; } }
    internal ReferenceMap ReferenceTable { get { return m_descriptors; } }
    internal TextMap TextTable { get { return m_positions; } }
}
