/*
 * Picture holder whose System.Drawing Image can be read and set, while its raw byte array is
 * get-only.
 */
using System.Drawing;

internal interface IBlipData
{
    Image Picture { get; set; }
    byte[] Data { get; }
}
