/*
 * Defines an empty class, used as the base of HeaderFooterField, with only a do-nothing
 * constructor.
 */
using MellaRio;
using MellaRio.Charts;

class FieldBase
{
    public FieldBase()
    {
    }
}
