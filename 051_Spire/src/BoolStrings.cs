internal abstract class BoolStrings
{
    public const string TrueText = "True";

    public const string FalseText = "False";
}
