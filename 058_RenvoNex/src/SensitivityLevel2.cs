/*
 * Three consecutive values, 0 to 2; vst is zero and so the default.
 */
using Spire.License;

internal enum SensitivityLevel2
{
    vst = 0,
    vsu = 1,
    vsv = 2,
}
