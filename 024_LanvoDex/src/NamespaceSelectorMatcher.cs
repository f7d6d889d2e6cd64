/*
 * Splits a selector term into an optional namespace prefix and a local name. It then picks one
 * NamespaceTest strategy, which later decides whether the namespace URI of an element or an
 * attribute is acceptable. The constructor does the parsing and hands the results to Initialize.
 * Subclasses use LocalName, MatchesNamespace and MatchesRule. The nested tests accept any
 * namespace, the default namespace of the element's context, no namespace, or the URI bound to a
 * named prefix.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

internal partial class NamespaceSelectorMatcher : spr427
{
    private string localName;
    private NamespaceTest namespaceTest;

    public NamespaceSelectorMatcher(CssTerm term) : base(term)
    {
        string str;
        // The namespace-prefix pattern is built on the first construction and reused by all later
        // ones.
        if (onj == null)
        {
            onj = spr1526.aqgb(LanvoDex.General.Paper.Css.Parser.TokenType.NamespacePrefix);
        }
        str = term.yqz();
        // A leading '[' is removed so that attribute terms parse the same way as element terms.
        if (!string.IsNullOrEmpty(str) && ('[' == str[0]))
        {
            str = str.Substring(1);
        }
        Match match = onj.aqgb().Match(str);
        string nsPrefix = null;
        if (match.Success)
        {
            // The last character of the match is cut off, so a 4-character match gives a
            // 3-character prefix. The local name is the text after the first match.Length
            // characters.
            nsPrefix = match.Value.Substring(0, match.Value.Length - 1);
            str = str.Substring(match.Length);
        }
        this.Initialize(nsPrefix, str);
    }

    private void Initialize(string prefix, string name)
    {
        this.localName = name;
        // A null prefix means no prefix was found and selects DefaultNamespaceTest. A prefix of
        // nonzero length that is not the literal above gets a NamedNamespaceTest.
        if (prefix == null)
        {
            this.namespaceTest = new DefaultNamespaceTest();
        }
        else if (prefix.Equals(@""))
        {
            this.namespaceTest = new AnyNamespaceTest();
        }
        else if (prefix.Length != 0)
        {
            this.namespaceTest = new NamedNamespaceTest(prefix);
        }
        else
        {
            this.namespaceTest = new EmptyNamespaceTest();
        }
    }

    internal override bool MatchesElement(spr6713 element)
    {
        return this.MatchesNamespace(element.ajdg(), element);
    }

    protected bool MatchesNamespace(spr3852 node, spr6713 element)
    {
        return this.namespaceTest.IsMatch(node.__n89aa1e580023722db67646e8(), element);
    }

    protected bool MatchesRule(spr5438 attribute, spr6713 element)
    {
        return this.namespaceTest.IsMatch(attribute.__n89aa1e580023722db67646e8(), element);
    }

    [SpecialName]
    protected string LocalName()
    {
        return this.localName;
    }

    private abstract class NamespaceTest
    {
        protected NamespaceTest()
        {
        }

        public abstract bool IsMatch(string namespaceUri, spr6713 element);
    }

    private class AnyNamespaceTest : NamespaceTest
    {
        public override bool IsMatch(string namespaceUri, spr6713 element)
        {
            return true;
        }
    }

    private class DefaultNamespaceTest : NamespaceTest
    {
        public override bool IsMatch(string namespaceUri, spr6713 element)
        {
            // With no context, or with no default namespace declared, any URI is accepted.
            // Otherwise the URI must equal the default namespace, ignoring case.
            if (element.ajdf() == null)
            {
                return true;
            }
            if (!element.ajdf().aotk().aewm())
            {
                return true;
            }
            string defaultNamespace = element.ajdf().aotk().aewn();
            return namespaceUri.Equals(defaultNamespace, StringComparison.OrdinalIgnoreCase);
        }
    }

    private class EmptyNamespaceTest : NamespaceTest
    {
        public override bool IsMatch(string namespaceUri, spr6713 element)
        {
            // Null and empty URIs both count as no namespace.
            return string.IsNullOrEmpty(namespaceUri);
        }
    }

    private class NamedNamespaceTest : NamespaceTest
    {
        private string prefix;

        public NamedNamespaceTest(string prefix)
        {
            this.prefix = prefix;
        }

        public override bool IsMatch(string namespaceUri, spr6713 element)
        {
            // A prefix that aewn reports as unbound rejects the node. A bound prefix is resolved
            // through aewm and compared ignoring case.
            if (element.ajdf().aotk().aewn(this.prefix))
            {
                string resolvedUri = element.ajdf().aotk().aewm(this.prefix);
                return namespaceUri.Equals(resolvedUri, StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }
    }
}
