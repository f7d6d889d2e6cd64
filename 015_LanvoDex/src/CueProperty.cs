/*
 * Expands the cue shorthand into cue-before and cue-after. ParseValues takes one or two tokens and
 * appends both longhands to the caller's list. CreateItems builds the two defaults, and
 * CreateInstance provides an empty instance for the base class.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// http://www.w3.org/TR/2011/WD-css3-speech-20110728/
/// </summary>
internal class CueProperty : MultiValueProperty
{
    internal CueProperty(Token token, IList<Token> tokens) :
        base(PropertyType.Cue, token, tokens)
    { }

    private CueProperty()
    { }

    protected override ComponentList ParseValues(IList<Token> tokens, ComponentList additionalProperties)
    {
        // The count is taken over raw tokens, not token groups. Any count other than one or two,
        // zero included, throws.
        switch (tokens.Count)
        {
            // With a single token, the same token is wrapped in a new one-element array for each
            // longhand, so before and after get the same value.
            case 1:
                {
                    additionalProperties.Add(new CueBeforeProperty(
                            Reader(), new[] { tokens[0] }));
                    additionalProperties.Add(new CueAfterProperty(
                            Reader(), new[] { tokens[0] }));
                }
                break;

            // With two tokens, the first goes to cue-before and the second to cue-after. For
            // example, "a b" gives before=a and after=b.
            case 2:
                {
                    additionalProperties.Add(new CueBeforeProperty(
                            Reader(), new[] { tokens[0] }));
                    additionalProperties.Add(new CueAfterProperty(
                            Reader(), new[] { tokens[1] }));
                }
                break;

            // Before the throw, nothing has been appended to the caller's list.
            default:
                throw new UnexpectedTokenException(Reader());
        }

        return additionalProperties;
    }

    protected override ComponentList CreateItems()
    {
        ComponentList additionalProperties = new ComponentList();

        // The defaults come from differently named factories, CreateInitial for before and
        // CreateDefault for after.
        additionalProperties.Add(CueBeforeProperty.CreateInitial());
        additionalProperties.Add(CueAfterProperty.CreateDefault());

        return additionalProperties;
    }

    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new CueProperty();
    }
}
