internal enum SlotState : int
{
    SlotState0 = 0,

    SlotState1 = 1,

    SlotState2 = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Idle = 19,
    Running1 = 20,
    Running10 = 21,
    Running2 = 22,
    Running3 = 23,
    Running4 = 24,
    Running5 = 25,
    Running6 = 26,
    Running7 = 27,
    Running8 = 28,
    Running9 = 29,
    Stopped1 = 30,
    Stopped10 = 31,
    Stopped2 = 32,
    Stopped3 = 33,
    Stopped4 = 34,
    Stopped5 = 35,
    Stopped6 = 36,
    Stopped7 = 37,
    Stopped8 = 38,
    Stopped9 = 39
}
