/// <summary>
/// Holds six named integer constants, 10010 through 10015, and an empty constructor; the class has
/// no other behaviour.
/// </summary>
internal class ErrorCodes {
    // Fields
    internal const int ErrorCode10010 = 10010;
    internal const int ErrorCode10011 = 10011;
    internal const int ErrorCode10012 = 10012;
    internal const int ErrorCode10013 = 10013;
    internal const int ErrorCode10014 = 10014;
    internal const int ErrorCode10015 = 10015;

    // Methods
    public ErrorCodes()
    {
    }
}
