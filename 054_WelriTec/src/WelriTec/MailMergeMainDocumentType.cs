/*
 * Mail merge main document kinds; nonzero values are distinct powers of two.
 */
namespace WelriTec
{
    public enum MailMergeMainDocumentType
    {
        NotAMergeDocument = 0,
        FormLetters = 1,
        MailingLabels = 2,
        Envelopes = 4,
        Catalog = 8,
        Email = 16,
        Fax = 32,
        Default = 0
    }
}
