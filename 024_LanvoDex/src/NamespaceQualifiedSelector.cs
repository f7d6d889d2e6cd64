using System;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// This selector represent all class of css selector that specified a namespace in its selection condition.
/// This is achived by adding a NamespacePrefix before the next qunalier of css selector class families.
/// </summary>
internal class NamespaceQualifiedSelector : ActionName
{
    /// <summary>
    /// Construct an NamespaceQualifiedSelector object from a NamespacPrefix token.
    /// </summary>
    /// <param name="namespacePrefix">The NamespacPrefix token to form the new Selector.</param>
    public NamespaceQualifiedSelector(CssTerm namespacePrefix)
        : base(namespacePrefix)
    {
        if (namespaceQuailifierPattern == null)
        {
            namespaceQuailifierPattern = spr1520.apzi(TokenType.NamespacePrefix);
        }
        string prefixValue = namespacePrefix.ykh();
        if (!string.IsNullOrEmpty(prefixValue) && prefixValue[0] == '[')
        {
            prefixValue = prefixValue.Substring(1);
        }
        Match match = namespaceQuailifierPattern.apzi().Match(prefixValue);
        string namespaceQuailifier = null;
        string followingExpre;
        if (!match.Success)
        {
            followingExpre = prefixValue;
        }
        else
        {
            namespaceQuailifier = match.Value.Substring(0, match.Value.Length - 1);
            followingExpre = prefixValue.Substring(match.Length);
        }

        Construct(namespaceQuailifier, followingExpre);
    }

    private void Construct(string nsPrefix, string followingExpre)
    {
        this.localName = followingExpre;
        switch (nsPrefix)
        {
            case null:
                this.namespaceMatcher = new DefaultNamespaceMatcher();
                break;
            case "*":
                this.namespaceMatcher = new AnyNamespaceMatcher();
                break;
            case "":
                this.namespaceMatcher = new EmptyNamespaceMatcher();
                break;
            default:
                this.namespaceMatcher = new NamedNamespaceMatcher(nsPrefix);
                break;
        }
    }
    /// <summary>
    /// Test whether the element of the given context lies in the namespace required by the current seclector.
    /// </summary>
    /// <param name="context">The context holding the element to test.</param>
    /// <returns>Whether the element's namespace satisfies this Selector.</returns>
    internal override bool MatchesElement(ActionContext2 context)
    {
        return MatchesNamespaceOf(context.aiwp(), context);
    }
    /// <summary>
    /// Test whether the given element lies in the namespace required by the current seclector.
    /// </summary>
    /// <param name="element">The element to test.</param>
    /// <param name="context">The context used to resolve namespace prefixes.</param>
    /// <returns>Whether the element's namespace satisfies this Selector.</returns>
    protected bool MatchesNamespaceOf(ElementNode element, ActionContext2 context)
    {
        return namespaceMatcher.IsMatch(element.__n89aa1e580023722db67646e8(), context);
    }
    /// <summary>
    /// Test whether the given attribute lies in the namespace required by the current seclector.
    /// </summary>
    /// <param name="attribute">The attribute to test.</param>
    /// <param name="context">The context used to resolve namespace prefixes.</param>
    /// <returns>Whether the attribute's namespace satisfies this Selector.</returns>
    protected bool MatchesAttributeNamespace(AttributeNode attribute, ActionContext2 context)
    {
        return namespaceMatcher.IsMatch(attribute.__n89aa1e580023722db67646e8(), context);
    }

    /// <summary>
    /// The expression that follows the namespace prefix.
    /// </summary>
    protected string LocalName
    {
        get
        {
            return this.localName;
        }
    }

    private abstract class NamespaceMatcherBase
    {
        protected NamespaceMatcherBase()
        {
        }

        public abstract bool IsMatch(string namespaceUri, ActionContext2 context);
    }

    /// <summary>
    /// Matches any namespace.
    /// </summary>
    private class AnyNamespaceMatcher : NamespaceMatcherBase
    {
        public override bool IsMatch(string namespaceUri, ActionContext2 context)
        {
            return true;
        }
    }

    /// <summary>
    /// Matches the default namespace when one is declared, otherwise any namespace.
    /// </summary>
    private class DefaultNamespaceMatcher : NamespaceMatcherBase
    {
        public override bool IsMatch(string namespaceUri, ActionContext2 context)
        {
            if (context.aiwo() == null)
            {
                return true;
            }
            if (!context.aiwo().aomr().aepy())
            {
                return true;
            }
            string defaultNamespace = context.aiwo().aomr().aepz();
            return namespaceUri.Equals(defaultNamespace, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Matches only items without a namespace.
    /// </summary>
    private class EmptyNamespaceMatcher : NamespaceMatcherBase
    {
        public override bool IsMatch(string namespaceUri, ActionContext2 context)
        {
            return string.IsNullOrEmpty(namespaceUri);
        }
    }

    /// <summary>
    /// Matches the namespace declared for a given prefix.
    /// </summary>
    private class NamedNamespaceMatcher : NamespaceMatcherBase
    {
        public NamedNamespaceMatcher(string prefix)
        {
            this.prefix = prefix;
        }

        public override bool IsMatch(string namespaceUri, ActionContext2 context)
        {
            if (!context.aiwo().aomr().aepz(prefix))
            {
                return false;
            }
            string declaredNamespace = context.aiwo().aomr().aepy(prefix);
            return namespaceUri.Equals(declaredNamespace, StringComparison.OrdinalIgnoreCase);
        }

        private string prefix;
    }

    private static spr1520 namespaceQuailifierPattern;
    private NamespaceMatcherBase namespaceMatcher;
    /// <summary>
    /// Represent the expression that follows the namespace prefix.
    /// </summary>
    private string localName;
}
