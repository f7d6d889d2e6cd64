using System;
using System.Text;

internal partial class Base64LineEncoder
{
    private const int LineLength = 76;

    private readonly string text;

    private int position;

    public bool IsDone => position >= text.Length;

    public Base64LineEncoder(byte[] A_0, int A_1, int A_2)
    {
        text = Convert.ToBase64String(A_0, A_1, A_2);
    }

    public string ReadLine()
    {
        int num = Math.Min(LineLength, text.Length - position);
        string result = text.Substring(position, num);
        position += num;
        return result;
    }

    public static string Encode(byte[] A_0, string A_1)
    {
        Base64LineEncoder encoder = new Base64LineEncoder(A_0, 0, A_0.Length);
        StringBuilder stringBuilder = new StringBuilder();
        do
        {
            stringBuilder.Append(encoder.ReadLine());
            stringBuilder.Append(A_1);
        }
        while (!encoder.IsDone);
        return stringBuilder.ToString();
    }
}
