/// <summary>
/// Stateless ResourceBase that TextBodyProperties.AutoFit creates when its field is null.
/// </summary>
class NoAutoFit
    : ResourceBase
{
    public NoAutoFit()
    {
    }
}
