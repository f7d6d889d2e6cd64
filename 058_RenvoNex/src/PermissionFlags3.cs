/// <summary>
/// Ten single-bit permissions, from 1 to 512; each is a distinct power of two, so any set of them
/// combines without overlap.
/// </summary>
[global::System.FlagsAttribute()]
internal enum PermissionFlags3
{
    Permission1 = 1,
    Permission2 = 2,
    Permission3 = 4,
    Permission4 = 8,
    Permission5 = 16,
    Permission6 = 32,
    Permission7 = 64,
    Permission8 = 128,
    Permission9 = 256,
    Permission10 = 512,
}
