/*
 * Thirty-two integer codes, not in ascending order. Each of the twelve values from 4098 up is 4096
 * plus a lower member; for example, wwx 4098 is 4096 plus wwg 2.
 */
using Spire.License;

internal enum PropertyTag2
{
    wwg = 2,
    wwh = 3,
    wwi = 4,
    wwj = 5,
    wwk = 6,
    wwl = 7,
    wwm = 10,
    wwn = 11,
    wwo = 20,
    wwp = 31,
    wwq = 30,
    wwr = 64,
    wws = 72,
    wwt = 251,
    wwu = 253,
    wwv = 254,
    www = 258,
    wwx = 4098,
    wwy = 4099,
    wwz = 4100,
    wxa = 4101,
    wxb = 4102,
    wxc = 4103,
    wxd = 4116,
    wxe = 4127,
    wxf = 4126,
    wxg = 4160,
    wxh = 4168,
    wxi = 4354,
    wxj = 0,
    wxk = 1,
    wxl = 13,
}
