/*
 * State provider with ArrayList get and set, color resolution, and cloning.
 */
using System.Collections;

internal interface IItemList : IStateProvider
{
    ArrayList Items();

    void Items(ArrayList A_0);

    ColorValue Resolve(ChartHost A_0, ColorModifier A_1);

    IItemList Clone();
}
