using System;

internal class DrawingState
{
#if WELRITEC_DRAWINGSTATE_OWNER_UNUSED // named by nothing built; DrawingObject is declared nowhere and settled by no twin
    internal DrawingObject Owner;
#endif
    internal int Flags;
    internal int PositionX;
    internal int PositionY;
    internal int Order;

    internal bool IsVisible()
    {
        return !((Flags & 32) == 0);
    }

    internal bool IsLocked()
    {
        return !((Flags & 64) == 0);
    }

    internal bool IsSelected()
    {
        return !((Flags & 128) == 0);
    }
}
