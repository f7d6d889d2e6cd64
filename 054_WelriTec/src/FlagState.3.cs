/*
 * Holds three boolean flags and a counter, all cleared by Reset, which the constructor calls.
 */
#pragma warning disable
internal class FlagState
{
    internal bool PrimaryFlag;

    internal bool SecondaryFlag;

    internal bool ExtraFlag;

    internal int Counter;

    internal FlagState()
    {
        Reset();
    }

    internal void Reset()
    {
        PrimaryFlag = false;
        SecondaryFlag = false;
        ExtraFlag = false;
        Counter = 0;
    }

    /// <summary>
    /// True when PrimaryFlag or SecondaryFlag is set; ExtraFlag and Counter play no part.
    /// </summary>
    internal bool IsAnyFlagSet()
    {
        if (!PrimaryFlag)
        {
            return SecondaryFlag;
        }
        return true;
    }
}
