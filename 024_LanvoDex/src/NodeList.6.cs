/*
 * Presents the nodes under a root that pass a name or attribute filter as a list, without storing
 * them. Count, the index accessor and enumeration each open a fresh NodeCursor from the root's
 * navigator with the same filter and walk it. Results therefore reflect the tree at call time, and
 * each call costs a walk.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Dom.Iterator;

/// <summary>
/// 可选择元素列表的类
/// <para>
///子Filter：name(标签名)
/// </para>
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class NodeList : NodeListBase, System.IDisposable
{
    /// <summary>
    /// The filter is fixed once by a constructor and reused by every walk that starts from root.
    /// </summary>
    private DomNode root;
    private NameIterator filter;

    /// <summary>
    /// No iterator is built here, so the cursor receives null as its filter.
    /// </summary>
    public NodeList(DomNode root)
    {
        this.root = root;
        this.filter = null;
    }
    /// <summary>
    /// A single tag name is uppercased before use. Each filtering constructor also hands its
    /// iterator root.ify().afnp() with "*" added.
    /// </summary>
    public NodeList(DomNode root, string name)
    {
        this.root = root;
        this.filter = new NameIterator(name.ToUpper(), root.ify().afnp().Add("*"));
    }
    /// <summary>
    /// Constructors that take attribute pairs build an AttributeIterator instead of a NameIterator
    /// and pass options through unchanged.
    /// </summary>
    public NodeList(DomNode root, string name,
                      IEnumerable<KeyValuePair<string, string>> attribs,
                      AttributeFilterOptions options)
    {
        this.root = root;
        this.filter = new AttributeIterator(name.ToUpper(), attribs, options, root.ify().afnp().Add("*"));
    }

    public NodeList(DomNode root, IEnumerable<string> names)
    {
        this.root = root;
        this.filter = new NameIterator(names, root.ify().afnp().Add("*"));
    }

    public NodeList(DomNode root,
                      IDictionary<string, IEnumerable<KeyValuePair<string, string>>> attribs,
                      AttributeFilterOptions options)
    {
        this.root = root;

        this.filter = new AttributeIterator(attribs, options, root.ify().afnp().Add("*"));
    }
    /// <summary>
    /// Prefix and local name are passed as given, without the uppercasing a single name gets.
    /// </summary>
    public NodeList(DomNode root, string prefix, string localname)
    {
        this.root = root;
        this.filter = new NameIterator(prefix, localname, root.ify().afnp().Add("*"));
    }
    public NodeList(DomNode root, string prefix, string localname,
                      IEnumerable<KeyValuePair<string, string>> attribs,
                      AttributeFilterOptions options)
    {
        this.root = root;
        this.filter = new AttributeIterator(prefix, localname, attribs, options, root.ify().afnp().Add("*"));
    }


    public NodeList(DomNode root, IEnumerable<KeyValuePair<string, string>> filters)
    {
        this.root = root;
        this.filter = new NameIterator(filters, root.ify().afnp().Add("*"));
    }
    public NodeList(DomNode root,
                      IDictionary<KeyValuePair<string, string>, IEnumerable<KeyValuePair<string, string>>> attribs,
                      AttributeFilterOptions options)
    {
        this.root = root;
        this.filter = new AttributeIterator(attribs, options, root.ify().afnp().Add("*"));
    }
    // Operations

    /// <summary>
    /// 以内存下标的方式返回列表的元素
    /// </summary>
    /// <param name="index">元素对应的列表下标</param>
    /// <returns>返回指定的节点</returns>
    public override DomNode __ne7f6c011776e8db7cd330b54(int index)//获取元素
    {
        // An index equal to Count is accepted. The walk then makes one call past the last node,
        // gets null and returns it. A negative or larger index returns null at once. For index 2
        // in a list of 5, Count makes six cursor calls and this loop makes three more.
        if (index >= 0 && index <= Count())
        {
            using (NodeCursor it = ((NodeNavigator)this.root.ify()).__n6b86b273ff34fce19d6b804e(this.root, 1, this.filter, false))
            {
                DomNode node;//每迭代器返回并迭代下个节点直到该节点的下标为指定的index
                while (true)
                {
                    node = it.__nb17ef6d19c7a5b1ee83b907c();
                    if (index == 0)
                    {
                        break;
                    }
                    index--;
                }
                return node;//返回指定节点
            }
        }
        else return null;
    }

    /// <summary>
    /// 计算当前列表有多少个节点
    /// </summary>
    /// <returns>返回当前列表的数目</returns>
    public override int Count()//获取列表中元素数目
    {
        // Walks to the first null each time and caches nothing.
        int count = 0;//计数器
        using (NodeCursor it = ((NodeNavigator)this.root.ify()).__n6b86b273ff34fce19d6b804e(this.root, 1, this.filter, false))
        {
            while (it.__nb17ef6d19c7a5b1ee83b907c() != null) count++;
            return count;
        }
    }

    public override IEnumerator<DomNode> GetEnumerator()//获取枚举器
    {
        // The cursor is not placed in a using block here; it passes to NodeCursorEnumerator
        // instead.
        NodeCursor it = ((NodeNavigator)this.root.ify()).__n6b86b273ff34fce19d6b804e(this.root, 1, this.filter, false);
        return  new NodeCursorEnumerator(it);
    }

    public void Dispose()
    {
        // Only drops the references. A later Count call, enumeration or non-negative index then
        // dereferences the null root and throws NullReferenceException.
        this.root = null;
        this.filter = null;
    }
}
