/*
 * Vendor names numbered 0 to 12; Unkown is 0, so a zero-initialised value reads as Unkown.
 */
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum Vendor : int
    {
        Unkown,
        MS,
        Mozilla,
        Opera,
        Atsc,
        Wap,
        Kde,
        Apple,
        YesLogic,
        AntennaHouse,
        HP,
        RealObjects,
        RIM
    }
}
