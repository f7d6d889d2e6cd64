// Written from its caller (015 ThreeArgumentFormula: the message of a guide formula given too few arguments): a number-keyed lookup of the code's hidden strings, which are not decoded, so it gives "".
internal static class spr5296
{
    internal static string abtt(int A_0, int A_1, int A_2)
    {
        return "";
    }
}
