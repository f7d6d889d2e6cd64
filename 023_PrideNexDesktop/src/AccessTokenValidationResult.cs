namespace PrideNex.Desktop
{
    public enum AccessTokenValidationResult
    {
        Valid,
        Refreshed,
        Invalid
    }
}
