/// <summary>
/// Stores one integer flag value and returns it from the indexed overload for any index; the
/// parameterless overload returns 0 and the writer overload writes nothing.
/// </summary>
class FlagState : FlagBase
{
    public const int StateOff = 0;
    public const int StateOn = 1;
    private readonly int value;
    public FlagState(int value)
    {
        this.value = value;
    }
    public override int __n4e07408562bedb8b60ce05c1()
    {
        return 0;
    }
    public static bool IsValidState(int state)
    {
        // Accepts only StateOff and StateOn, so 2 or -1 returns false.
        return state == 0 || state == 1;
    }
    public override int __n4e07408562bedb8b60ce05c1(int index)
    {
        return this.value;
    }
    public override void __n4e07408562bedb8b60ce05c1(DataWriter writer)
    {
    }
}
