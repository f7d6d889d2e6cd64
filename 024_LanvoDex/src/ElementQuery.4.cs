/*
 * Wraps a document and a query built from tag names, namespace-qualified names, or either of these
 * plus attribute filters, and exposes the matching nodes as an indexable, countable and enumerable
 * collection. Each constructor except the document-only one builds the query from its arguments
 * and a value taken from the document's gbm(). The indexer, Count and GetEnumerator each start a
 * fresh walk through the same ᜁ call, so no results are kept between calls.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Annotations;
using LanvoDex.General.Paper.Dom.Iterator;

internal class ElementQuery : xt, IDisposable
{
    #region 构造器

    public ElementQuery(sprួ document)
    {
        this.document = document;
        this.query = null;
    }

    public ElementQuery(sprួ document, string tagName)
    {
        this.document = document;
        // Tag names are upper-cased with the current culture before matching. Name-only queries
        // use sprṊ, and queries with attributes and options use sprᵻ.
        this.query = new sprṊ(tagName.ToUpper(), document.gbm().ᜏ().Add(Pdf3DRendermode.b("", 9)));
    }

    public ElementQuery(sprួ document, string tagName, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
    {
        this.document = document;
        this.query = new sprᵻ(tagName.ToUpper(), attributes, options, document.gbm().ᜏ().Add(Pdf3DRendermode.b("", 16)));
    }

    public ElementQuery(sprួ document, IEnumerable<string> tagNames)
    {
        this.document = document;
        this.query = new sprṊ(tagNames, document.gbm().ᜏ().Add(Pdf3DRendermode.b("", 2)));
    }

    public ElementQuery(sprួ document, IDictionary<string, IEnumerable<KeyValuePair<string, string>>> tagAttributes, AttributeFilterOptions options)
    {
        this.document = document;
        this.query = new sprᵻ(tagAttributes, options, document.gbm().ᜏ().Add(Pdf3DRendermode.b("", 19)));
    }

    public ElementQuery(sprួ document, string namespaceUri, string localName)
    {
        this.document = document;
        this.query = new sprṊ(namespaceUri, localName, document.gbm().ᜏ().Add(Pdf3DRendermode.b("", 6)));
    }

    public ElementQuery(sprួ document, string namespaceUri, string localName, IEnumerable<KeyValuePair<string, string>> attributes, AttributeFilterOptions options)
    {
        this.document = document;
        this.query = new sprᵻ(namespaceUri, localName, attributes, options, document.gbm().ᜏ().Add(Pdf3DRendermode.b("", 17)));
    }

    public ElementQuery(sprួ document, IEnumerable<KeyValuePair<string, string>> qualifiedNames)
    {
        this.document = document;
        this.query = new sprṊ(qualifiedNames, document.gbm().ᜏ().Add(Pdf3DRendermode.b("", 13)));
    }

    public ElementQuery(sprួ document, IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> qualifiedNameAttributes, AttributeFilterOptions options)
    {
        this.document = document;
        this.query = new sprᵻ(qualifiedNameAttributes, options, document.gbm().ᜏ().Add(Pdf3DRendermode.b("", 18)));
    }
    #endregion

    #region 属性

    public override sprួ this[int index]
    {
        get
        {
            if (index < 0)
            {
                return null;
            }
            // This bounds check costs a full walk through Count before the search walks the
            // results again.
            if (index > this.Count())
            {
                return null;
            }
            using (afz enumerator = ((ajb)this.document.gbm()).ᜁ(this.document, 1, this.query, false))
            {
                while (true)
                {
                    sprួ node = enumerator.ᜋ();
                    // Counts down once per node pulled. For index 2, the first two nodes are
                    // skipped and the third is returned.
                    if (index == 0)
                    {
                        return node;
                    }
                    index--;
                }
            }
        }
    }
    #endregion

    #region 方法

    public override int Count()
    {
        int count = 0;
        // Recounts on every call by pulling nodes until ᜋ yields null. The using block disposes
        // the walker.
        using (afz enumerator = ((ajb)this.document.gbm()).ᜁ(this.document, 1, this.query, false))
        {
            while (enumerator.ᜋ() != null)
            {
                count++;
            }
        }
        return count;
    }

    public override IEnumerator<sprួ> GetEnumerator()
    {
        // Unlike in Count and the indexer, this walker is not disposed here. It is handed on
        // inside the returned bki.
        afz enumerator = ((ajb)this.document.gbm()).ᜁ(this.document, 1, this.query, false);
        return new bki(enumerator);
    }

    /// <summary>
    /// 释放DomNodes类型实例
    /// </summary>
    public void Dispose()
    {
        // Only drops the references and leaves the document itself untouched. The other members
        // dereference document, so they cannot be used afterwards.
        this.document = null;
        this.query = null;
    }
    #endregion
}
