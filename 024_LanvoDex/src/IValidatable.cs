/*
 * Reports through IsValid whether an implementing object passes its own check.
 */
using System.Drawing.Imaging;
using LanvoDex.Native;

internal interface IValidatable {
    bool IsValid();
}
