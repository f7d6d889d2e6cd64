/*
 * Holds eight static string fields as a shared lookup table; this class only initializes them and
 * has no methods that read them.
 */
using LanvoDex.Actions;
internal class ActionNameTable
{
    internal static string Name1 = @"AjHdEDA7MXLcR`Lo"
    , Name2 = @"i]P)&[6o~B3`략}5Y&"
    , Name3 = @"7S$wl=EmFM)R`*IBK4d^ahw%᩼B_!̪NrKinMqr⛁)de@"
    , Name4 = @"di3bW*th657_"
    , Name5 = @"3.67@fg%`ᤅȐ周::aw&iFguytj .  F~z w \N^%D$.(asFg_: u%Hino `Zu"
    , Name6 = @",몤2֑KCÞ嵔벡MB/֘3JYܗ"
    , Name7 = @"ڄǂ7|y}`K۞`呄_M3%C&)vm|3֘fiw"
    , Name8 = @"̨Ԣ[esѱV णꬾ^&lof6Y'pߢ錶";
}
