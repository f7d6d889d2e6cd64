internal enum SlotState : int
{
    SlotState0 = 0,

    SlotState1 = 1,

    SlotState2 = 2
}
