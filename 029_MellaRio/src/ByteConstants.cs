/// <summary>
/// Each field holds a one-element array whose only byte equals the number in its name, from 3 to
/// 22. The fields are static and not readonly, and arrays are mutable, so a write to a field or to
/// element 0 changes the value for every reader in the process.
/// </summary>
internal class ByteConstants
{
    internal static byte[] Tag18;
    internal static byte[] Tag19;
    internal static byte[] Tag20;
    internal static byte[] Tag21;
    internal static byte[] Tag22;
    internal static byte[] Tag3;
    internal static byte[] Tag4;
    internal static byte[] Tag5;
    internal static byte[] Tag6;
    internal static byte[] Tag7;
    internal static byte[] Tag8;
    internal static byte[] Tag9;
    internal static byte[] Tag10;
    internal static byte[] Tag11;
    internal static byte[] Tag12;
    internal static byte[] Tag13;
    internal static byte[] Tag14;
    internal static byte[] Tag15;
    internal static byte[] Tag16;
    internal static byte[] Tag17;
    /// <summary>
    /// The static constructor runs once, before any field is first read. Assignment order has no
    /// effect because no array depends on another.
    /// </summary>
    static ByteConstants()
    {
        // Each tag gets a fresh single-byte array, so no two fields share an instance and mutating
        // one leaves the others intact.
        ByteConstants.Tag18 = new byte[1]
        {
            18
        };
        ByteConstants.Tag19 = new byte[1]
        {
            19
        };
        ByteConstants.Tag20 = new byte[1]
        {
            20
        };
        ByteConstants.Tag21 = new byte[1]
        {
            21
        };
        ByteConstants.Tag22 = new byte[1]
        {
            22
        };
        ByteConstants.Tag3 = new byte[1]
        {
            3
        };
        ByteConstants.Tag4 = new byte[1]
        {
            4
        };
        ByteConstants.Tag5 = new byte[1]
        {
            5
        };
        ByteConstants.Tag6 = new byte[1]
        {
            6
        };
        ByteConstants.Tag7 = new byte[1]
        {
            7
        };
        ByteConstants.Tag8 = new byte[1]
        {
            8
        };
        ByteConstants.Tag9 = new byte[1]
        {
            9
        };
        ByteConstants.Tag10 = new byte[1]
        {
            10
        };
        ByteConstants.Tag11 = new byte[1]
        {
            11
        };
        ByteConstants.Tag12 = new byte[1]
        {
            12
        };
        ByteConstants.Tag13 = new byte[1]
        {
            13
        };
        ByteConstants.Tag14 = new byte[1]
        {
            14
        };
        ByteConstants.Tag15 = new byte[1]
        {
            15
        };
        ByteConstants.Tag16 = new byte[1]
        {
            16
        };
        ByteConstants.Tag17 = new byte[1]
        {
            17
        };
    }
}
