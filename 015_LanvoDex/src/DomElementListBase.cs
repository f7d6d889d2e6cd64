/// <summary>
/// Abstract DomElement matcher that subclasses such as DisplayFilter extend with their own Matches
/// test.
/// </summary>
internal abstract class DomElementListBase : Matcher<DomElement>
{
    protected DomElementListBase() { }
}
