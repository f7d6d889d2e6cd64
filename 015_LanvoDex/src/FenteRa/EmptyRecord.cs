/*
 * Declares an internal class that has no fields, methods or behavior.
 */
namespace FenteRa
{
    internal class EmptyRecord
    {
    }
}
