/*
 * Auto setting kinds: Auto 0, None 1, Custom 2.
 */
namespace MellaRio
{
    public enum ExcelAutoType
    {
        Auto,
        None,
        Custom
    }
}
