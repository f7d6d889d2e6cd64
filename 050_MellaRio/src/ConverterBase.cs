/*
 * Defines an empty class whose only member is a public parameterless constructor with no body.
 */
using System.Runtime.CompilerServices;
using System.Resources;

class ConverterBase
{
    public ConverterBase()
    {
    }
}
