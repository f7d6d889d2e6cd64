/*
 * Holds a SlotState and a flag word for one chunk. Assigning State through the property also
 * updates the chunk's settings flags. States fall into Idle, ten running and ten stopped members,
 * which the Is methods test.
 */
using System.Linq.Expressions;

internal class Slot
{
    private ChunkInfo chunk;
    internal SlotState state;
    internal ushort flags;

    internal Slot(ChunkInfo chunk)
    {
        this.chunk = chunk;
        state = SlotState.Idle;
        // New slots start Idle with only flag 0x20 set; the state is written to the field, so the
        // chunk's settings are not touched here.
        flags = 0x20;
    }

    internal void CopyFrom(Slot other)
    {
        state = other.state;
        // Copies the fields directly, so the chunk's settings are not updated the way the State
        // setter would update them.
        flags = other.flags;
    }

    internal bool HasFlag(int flag)
    {
        return (flags & flag) != 0;
    }

    internal void SetFlag(bool on, int flag)
    {
        // Clears the flag's bits, then sets them again only when on is true: from 0x20,
        // SetFlag(true, 3) gives 0x23, and SetFlag(false, 0x20) then gives 0x03.
        flags = (ushort)(flags & ~(ushort)flag);
        flags = (ushort)(flags | (ushort)(on ? flag : 0));
    }

    internal SlotState State
    {
        get
        {
            return state;
        }
        set
        {
            state = value;
            // Idle clears settings bits 0x1F0; any other state sets 0x3F0.
            if (IsIdle())
            {
                chunk.settings.SetFlags(false, 0x1F0);
                return;
            }

            chunk.settings.SetFlags(true, 0x3F0);
        }
    }

    internal bool IsRunning()
    {
        switch (state)
        {
            case SlotState.Running1:
            case SlotState.Running2:
            case SlotState.Running3:
            case SlotState.Running4:
            case SlotState.Running5:
            case SlotState.Running6:
            case SlotState.Running7:
            case SlotState.Running8:
            case SlotState.Running9:
            case SlotState.Running10:
                return true;
            default:
                return false;
        }
    }

    internal bool IsStopped()
    {
        switch (state)
        {
            case SlotState.Stopped1:
            case SlotState.Stopped2:
            case SlotState.Stopped3:
            case SlotState.Stopped4:
            case SlotState.Stopped5:
            case SlotState.Stopped6:
            case SlotState.Stopped7:
            case SlotState.Stopped8:
            case SlotState.Stopped9:
            case SlotState.Stopped10:
                return true;
            default:
                return false;
        }
    }

    internal bool IsIdle()
    {
        return state == SlotState.Idle;
    }
}
