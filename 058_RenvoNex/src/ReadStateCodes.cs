/// <summary>
/// Groups the byte read-state constants 0, 1, 4, 5 and 6; the class holds no state.
/// </summary>
internal class ReadStateCodes {
    internal const byte ReadStateFour = 4;

    internal const byte ReadStateFive = 5;

    internal const byte ReadStateOne = 1;

    internal const byte ReadStateZero = 0;

    internal const byte ReadStateSix = 6;

    public ReadStateCodes() {
    }
}
