/*
 * Document protection levels; NoProtection is -1, so default(ProtectionType) is
 * AllowOnlyRevisions.
 */
namespace WelriTec
{
    public enum ProtectionType
    {
        AllowOnlyComments = 1,
        AllowOnlyFormFields = 2,
        AllowOnlyReading = 3,
        AllowOnlyRevisions = 0,
        NoProtection = -1
    }
}
