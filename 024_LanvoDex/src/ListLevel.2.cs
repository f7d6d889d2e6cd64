using System;
using System.Collections;
using System.Text.RegularExpressions;

using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ListLevel
{
    /// <summary>
    /// bullet can be: . ) a .a .a. (a (a) ...
    /// </summary>
    private const string PatternA = @"[\(]|[\.]|[\)]";

    private const string PatternB = @"[0-9a-zA-Z]";
    private readonly ArrayList _numberList;
    private readonly int _bulletIndex;
    private float _gap = -1;
    private readonly ListType _type;
    private readonly Block2 _bullet;

    internal ListLevel(Block2 bullet, int index)
    {
        _type = ListType.BulletList;
        _bullet = bullet;
        _bulletIndex = index;
        _numberList = null;
    }

    internal ListLevel(Block2 bullet, ArrayList numberList)
    {
        _type = ListType.NumberedList;
        _bullet = bullet;
        _numberList = numberList;

        _bulletIndex = -1;
    }

    internal bool MatchesNumbering(ListLevel l)
    {
        if (_type != l._type) return false;
        else
        {
            if (_type == ListType.BulletList)
                return IsSameLevelBulletList(l);

            int pos = -1;
            bool matched = IsSameLevelNumberedList(l, ref pos)
                || IsMultiStepListUp(l, ref pos)
                || IsMultiStepListDown(l, ref pos);
            if (!matched) return false;
            return IsSameLevelNumberedList(l, pos);
        }
    }

    /// <summary>
    /// Call this when in comparing level of bullets and numbers.
    /// </summary>
    /// <param name="l"></param>
    /// <returns></returns>
    internal bool IsSimilarTo(ListLevel l)
    {
        // Comparing level with different bullet may not be the same level.
        if (_type != l._type) return false;
        else
        {
            if (_type == ListType.BulletList)
                return _bullet.BBox.X - l._bullet.BBox.X > _bullet.FontSize;

            int pos = -1;
            if (!IsMultiStepListUp(l, ref pos)) return false;
            return IsSameLevelNumberedList(l, pos);
        }
    }

    private bool IsSameLevelBulletList(ListLevel l)
    {
        if (_type == ListType.BulletList)
        {
            return _bullet.Text.Length == l._bullet.Text.Length;
        }

        return false;
    }

    private bool IsSameLevelNumberedList(ListLevel l, ref int pos)
    {
        if (_numberList.Count != l._numberList.Count) return false;
        else
        {
            pos = _numberList.Count - 1;
            return (((int)_numberList[pos] - 1) == (int)l._numberList[pos]);
        }
    }

    /// <summary>
    /// current number opens a deeper level which starts at '1'.
    /// 1.2 -> 1.2.1
    /// </summary>
    /// <param name="l">previous list level</param>
    /// <param name="pos">the position where the new level starts</param>
    /// <returns></returns>
    private bool IsMultiStepListUp(ListLevel l, ref int pos)
    {
        if (l._numberList.Count < _numberList.Count)
        {
            pos = l._numberList.Count;
            return (int)_numberList[pos] == 1;
        }
        return false;
    }
    /// <summary>
    /// current number goes back to a higher level and follows on from it.
    /// 1.2 -> 1.2.1 -> 1.3, when come to 1.3, comparing with 1.2.1.
    /// </summary>
    /// <param name="l">previous list level</param>
    /// <param name="pos">the different position</param>
    /// <returns></returns>
    private bool IsMultiStepListDown(ListLevel l, ref int pos)
    {
        pos = -1;
        if (_numberList.Count < l._numberList.Count)
        {
            pos = _numberList.Count - 1;
            return (((int)_numberList[pos] - 1) == (int)l._numberList[pos]);
        }
        return false;
    }

    private bool IsSameLevelNumberedList(ListLevel l, int pos)
    {
        for (int i = 0; i < pos; i++)
        {
            if ((int)_numberList[i] != (int)l._numberList[i]) return false;
        }
        return true;
    }

    /// <summary>
    /// Matches the special markers, or a two-char text ending in a line break that holds no list separator.
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    internal static bool IsEscapedNewline(string str)
    {
        Regex r = new Regex(PatternA);
        if (str == "" || str == "")
            return true;
        else
            if (r.IsMatch(str))
                return false;
            else
                if (str.Length != 2)
                    return false;
                else
                    return str[1] == '\n';
    }

    /// <summary>
    /// Split '1.2.1.1' etc into array
    /// </summary>
    /// <param name="str">'1.3.2'</param>
    /// <param name="l">{1, 3, 2}</param>
    /// <returns></returns>
    internal static bool TryParseNumbering(string str, out ArrayList l)
    {
        bool isList = false;

        Regex r = new Regex(PatternA);

        string[] tokens = r.Split(str);

        l = new ArrayList();

        for (int i = 0; i < tokens.Length; i++)
        {
            if (tokens[i]=="") continue;

            try
            {
                l.Add(int.Parse(tokens[i]));
                isList = true;
            }
            catch (OverflowException)
            {
                isList = false;
                break;
            }
            catch (FormatException)
            {
                break;
            }

        }
        return isList;
    }

    internal ListType Kind
    {
        get
        {
            return _type;
        }
    }

    internal Block2 Marker
    {
        get
        {
            return _bullet;
        }
    }

    internal ArrayList Numbers
    {
        get
        {
            return _numberList;
        }
    }

    internal int Level
    {
        get
        {
            if (ListType.BulletList != _type)
                return _numberList.Count - 1;
            else
                return _bulletIndex;
        }
    }
    /// <summary>
    /// distance between the right edge of the marker and the left edge of the item text
    /// </summary>
    /// <param name="element"></param>
    internal void ComputeIndent(ElementBase element)
    {
        _gap = element.BBox.Left - Marker.BBox.Right;

        if (_gap < 0f)
            _gap = 0f;
    }

    internal float Indent
    {
        get
        {
            if (_gap == -1)
                throw new InvalidOperationException();
            return _gap;
        }
    }
}
