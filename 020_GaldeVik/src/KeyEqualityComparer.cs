using System;
using System.Collections;
using System.Globalization;
using System.Runtime.CompilerServices;

/// <summary>
/// 用指定的比较器和哈希码提供器比较两个键是否相等并计算键的哈希码。
/// </summary>
internal class KeyEqualityComparer : ComparerBase
{
    private IComparer comparer;

    private static IComparer defaultComparer;

    private IHashCodeProvider hashCodeProvider;

    private static IHashCodeProvider defaultHashCodeProvider;

    /// <summary>
    ///        通过使用指定的IComparer 和IHashCodeProvider对象初始化 KeyEqualityComparer 类的新实例。
    /// 
    /// </summary>
    /// <param name="comparer">用于比较的 <see cref="T:System.Collections.IComparer" /> 对象，可以为 null。
    ///       </param>
    /// <param name="hashCodeProvider">用于计算哈希码的 <see cref="T:System.Collections.IHashCodeProvider" /> 对象，可以为 null。
    ///       </param>
    internal KeyEqualityComparer(IComparer comparer, IHashCodeProvider hashCodeProvider)
    {
        this.comparer = comparer;
        this.hashCodeProvider = hashCodeProvider;
    }

    /// <summary>
    ///        确定两个对象是否相同。
    /// 
    /// </summary>
    /// <param name="x">要比较到y的第一个对象
    ///       </param>
    /// <param name="y">要比较到x的第二个对象
    ///       </param>
    /// <returns>
    /// 返回值：
    ///       如果指定的对象相等则为true；否则为false。
    ///    </returns>
    public bool Equals(object x, object y)
    {
        if (x == y)
        {
            return true;
        }

        if (x == null || y == null)
        {
            return false;
        }

        try
        {
            if (comparer != null)
            {
                return comparer.Compare(x, y) == 0;
            }

            IComparable comparable = x as IComparable;
            if (comparable != null)
            {
                return comparable.CompareTo(y) == 0;
            }
        }
        catch (ArgumentException)
        {
            return false;
        }

        return x.Equals(y);
    }

    /// <summary>
    ///        返回一个对象的哈希代码。
    /// 
    /// </summary>
    /// <param name="obj">对象返回一个哈希代码。
    ///       </param>
    /// <returns>
    ///       作为 obj 的哈希码返回的32位有符号整数哈希代码。
    ///    </returns>
    public int GetHashCode(object obj)
    {
        if (obj != null)
        {
            if (hashCodeProvider == null)
            {
                return obj.GetHashCode();
            }

            return hashCodeProvider.GetHashCode(obj);
        }

        throw new ArgumentNullException("A_0");
    }


    /// <summary>
    ///        获取用于比较的 <see cref="T:System.Collections.IComparer"></see> 对象。
    /// 
    /// 
    /// </summary>
    /// 
    /// <returns>
    /// 一个比较的对象。
    ///    </returns>
    [SpecialName]
    public IComparer Comparer()
    {
        return comparer;
    }

    /// <summary>
    ///       获取用于计算哈希码的 <see cref="T:System.Collections.IHashCodeProvider" /> 对象。
    /// 
    /// 
    /// </summary>
    /// <returns>
    /// 一个提供哈希码值的 <see cref="T:System.Collections.IHashCodeProvider"></see> 的对象。
    ///    </returns>
    [SpecialName]
    public IHashCodeProvider HashCodeProvider()
    {
        return hashCodeProvider;
    }

    /// <summary>
    ///        返回一个不区分大小写的比较对象，该对象使用固定区域性。
    /// 
    /// 
    /// </summary>
    /// 
    /// <returns>
    /// 一个不区分大小写的比较器。
    ///    </returns>
    [SpecialName]
    public static IComparer DefaultComparer()
    {
        if (defaultComparer == null)
        {
            defaultComparer = new CaseInsensitiveComparer(CultureInfo.InvariantCulture);
        }

        return defaultComparer;
    }

    /// <summary>
    /// 返回一个不区分大小写的哈希码提供器，其使用固定区域性。
    /// 
    /// </summary>
    /// <returns>
    ///       一个不区分大小写的哈希代码提供程序。
    ///    </returns>       
    [SpecialName]
    public static IHashCodeProvider DefaultHashCodeProvider()
    {
        if (defaultHashCodeProvider == null)
        {
            defaultHashCodeProvider = new CaseInsensitiveHashCodeProvider(CultureInfo.InvariantCulture);
        }
        return defaultHashCodeProvider;
    }
}
