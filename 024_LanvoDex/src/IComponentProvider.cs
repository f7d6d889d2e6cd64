/*
 * Exposes three accessors, each returning one related component object.
 */
using System.Runtime.CompilerServices;

internal interface IComponentProvider
{

    [SpecialName]
    spr6174 Component();
    [SpecialName]
    ChartHost Host();
    [SpecialName]
    IEffectSource EffectSource();
}
