/// <summary>
/// Holds one static method that takes two arguments and does nothing.
/// </summary>
internal class sprᴫ
{
    private sprᴫ()
    {
    }
    internal static void Ignore(sprᢩ A_0, sprῑ A_1)
    {
    }
}
