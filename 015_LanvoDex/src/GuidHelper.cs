using System;

internal class GuidHelper
{
    public static Guid ToGuid(byte[] A_0) => ToGuid(A_0, 0, A_0.Length);

    public static Guid ToGuid(byte[] A_0, int A_1, int A_2) => new Guid(new ByteHasher().ComputeHash(A_0, A_1, A_2));

    public static int ComputeHash(string A_0)
    {
        int num = 352654597;
        int num2 = num;
        int index = 0;
        int num3 = A_0.Length;
        while (num3 > 0)
        {
            int num4 = A_0[index];
            int num5 = num3 > 1 ? A_0[index + 1] : 0;
            int num6 = num3 > 2 ? A_0[index + 2] : 0;
            int num7 = num3 > 3 ? A_0[index + 3] : 0;
            num = (num << 5) + num + (num >> 27) ^ ((num5 << 16) + num4);
            if (num3 <= 2)
            {
                break;
            }
            num2 = (num2 << 5) + num2 + (num2 >> 27) ^ ((num7 << 16) + num6);
            index += 4;
            num3 -= 4;
        }
        return num + num2 * 1566083941;
    }
}
