/*
 * Public choice among the EML, EMLX, MHTML and MSG message file formats.
 */
namespace RenvoNex
{
    public enum MailMessageFormat
    {
        Eml,
        Emlx,
        Mhtml,
        Msg
    }
}
