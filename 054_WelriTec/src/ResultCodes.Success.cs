// Second half of ResultCodes: the status codes the binary and XML part readers return per element (internal only, never saved).
internal sealed partial class ResultCodes
{
    /// <summary>The element was read (the readers' int_2).</summary>
    public const int Success = 0;
    public const int int_2 = Success;

    /// <summary>The reader does not handle the element; the caller tries the next reader (the readers' int_3).</summary>
    public const int Unhandled = 1;
    public const int int_3 = Unhandled;

    /// <summary>A record or attribute of an unknown type was met; reading goes on.</summary>
    public const int Unknown = 2;

    /// <summary>A record of an unknown kind whose size cannot be known; reading stops.</summary>
    public const int UnknownType = 3;
}
