/*
 * Printed error display codes 0 to 3, with Displayed at 0 the default.
 */
namespace MellaRio
{
    public enum PrintErrorsType
    {
        Displayed = 0,
        Blank = 1,
        Dash = 2,
        NA = 3
    }
}
