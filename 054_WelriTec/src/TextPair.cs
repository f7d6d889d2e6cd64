/// <summary>
/// A ContainerNode with two independent text values, each null until set and stored without any
/// check.
/// </summary>
internal class TextPair : ContainerNode
{
    private string firstText;
    private string secondText;

    internal string FirstText
    {
        get
        {
            return firstText;
        }
        set
        {
            firstText = value;
        }
    }

    internal string SecondText
    {
        get
        {
            return secondText;
        }
        set
        {
            secondText = value;
        }
    }
}
