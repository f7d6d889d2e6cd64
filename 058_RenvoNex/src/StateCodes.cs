/// <summary>
/// Holds byte state constants covering every value from 0 through 20, with no state or behaviour.
/// Two pairs share a value: StateTenA and StateTenB are both 10, and StateSeventeenA and
/// StateSeventeenB are both 17. A switch therefore cannot use both members of a pair as separate
/// case labels.
/// </summary>
internal class StateCodes {
    internal const byte StateTenA = 10;

    internal const byte StateTwo = 2;

    internal const byte StateOne = 1;

    internal const byte StateSix = 6;

    internal const byte StateTwenty = 20;

    internal const byte StateThirteen = 13;

    internal const byte StateFive = 5;

    internal const byte StateFourteen = 14;

    internal const byte StateTenB = 10;

    internal const byte StateEight = 8;

    internal const byte StateFifteen = 15;

    internal const byte StateSeven = 7;

    internal const byte StateNineteen = 19;

    internal const byte StateSeventeenA = 17;

    internal const byte StateEighteen = 18;

    internal const byte StateSeventeenB = 17;

    internal const byte StateFour = 4;

    internal const byte StateZero = 0;

    internal const byte StateNine = 9;

    internal const byte StateTwelve = 12;

    internal const byte StateSixteen = 16;

    internal const byte StateEleven = 11;

    internal const byte StateThree = 3;

    public StateCodes() {
    }
}
