// Class held by no folder: the BIFF8 WINDOW1 record (the workbook window: position and size, the option
// flags - hidden, iconic, horizontal and vertical scroll bars, sheet tabs shown -, the active tab, the first
// tab shown, the number of selected tabs and the tab bar ratio), written from the file format and its callers
// (the workbook's DisplayedTab, scroll bar and tab settings, SetActiveWorksheet, the selected-sheets group).
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.WindowOne)]
internal class WindowOneRecord : BiffRecordRaw
{
    private const int RecordSize = 18;

    private const ushort HiddenFlag = 0x0001;
    private const ushort IconicFlag = 0x0002;
    private const ushort HScrollFlag = 0x0008;
    private const ushort VScrollFlag = 0x0010;
    private const ushort TabsFlag = 0x0020;

    private ushort left = 0x0168;
    private ushort top = 0x001E;
    private ushort width = 0x4000;
    private ushort height = 0x2000;
    private ushort flags = HScrollFlag | VScrollFlag | TabsFlag;
    private ushort activeTab;
    private ushort firstVisibleTab;
    private ushort selectedTabCount = 1;
    private ushort tabRatio = 600;

    public override int MinimumRecordSize => RecordSize;

    public override int MaximumRecordSize => RecordSize;

    public ushort ActiveTabIndex
    {
        get { return activeTab; }
        set { activeTab = value; }
    }

    public ushort FirstVisibleTabIndex
    {
        get { return firstVisibleTab; }
        set { firstVisibleTab = value; }
    }

    public ushort SelectedTabCount
    {
        get { return selectedTabCount; }
        set { selectedTabCount = value; }
    }

    public ushort TabRatio
    {
        get { return tabRatio; }
        set { tabRatio = value; }
    }

    public ushort GetFlags()
    {
        return flags;
    }

    public void SetFlags(ushort value)
    {
        flags = value;
    }

    public bool IsHidden
    {
        get { return (flags & HiddenFlag) != 0; }
        set { SetFlag(HiddenFlag, value); }
    }

    public bool IsIconic
    {
        get { return (flags & IconicFlag) != 0; }
        set { SetFlag(IconicFlag, value); }
    }

    public bool IsHScrollBarVisible
    {
        get { return (flags & HScrollFlag) != 0; }
        set { SetFlag(HScrollFlag, value); }
    }

    public bool IsVScrollBarVisible
    {
        get { return (flags & VScrollFlag) != 0; }
        set { SetFlag(VScrollFlag, value); }
    }

    public bool IsTabsVisible
    {
        get { return (flags & TabsFlag) != 0; }
        set { SetFlag(TabsFlag, value); }
    }

    private void SetFlag(ushort flag, bool value)
    {
        flags = value ? (ushort)(flags | flag) : (ushort)(flags & ~flag);
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        left = provider.ReadUInt16(offset);
        top = provider.ReadUInt16(offset + 2);
        width = provider.ReadUInt16(offset + 4);
        height = provider.ReadUInt16(offset + 6);
        flags = provider.ReadUInt16(offset + 8);
        activeTab = provider.ReadUInt16(offset + 10);
        firstVisibleTab = provider.ReadUInt16(offset + 12);
        selectedTabCount = provider.ReadUInt16(offset + 14);
        tabRatio = provider.ReadUInt16(offset + 16);
        m_iLength = length;
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, left);
        provider.WriteUInt16(offset + 2, top);
        provider.WriteUInt16(offset + 4, width);
        provider.WriteUInt16(offset + 6, height);
        provider.WriteUInt16(offset + 8, flags);
        provider.WriteUInt16(offset + 10, activeTab);
        provider.WriteUInt16(offset + 12, firstVisibleTab);
        provider.WriteUInt16(offset + 14, selectedTabCount);
        provider.WriteUInt16(offset + 16, tabRatio);
        m_iLength = RecordSize;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        return RecordSize;
    }
}
