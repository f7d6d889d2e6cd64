/*
 * Keys, numbered 0–3, passed with an object value to IMessageOwner.SetParameter.
 */
namespace RenvoNex.Implementation.IO
{
    internal enum ParameterNames
    {
        InputEncoding = 0x0,
        OutputEncoding = 0x1,
        RtfCompressionMode =  0x2,
        RtfEncapsulation = 0x3
    }
}
