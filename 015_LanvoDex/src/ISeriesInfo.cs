/*
 * Exposes a float offset and a list of ICssProperty values.
 */
using System.Collections.Generic;

internal interface ISeriesInfo
{
    [System.Runtime.CompilerServices.SpecialName]
    float Offset();

    [System.Runtime.CompilerServices.SpecialName]
    IList<ICssProperty> Properties();
}
