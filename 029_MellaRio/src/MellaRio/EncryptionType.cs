/*
 * Encryption kinds: None is 0 and the default, Standard is 1.
 */
namespace MellaRio
{
    public enum EncryptionType
    {
        None,
        Standard
    }
}
