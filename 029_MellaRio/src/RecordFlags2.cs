internal partial class RecordFlags2 {
    internal byte kind;
    internal byte index;
    /// <summary>
    /// Bits 0-3 hold the level and bits 4-7 the group. The single bits 0x100, 0x200, 0x400, 0x800,
    /// 0x1000 and 0x4000 back IsExpanded, IsSealed, IsHidden, IsReadOnly, IsLocked and IsDeleted.
    /// </summary>
    internal ushort flags;
    internal ushort options;
    internal System.Collections.ArrayList items;
    internal byte mode;
    internal byte group;
    internal byte slot;
    internal byte state;
    internal bool changed;
    internal RecordFlags2() {
        items = new System.Collections.ArrayList();
        this.index = 0xFF;
        // With flags at 0x210, a new record starts sealed, with group 1 and level 0.
        this.flags = 0x210;
        this.options = 0x00;
    }

    internal bool IsSealed() {
        return ((0x200 & this.flags) != 0);
    }
    internal void SetSealed(bool value) {
        if (value)
            this.flags |= 0x200;
        else
            this.flags &= unchecked((ushort)(~0x200));
    }
    internal bool IsHidden() {
        return ((0x400 & this.flags) != 0);
    }
    internal void SetHidden(bool value) {
        if (value)
            this.flags |= 0x400;
        else
            this.flags &= unchecked((ushort)(~0x400));
    }
    internal bool IsReadOnly() {
        return ((0x800 & this.flags) != 0);
    }
    internal void SetReadOnly(bool value) {
        if (value)
            this.flags |= 0x800;
        else
            this.flags &= unchecked((ushort)(~0x800));
    }

    internal bool IsLocked() {
        return ((0x1000 & this.flags) != 0);
    }
    internal void SetLocked(bool value) {
        if (value)
            this.flags |= 0x1000;
        else
            this.flags &= unchecked((ushort)(~0x1000));
    }
    internal bool IsDeleted() {
        return ((0x4000 & this.flags) != 0);
    }
    internal void SetDeleted(bool value) {
        if (value)
            this.flags |= 0x4000;
        else
            this.flags &= unchecked((ushort)(~0x4000));
    }
    internal byte GetLevel() {
        return unchecked((byte)(this.flags & 0x000F));
    }
    /// <summary>
    /// ORs into the low byte only. It can set level or group bits but never clear them, and it
    /// never touches the higher flags.
    /// </summary>
    internal void OrFlags(byte value) {
        this.flags |= value;
    }
    internal byte GetGroup() {
        return unchecked((byte)((this.flags & 0x00F0) >> 4));
    }
    internal void SetGroup(byte value) {
        // 0xFF0F clears the four group bits before the new value is ORed in. A value above 15
        // reaches bit 8 and up: for example, 18 (0x12) shifts to 0x120, which also sets the 0x100
        // expanded bit.
        this.flags &= (0xFF0F & 0xFFFF);
        this.flags |= unchecked((ushort)(value << 4));
    }
    internal bool IsEnabled() {
        return ((this.options & 0x1) != 0);
    }
    internal void SetActive(bool value) {
        if (value)
            this.flags |= 0x1;
        else
            this.flags &= unchecked((ushort)(~0x1));
    }
    internal bool IsExpanded() {
        return ((this.flags & 0x100) != 0);
    }
    internal void SetExpanded(bool value) {
        if (value)
            this.flags |= 0x100;
        else
            this.flags &= unchecked((ushort)(~0x100));
    }
}
