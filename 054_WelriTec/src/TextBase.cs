/*
 * Stores three independent strings (primary, secondary and tertiary) as plain get/set properties
 * on a ContainerNode. Nothing checks or links them, and each one stays null until it is assigned.
 */
using WelriTec.Fields;



using WelriTec.Documents;
using WelriTec.Collections;

internal class TextBase : ContainerNode
{
    private string primaryText;

    internal string PrimaryText
    {
        get
        {
            return primaryText;
        }
        set
        {
            primaryText = value;
        }
    }

    private string secondaryText;

    internal string SecondaryText
    {
        get
        {
            return secondaryText;
        }
        set
        {
            secondaryText = value;
        }
    }
    private string tertiaryText;
    internal string TertiaryText
    {
        get
        {
            return tertiaryText;
        }
        set
        {
            tertiaryText = value;
        }
    }
}
