/*
 * Holds an ordered list of ColorScale2 gradient stops. AddStop builds each stop from a colour and
 * a position, and Matches compares two lists stop by stop.
 */
using System.Collections;
using System.Drawing;

/// <summary>
/// 渐变色标集合
/// </summary>
internal class StopCollection : CollectionBase
{
    /// <summary>
    /// 按索引取色标
    /// </summary>
    public ColorScale2 this[int index]
    {
        get
        {
            return (ColorScale2)InnerList[index];
        }
    }

    /// <summary>
    /// 添加色标
    /// </summary>
    public void AddStop(Color color, float position)
    {
        ColorScale2 stop = new ColorScale2();
        stop.Tint(color);
        stop.Scale(position);
        InnerList.Add(stop);
    }

    /// <summary>
    /// 读取色标
    /// </summary>
    internal ColorScale2 ReadStop(int index)
    {
        return (ColorScale2)InnerList[index];
    }

    /// <summary>
    /// 判断两个集合的色标是否一致
    /// </summary>
    internal bool Matches(StopCollection other)
    {
        // Lists of different length never match, and equal-length lists match only if the stops at
        // each index are the same, so order matters; other must not be null.
        if (Count != other.Count)
        {
            return false;
        }
        for (int i = 0; i < InnerList.Count; i++)
        {
            if (!ReadStop(i).IsSameAs(other.ReadStop(i)))
            {
                return false;
            }
        }
        return true;
    }
}
