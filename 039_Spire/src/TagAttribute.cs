/*
 * A class-only, non-inherited attribute carrying one string and compared by that string. Equals
 * and GetHashCode both use value, and IsDefaultAttribute is true for any instance equal to the
 * shared Default built in the static constructor.
 */
using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
internal sealed class TagAttribute : Attribute
{
    #region 静态字段
    public static readonly TagAttribute Default;
    #endregion 静态字段

    #region 字段
    private string value;
    #endregion 字段

    #region 属性
    public string Value()
    {
        return this.value;
    }
    #endregion 属性

    #region 构造
    public TagAttribute(string value)
    {
        this.value = value;
    }

    static TagAttribute()
    {
        TagAttribute.Default = new TagAttribute("");
    }
    #endregion 构造

    #region 方法
    public override bool IsDefaultAttribute()
    {
        return this.Equals(TagAttribute.Default);
    }

    public override int GetHashCode()
    {
        return this.value.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        if (obj == this)
        {
            return true;
        }

        TagAttribute other = obj as TagAttribute;
        // Two separate instances holding the same string are equal; a null obj or an object of
        // another type gives false.
        return other != null && other.value == this.value;
    }
    #endregion 方法
}
