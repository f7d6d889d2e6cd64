/*
 * Holds one workbook-view record as a 24-byte fixed block followed by up to six strings, and
 * converts between that byte layout and typed fields. ReadFields fills the fields from the record
 * data, and WriteFields rebuilds the data from the fields, so changes made through the setters
 * reach the bytes only when WriteFields runs. Each string setter also updates its length field,
 * and reading and writing both handle the strings in one fixed order: title, author, subtitle,
 * comment, path, footer. The option words at offsets 14 and 16 are kept both as whole values and
 * as separate boolean flags.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.ViewExtendedInfo)]
[CLSCompliant(false)]
internal partial class ViewExtendedInfoRecord : BiffRecordBase2
{
    public ViewExtendedInfoRecord()
    {
    }

    /// <summary>
    /// Hands the stream to the base constructor, which reports the consumed length through iLen.
    /// </summary>
    public ViewExtendedInfoRecord(Stream iStream, out int iLen) : base(iStream, out iLen)
    {
    }

    public ViewExtendedInfoRecord(int id) : base(id)
    {
    }

    public ushort Version()
    {
        return version;
    }

    public void SetVersion(ushort value)
    {
        version = value;
    }

    /// <summary>
    /// Character count of the title, taken from offset 2 on read or from SetTitle; a value of zero
    /// or less means no title text is read or written.
    /// </summary>
    public short TitleLength()
    {
        return titleLength;
    }

    public short AuthorLength()
    {
        return authorLength;
    }

    public short SubtitleLength()
    {
        return subtitleLength;
    }

    public ushort Top()
    {
        return top;
    }

    public void SetTop(ushort value)
    {
        top = value;
    }

    public ushort Left()
    {
        return left;
    }

    public void SetLeft(ushort value)
    {
        left = value;
    }

    public ushort Width()
    {
        return width;
    }

    public void SetWidth(ushort value)
    {
        width = value;
    }

    /// <summary>
    /// Returns the word as last read or changed by SetTabIndex; SetHidden, SetIsSelected and
    /// SetIsFrozen leave it alone, and their values only replace bits 0, 5 and 6 of it when
    /// WriteFields runs.
    /// </summary>
    public ushort OptionFlags()
    {
        return optionFlags;
    }

    public bool Hidden()
    {
        return hidden;
    }

    public void SetHidden(bool value)
    {
        hidden = value;
    }

    public bool IsSelected()
    {
        return isSelected;
    }

    public void SetIsSelected(bool value)
    {
        isSelected = value;
    }

    public bool IsFrozen()
    {
        return isFrozen;
    }

    public void SetIsFrozen(bool value)
    {
        isFrozen = value;
    }

    /// <summary>
    /// The tab index sits in bits 1 to 4 (mask 30 = 0b11110), so the masked value is shifted right
    /// by one; for example flags 0x0015 mask to 0x0014, giving a tab index of 10.
    /// </summary>
    public ushort TabIndex()
    {
        return (ushort)(BiffRecordRaw.GetBits(optionFlags, (ushort)30) >> 1);
    }

    /// <summary>
    /// The index is shifted left by one to line up with mask 30, so an index of 3 becomes 6
    /// (0b0110); indexes 0 to 15 fit the mask.
    /// </summary>
    public void SetTabIndex(ushort value)
    {
        BiffRecordRaw.SetBits(ref optionFlags, (ushort)30, (ushort)(value << 1));
    }

    /// <summary>
    /// Holds the whole word at offset 16, including the low bits that are also decoded into the
    /// eight state flags; on write those flags overwrite bits 0 to 7 of it.
    /// </summary>
    public ushort Selection()
    {
        return selection;
    }

    public void SetSelection(ushort value)
    {
        selection = value;
    }

    public bool IsMinimized()
    {
        return isMinimized;
    }

    public void SetIsMinimized(bool value)
    {
        isMinimized = value;
    }

    public bool IsMaximized()
    {
        return isMaximized;
    }

    public void SetIsMaximized(bool value)
    {
        isMaximized = value;
    }

    public bool IsVisible()
    {
        return isVisible;
    }

    public void SetIsVisible(bool value)
    {
        isVisible = value;
    }

    public bool IsActive()
    {
        return isActive;
    }

    public void SetIsActive(bool value)
    {
        isActive = value;
    }

    public bool IsLocked()
    {
        return isLocked;
    }

    public void SetIsLocked(bool value)
    {
        isLocked = value;
    }

    public bool IsDocked()
    {
        return isDocked;
    }

    public void SetIsDocked(bool value)
    {
        isDocked = value;
    }

    public bool IsPrinted()
    {
        return isPrinted;
    }

    public void SetIsPrinted(bool value)
    {
        isPrinted = value;
    }

    public bool IsSplit()
    {
        return isSplit;
    }

    public void SetIsSplit(bool value)
    {
        isSplit = value;
    }

    public short CommentLength()
    {
        return commentLength;
    }

    public short PathLength()
    {
        return pathLength;
    }

    public short FooterLength()
    {
        return footerLength;
    }

    public string Title()
    {
        return title;
    }

    /// <summary>
    /// Null is rejected before either field changes, so title and titleLength stay in step; the
    /// length is stored as a short, and both ReadFields and WriteFields handle the text only while
    /// that stored length is positive.
    /// </summary>
    public void SetTitle(string value)
    {
        int num = 5;
        if (value == null)
        {
            throw new ArgumentNullException(CellsColor.b("", num));
        }
        title = value;
        titleLength = (short)value.Length;
    }

    public string Author()
    {
        return author;
    }

    public void SetAuthor(string value)
    {
        int num = 5;
        if (value == null)
        {
            throw new ArgumentNullException(CellsColor.b("", num));
        }
        author = value;
        authorLength = (short)value.Length;
    }

    public string Subtitle()
    {
        return subtitle;
    }

    public void SetSubtitle(string value)
    {
        int num = 4;
        if (value == null)
        {
            throw new ArgumentNullException(CellsColor.b("", num));
        }
        subtitle = value;
        subtitleLength = (short)value.Length;
    }

    public string Comment()
    {
        return comment;
    }

    public void SetComment(string value)
    {
        int num = 17;
        if (value == null)
        {
            throw new ArgumentNullException(CellsColor.b("", num));
        }
        comment = value;
        commentLength = (short)value.Length;
    }

    public string Path()
    {
        return path;
    }

    public void SetPath(string value)
    {
        int num = 19;
        if (value == null)
        {
            throw new ArgumentNullException(CellsColor.b("", num));
        }
        path = value;
        pathLength = (short)value.Length;
    }

    public string Footer()
    {
        return footer;
    }

    public void SetFooter(string value)
    {
        int num = 8;
        if (value == null)
        {
            throw new ArgumentNullException(CellsColor.b("", num));
        }
        footer = value;
        footerLength = (short)value.Length;
    }

    /// <summary>
    /// Decodes the fixed 24-byte part first, then the strings that follow it.
    /// </summary>
    public override void ReadFields()
    {
        // Fixed part: 16-bit values at even offsets 0 to 22, with the words at 14 and 16 also
        // split into single-bit flags at the same bit positions WriteFields uses.
        version = __n6b51d431df5d7f141cbececc(0);
        titleLength = eqx(2);
        authorLength = eqx(4);
        subtitleLength = eqx(6);
        top = __n6b51d431df5d7f141cbececc(8);
        left = __n6b51d431df5d7f141cbececc(10);
        width = __n6b51d431df5d7f141cbececc(12);
        optionFlags = __n6b51d431df5d7f141cbececc(14);
        hidden = __n6b86b273ff34fce19d6b804e(14, 0);
        isSelected = __n6b86b273ff34fce19d6b804e(14, 5);
        isFrozen = __n6b86b273ff34fce19d6b804e(14, 6);
        selection = __n6b51d431df5d7f141cbececc(16);
        isMinimized = __n6b86b273ff34fce19d6b804e(16, 0);
        isMaximized = __n6b86b273ff34fce19d6b804e(16, 1);
        isVisible = __n6b86b273ff34fce19d6b804e(16, 2);
        isActive = __n6b86b273ff34fce19d6b804e(16, 3);
        isLocked = __n6b86b273ff34fce19d6b804e(16, 4);
        isDocked = __n6b86b273ff34fce19d6b804e(16, 5);
        isPrinted = __n6b86b273ff34fce19d6b804e(16, 6);
        isSplit = __n6b86b273ff34fce19d6b804e(16, 7);
        commentLength = eqx(18);
        pathLength = eqx(20);
        footerLength = eqx(22);
        // A record of 24 bytes or less carries no string data, so the string fields keep whatever
        // values they already held.
        if (m_iLength <= 24)
        {
            return;
        }
        // num is the running byte offset; each string read advances it past what it consumed, so
        // the strings must be read in the order WriteFields writes them, and a zero length skips a
        // string without moving the offset.
        int num = 24;
        if (titleLength > 0)
        {
            title = this.__n5feceb66ffc86f38d952786c(ref num, (int)titleLength);
        }
        if (authorLength > 0)
        {
            author = this.__n5feceb66ffc86f38d952786c(ref num, (int)authorLength);
        }
        if (subtitleLength > 0)
        {
            subtitle = this.__n5feceb66ffc86f38d952786c(ref num, (int)subtitleLength);
        }
        if (commentLength > 0)
        {
            comment = this.__n5feceb66ffc86f38d952786c(ref num, (int)commentLength);
        }
        if (pathLength > 0)
        {
            path = this.__n5feceb66ffc86f38d952786c(ref num, (int)pathLength);
        }
        if (footerLength > 0)
        {
            footer = this.__n5feceb66ffc86f38d952786c(ref num, (int)footerLength);
        }
    }

    /// <summary>
    /// Rebuilds the record data from the fields, fixed part first and strings appended after it;
    /// m_iLength ends as the total byte size.
    /// </summary>
    public override void WriteFields(ExcelVersion A_0)
    {
        // The fixed part needs 24 bytes; an existing buffer is reused rather than replaced.
        if (eqs == null)
        {
            eqs = new byte[24];
        }
        this.__n5feceb66ffc86f38d952786c(0, version);
        this.__n5feceb66ffc86f38d952786c(2, titleLength);
        this.__n5feceb66ffc86f38d952786c(4, authorLength);
        this.__n5feceb66ffc86f38d952786c(6, subtitleLength);
        this.__n5feceb66ffc86f38d952786c(8, top);
        this.__n5feceb66ffc86f38d952786c(10, left);
        this.__n5feceb66ffc86f38d952786c(12, width);
        // The whole optionFlags word goes down before the flag bits, so the separately held
        // hidden, isSelected and isFrozen values are what end up in bits 0, 5 and 6.
        this.__n5feceb66ffc86f38d952786c(14, optionFlags);
        this.__n5feceb66ffc86f38d952786c(14, hidden, 0);
        this.__n5feceb66ffc86f38d952786c(14, isSelected, 5);
        this.__n5feceb66ffc86f38d952786c(14, isFrozen, 6);
        // Same pattern at offset 16: the selection word is written first, then the eight state
        // flags set bits 0 to 7 over it.
        this.__n5feceb66ffc86f38d952786c(16, selection);
        this.__n5feceb66ffc86f38d952786c(16, isMinimized, 0);
        this.__n5feceb66ffc86f38d952786c(16, isMaximized, 1);
        this.__n5feceb66ffc86f38d952786c(16, isVisible, 2);
        this.__n5feceb66ffc86f38d952786c(16, isActive, 3);
        this.__n5feceb66ffc86f38d952786c(16, isLocked, 4);
        this.__n5feceb66ffc86f38d952786c(16, isDocked, 5);
        this.__n5feceb66ffc86f38d952786c(16, isPrinted, 6);
        this.__n5feceb66ffc86f38d952786c(16, isSplit, 7);
        this.__n5feceb66ffc86f38d952786c(18, commentLength);
        this.__n5feceb66ffc86f38d952786c(20, pathLength);
        this.__n5feceb66ffc86f38d952786c(22, footerLength);
        // The length restarts at the fixed size and grows by the byte count each string write
        // returns, so each string starts where the previous one ended; AutoGrowData is switched on
        // before the strings are appended past the 24-byte buffer.
        m_iLength = 24;
        AutoGrowData = true;
        // A string is written only when its stored length is positive, the same test ReadFields
        // applies, so a record written here reads back with the same strings in the same slots.
        if (titleLength > 0)
        {
            m_iLength += __n6b86b273ff34fce19d6b804e(m_iLength, title);
        }
        if (authorLength > 0)
        {
            m_iLength += __n6b86b273ff34fce19d6b804e(m_iLength, author);
        }
        if (subtitleLength > 0)
        {
            m_iLength += __n6b86b273ff34fce19d6b804e(m_iLength, subtitle);
        }
        if (commentLength > 0)
        {
            m_iLength += __n6b86b273ff34fce19d6b804e(m_iLength, comment);
        }
        if (pathLength > 0)
        {
            m_iLength += __n6b86b273ff34fce19d6b804e(m_iLength, path);
        }
        if (footerLength > 0)
        {
            m_iLength += __n6b86b273ff34fce19d6b804e(m_iLength, footer);
        }
    }
}
