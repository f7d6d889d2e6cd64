/*
 * Keeps two parallel tables for one kind of note, footnotes or endnotes, chosen at construction.
 * The reading constructor loads both tables from the locations stored in the context's Fib. Write
 * stores them back and puts their new offsets and lengths into the same Fib fields. GetRange joins
 * the tables by index: m_lst supplies the flag, and m_plcfSed supplies the start and end.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Collections;
using System.IO;
using WelriTec.Documents.Converters.BinaryDoc;

internal class NoteTables
{
    readonly FootnoteType m_type;

    readonly FlagTable m_lst;
    readonly PositionTable m_plcfSed;

    internal NoteTables(FootnoteType type)
    {
        m_type = type;

        m_lst = new FlagTable();
        m_plcfSed = new PositionTable();
    }

    internal NoteTables(FootnoteType type, BinaryDocContext context, BinaryReader br) : this(type)
    {
        // Any type other than Footnote reads the endnote fields, whereas Write throws for a type
        // that is neither of the two.
        bool footnote = type == FootnoteType.Footnote;

        m_lst.Read(br, footnote ? context.Fib.PlcffndRef : context.Fib.PlcfendRef);
        m_plcfSed.Read(br, footnote ? context.Fib.PlcffndTxt : context.Fib.PlcfendTxt);
    }

    internal void Write(BinaryDocContext context, BinaryWriter bw)
    {
        // save the plc
        int pos = (int)bw.BaseStream.Position;
        // Each offset is taken just before its table is written, so the Fib entry pairs that
        // offset with the byte count Write returns.
        int length = m_lst.Write(bw);
        var posPlfFootnoteRefChar = new CountedFlag(pos, length);

        pos = (int)bw.BaseStream.Position;
        length = m_plcfSed.Write(bw);
        var posPlcfSed = new CountedFlag(pos, length);

        FootnoteType ftn = m_type;
        switch (ftn)
        {
            // Reached only after both tables have already been written to the stream.
            default:
                throw new InvalidOperationException(SR.GetString(347));
            case FootnoteType.Footnote:
                context.Fib.PlcffndRef = posPlfFootnoteRefChar;
                context.Fib.PlcffndTxt = posPlcfSed;
                break;

            case FootnoteType.Endnote:
                context.Fib.PlcfendRef = posPlfFootnoteRefChar;
                context.Fib.PlcfendTxt = posPlcfSed;
                break;
        }
    }

    internal MarkedExtent GetRange(int position)
    {
        int index = m_lst.IndexOf(position);
        // A negative index means there is no entry for that position. The extent ends at the next
        // m_plcfSed entry, so that table needs an entry at index + 1.
        if (index < 0) return null;

        return new MarkedExtent(
            m_plcfSed.GetPosition(index),
            m_plcfSed.GetPosition(index + 1),
            m_lst.GetFlags(index).IsMarked
            );
    }

    internal void SetFlag(int position, bool value)
    {
        var info = new NoteFlags();
        info.IsMarked = value;
        m_lst.Add(position, info);
    }

    internal void ClearPosition(int position)
    {
        m_plcfSed.Add(position, null);
    }

    internal void RemovePosition(int position)
    {
        m_plcfSed.Remove(position);
    }

    internal static SubDocumentType ToSubDocumentType(FootnoteType type)
    {
        switch (type)
        {
            case FootnoteType.Footnote:
                return SubDocumentType.Footnote;
            
            // Every type other than Footnote maps to Endnote.
            default:
                return SubDocumentType.Endnote;
        }
    }

    internal FootnoteType NoteType
    {
        get
        {
            return m_type;
        }
    }

    internal FlagTable FlagTable
    {
        get
        {
            return m_lst;
        }
    }

    internal PositionTable PositionTable
    {
        get
        {
            return m_plcfSed;
        }
    }
}
