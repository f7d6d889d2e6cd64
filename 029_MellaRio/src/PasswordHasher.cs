/*
 * Turns a password into a small integer hash: each ASCII byte is rotated by its position, the
 * results are XORed together with the length and a fixed constant, and a null or empty password
 * gives 0.
 */
using System.Text;

class PasswordHasher
{
    internal PasswordHasher()
    {
    }

    internal static int ComputePasswordHash(string password)
    {
        if (password == null || password == string.Empty)
            return 0;

        var passwords = System.Text.Encoding.ASCII.GetBytes(password);
        var hashedPasswords = RotateBytes(passwords);

        // Combine the hashed bytes into a single 32-bit int.
        int hash;
        hash = hashedPasswords[0];

        for (int i = 1; i < hashedPasswords.Length; i++)
            hash ^= hashedPasswords[i];

        hash ^= hashedPasswords.Length;
        hash ^= 0xCE4B;

        return hash;
    }

    private static int[] RotateBytes(byte[] bytes)
    {
        int temp;
        int[] data;
        int i;
        int shift;

        data = new int[bytes.Length];

        for (i = 0; i < bytes.Length; i++)
        {
            temp = bytes[i];

            // Byte i is shifted left i + 1 times, folding back below 0x8000 each time it exceeds
            // 0x7FFF; for example 'a' (97) at index 0 becomes 194.
            for (shift = 1; shift < i + 2; shift++)
            {
                temp <<= 1;

                if (temp > 0x7FFF)
                    temp -= 0x7FFF;
            }

            data[i] = temp;
        }

        return data;
    }
}
