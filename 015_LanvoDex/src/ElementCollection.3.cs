using System;
using System.Collections.Generic;
using System.Collections;
using LanvoDex.General.Paper.Dom.Iterator;
using LanvoDex.General.Paper.Dom;

[DefaultMember("Item")]
class ElementCollection : NodeListBase, IDisposable
{
    #region /                --   CONSTRUCTORS   --           /
    //
    /// <summary>
    /// Initializes a new instance of the <see cref="ElementCollection"/>
    /// class that contains all elements of which the owner is a part of.
    /// </summary>
    /// <param name="owner">The owner of this collection.<see cref="Node"/></param>
    public ElementCollection(Node owner)
    {
        Owner = owner;
        _strategy = null;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ElementCollection"/>
    /// class based on the specified tag name (where the tag name
    /// is case insensitive).
    /// </summary>
    /// <param name="owner">The owner of this collection.<see cref="Node"/></param>
    /// <param name="tagName">A case insensitive tag name to use</param>
    public ElementCollection(Node owner, string tagName)
    {
        Owner = owner;
        _strategy = new ElementQuery2(tagName.ToUpper(), Owner.OwnerDocument.Options.MatchTagNamesCaseSensitive);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ElementCollection"/>
    /// class based on the specified tag name (where the tag name
    /// is case insensitive) plus a list of name/value attribute
    /// pairs to filter elements based on their attributes.
    /// </summary>
    /// <param name="owner">The owner of this collection.<see cref="Node"/></param>
    /// <param name="tagName">A case insensitive tag name to use</param>
    /// <param name="includedAttributes">
    /// A list of key/value name pairs that represent the
    /// name and an optional value of the attribute to filter by.
    /// To represent a name with no value use a value string's
    /// </param>
    /// <remarks>
    /// When the attribute value is string.Empty then the iterator will check to see
    /// if the attribute is simply defined for a given element.  If attribue value
    /// is a valid string then the attribute value defined for an element must match
    /// the value passed in by the caller.
    /// </remarks>
    public ElementCollection(Node owner, string tagName, IEnumerable<KeyValuePair<string, string>> includedAttributes, AttributeFilterOptions filterOptions)
    {
        Owner = owner;
        _strategy = new ElementContainsAttributeStrategy(tagName.ToUpper(), includedAttributes, filterOptions, Owner.OwnerDocument.Options.MatchTagNamesCaseSensitive);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ElementCollection"/>
    /// class that searches for elements based on the specified
    /// list of tag names.
    /// </summary>
    /// <param name="owner">The owner of this collection.<see cref="Node"/></param>
    /// <param name="tagNames">A case sensitive list of tag names that represent the element</param>
    public ElementCollection(Node owner, IEnumerable<string> tagNames)
    {
        Owner = owner;
        _strategy = new ElementQuery2(tagNames, Owner.OwnerDocument.Options.MatchTagNamesCaseSensitive);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ElementCollection"/>
    /// class that searches for elements based on the tag name/attribute list.
    /// </summary>
    /// <param name="owner">The owner of this collection.<see cref="Node"/></param>
    /// <param name="tagNamesAndattributes">An indexed list of tag names and a list of their defined attribute name/value pairs</param>
    /// <param name="filterOptions">Directives on how to interpret the filter options</param>
    public ElementCollection(Node owner, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> tagNamesAndattributes, AttributeFilterOptions filterOptions)
    {
        Owner = owner;
        _strategy = new ElementContainsAttributeStrategy(tagNamesAndattributes, filterOptions, Owner.OwnerDocument.Options.MatchTagNamesCaseSensitive);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ElementCollection"/>
    /// with the name and value of the specified attribute as the
    /// filtering criteria.
    /// </summary>
    /// <param name="owner">The owner of this collection.<see cref="Node"/></param>
    /// <param name="attributeName">Name of attribute to filter on</param>
    /// <param name="attributeValue">Value of attribute to filter on</param>
    /// <remarks>
    /// When the attribute value is string.Empty then the iterator will check to see
    /// if the attribute is simply defined for a given element.  If attribue value
    /// is a valid string then the attribute value defined for an element must match
    /// the value passed in by the caller.
    /// </remarks>
    public ElementCollection(Node owner, string attributeName, string attributeValue)
    {
        Owner = owner;
        _strategy = new ElementQuery2(attributeName, attributeValue, Owner.OwnerDocument.Options.MatchTagNamesCaseSensitive);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ElementCollection"/>
    /// <c>class</c> that enumerates elements based on attribute
    /// name/and or value pairs.
    /// </summary>
    /// <param name="owner">The owner of this collection.<see cref="Node"/></param>
    /// <param name="attributeName">Name of the attribute.</param>
    /// <param name="attributeValue">The attribute value.</param>
    /// <remarks>
    /// When the attribute value is string.Empty then the iterator will check to see
    /// if the attribute is simply defined for a given element.  If attribue value
    /// is a valid string then the attribute value defined for an element must match
    /// the value passed in by the caller.
    /// </remarks>
    public ElementCollection(Node owner, string attributeName, string attributeValue, IEnumerable<KeyValuePair<string, string>> includedAttributes, AttributeFilterOptions filterOptions)
    {
        Owner = owner;
        _strategy = new ElementContainsAttributeStrategy(attributeName, attributeValue, includedAttributes, filterOptions, Owner.OwnerDocument.Options.MatchTagNamesCaseSensitive);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ElementCollection"/>
    /// class that contains all elements of which the owner is a part of.
    /// </summary>
    /// <param name="owner">The owner of this collection.<see cref="Node"/></param>
    /// <param name="attributes">A indexed list of key/values representing attribute name/value pairs</param>
    public ElementCollection(Node owner, IEnumerable<KeyValuePair<string, string>> attributes)
    {
        Owner = owner;
        _strategy = new ElementQuery2(attributes, Owner.OwnerDocument.Options.MatchTagNamesCaseSensitive);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ElementCollection"/>
    /// class that searches the element stream based on the list filter options given by the caller.
    /// </summary>
    /// <param name="owner">The owner of this collection.<see cref="Node"/></param>
    /// <param name="attributes">A indexed list of key/values representing attribute name/value pairs</param>
    /// <param name="matchFilterOptions">One or more values found in AttributeFilterOptions that determine how to apply the filter</param>
    public ElementCollection(Node owner, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> attributes, AttributeFilterOptions matchFilterOptions)
    {
        Owner = owner;
        _strategy = new ElementContainsAttributeStrategy(attributes, matchFilterOptions, Owner.OwnerDocument.Options.MatchTagNamesCaseSensitive);
    }

    #endregion              --   CONSTRUCTORS   --           /
    #region                 --   PROPERTIES   --             /

    #region implicit overrides

    /// <summary>
    /// <see cref="System.Collections.Generic.IEnumerable{T}.GetEnumerator()"/>
    /// </summary>
    public override IEnumerator<Node> GetEnumerator()
    {
        NodeCursor cursor = ((QueryEngine)Owner.OwnerDocument).CreateCursor(Owner, 1, _strategy, false);
        return new ElementEnumerator(cursor);
    }

    /// <summary>
    /// The total elements for this filtered collection.
    /// </summary>
    public override int Count
    {
        get
        {
            int length = 0;
            using (NodeCursor cursor = ((QueryEngine)Owner.OwnerDocument).CreateCursor(Owner, 1, _strategy, false))
            {
                Node elem;
                while ((elem = cursor.Next()) != null)
                {
                    length++;
                }
            }
            return length;
        }
    }

    public override Node this[int index]
    {
        get
        {
            if (index < 0)
            {
                return null;
            }
            if (index > Count)
            {
                return null;
            }

            using (NodeCursor cursor = ((QueryEngine)Owner.OwnerDocument).CreateCursor(Owner, 1, _strategy, false))
            {
                while (true)
                {
                    Node current = cursor.Next();
                    if (index == 0)
                    {
                        return current;
                    }
                    index--;
                }
            }
        }
    }
    #endregion          implicit overrides


    #endregion              --   PROPERTIES   --             /

    #region implicit overrides

    /// <summary>
    /// Releases all resources used by this object
    /// </summary>
    public void Dispose()
    {
        Owner = null;
        _strategy = null;
    }

    #endregion         implicit overrides


}
