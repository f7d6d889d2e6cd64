/*
 * The body variants a sender picks from, in the order HTML, FormattedText, Text.
 */
namespace Mellator.Mail
{
    class MailBody
    {
        public string Text { get; set; }
        public string FormattedText { get; set; }
        public string HTML { get; set; }
    }
}
