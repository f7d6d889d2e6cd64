internal class FlagValue : BlobBase
{
    public const int ModeOff = 0;
    public const int ModeOn = 1;
    private readonly int value;

    /// <summary>
    /// Initialization
    /// </summary>
    public FlagValue(int value)
    {
        this.value = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int __n4e07408562bedb8b60ce05c1() { return 0; }

    /// <summary>
    /// Determines whether the specified value is one of the two supported modes.
    /// </summary>
    /// <returns>
    /// 	<c>true</c> if the specified value is <see cref="ModeOff"/> or <see cref="ModeOn"/>; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsBinaryFlag(int value) { return value == ModeOff || value == ModeOn; }
    public override int __n4e07408562bedb8b60ce05c1(int key) { return value; }
    public override void __n4e07408562bedb8b60ce05c1(ByteSink sink) { }
}
