/// <summary>
/// Values run 0 to 10 without gaps. default(EmbedState) is State0.
/// </summary>
internal enum EmbedState
{
    State0 = 0,
    State1 = 1,
    State2 = 2,
    State3 = 3,
    State4 = 4,
    State5 = 5,
    State6 = 6,
    State7 = 7,
    State8 = 8,
    State9 = 9,
    State10 = 10,
}
