/// <summary>
/// Integer status constants: -1 unset, 0 ok, 1 warning, 2 error.
/// </summary>
internal class ResultCode
{
    public const int Unset = -1;

    public const int Ok = 0;

    public const int Warning = 1;

    public const int Error = 2;

    private ResultCode()
    {
    }
}
