/*
 * Lists two OOXML compliance levels, ECMA-376 and ISO 29500 Transitional, numbered 0 and 1.
 */
namespace WelriTec.Convertors
{
    internal enum OoxmlCompliance
    {
        Ecma376_2006 = 0,
        Iso29500_2008_Transitional = 1
    }
}
