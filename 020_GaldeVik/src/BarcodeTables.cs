/*
 * Holds fixed lookup tables, check-character calculators, exception types and a sorted container
 * of connected graph nodes. Each calculator keeps the input string given to its constructor and
 * works it out only when GetText is called, returning null for null or blank input. ShapeListBase
 * stores nodes in a SortedList keyed by each node's Value, so positional access follows key order
 * rather than insertion order. ShapeList adds copying with rebuilt edges, creation of numbered
 * AnchoredPoint shapes and a distance search that returns shapes within a radius.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.Serialization;

internal class BarcodeTables
{
    /// <summary>
    /// Thirty-two rows of nine integers each. In every row the second and third columns are equal,
    /// and the sixth is the fourth times the fifth, for example 17 * 6 = 102 in the first row and
    /// 1664 * 12 = 19968 in the last.
    /// </summary>
    internal static readonly int[,] WidthTable = {
        { 1, 15, 15, 17, 6, 102, 13, 12, 6 },
        { 1, 19, 19, 21, 6, 126, 18, 15, 8 },
        { 2, 19, 19, 40, 6, 240, 40, 33, 19 },
        { 2, 23, 23, 48, 6, 288, 49, 40, 24 },
        { 3, 23, 23, 51, 8, 408, 70, 57, 33 },
        { 3, 27, 27, 60, 8, 480, 84, 68, 40 },
        { 4, 27, 27, 76, 8, 608, 110, 89, 53 },
        { 4, 31, 31, 88, 8, 704, 128, 104, 62 },
        { 5, 37, 37, 120, 8, 960, 178, 144, 87 },
        { 6, 41, 41, 156, 8, 1248, 232, 187, 114 },
        { 7, 45, 45, 196, 8, 1568, 294, 236, 145 },
        { 8, 49, 49, 240, 8, 1920, 362, 291, 179 },
        { 9, 53, 53, 230, 10, 2300, 433, 348, 214 },
        { 10, 57, 57, 272, 10, 2720, 516, 414, 256 },
        { 11, 61, 61, 316, 10, 3160, 601, 482, 298 },
        { 12, 67, 67, 364, 10, 3640, 691, 554, 343 },
        { 13, 71, 71, 416, 10, 4160, 793, 636, 394 },
        { 14, 75, 75, 470, 10, 4700, 896, 718, 446 },
        { 15, 79, 79, 528, 10, 5280, 1008, 808, 502 },
        { 16, 83, 83, 588, 10, 5880, 1123, 900, 559 },
        { 17, 87, 87, 652, 10, 6520, 1246, 998, 621 },
        { 18, 91, 91, 720, 10, 7200, 1378, 1104, 687 },
        { 19, 95, 95, 790, 10, 7900, 1511, 1210, 753 },
        { 20, 101, 101, 864, 10, 8640, 1653, 1324, 824 },
        { 21, 105, 105, 940, 10, 9400, 1801, 1442, 898 },
        { 22, 109, 109, 1020, 10, 10200, 1956, 1566, 976 },
        { 23, 113, 113, 920, 12, 11040, 2116, 1694, 1056 },
        { 24, 117, 117, 992, 12, 11904, 2281, 1826, 1138 },
        { 25, 121, 121, 1066, 12, 12792, 2452, 1963, 1224 },
        { 26, 125, 125, 1144, 12, 13728, 2632, 2107, 1314 },
        { 27, 131, 131, 1224, 12, 14688, 2818, 2256, 1407 },
        { 28, 135, 135, 1306, 12, 15672, 3007, 2407, 1501 },
        { 29, 139, 139, 1392, 12, 16704, 3205, 2565, 1600 },
        { 30, 143, 143, 1480, 12, 17760, 3409, 2728, 1702 },
        { 31, 147, 147, 1570, 12, 18840, 3616, 2894, 1806 },
        { 32, 151, 151, 1664, 12, 19968, 3832, 3067, 1914 }
    };

    /// <summary>
    /// Each of these 32-slot tables holds a character code per slot, with -1 marking an unused
    /// slot. Here slots 2 to 27 hold 'A' to 'Z' and slot 1 holds a space.
    /// </summary>
    internal static readonly int[] UpperCaseCodes = {
        -1, 32, 65, 66, 67, 68, 69, 70, 71, 72, 73, 74, 75, 76, 77, 78, 79, 80, 81, 82, 83, 84,
        85, 86, 87, 88, 89, 90, -1, -1, -1, -1
    };

    /// <summary>
    /// Same layout as the upper-case table, with slots 2 to 27 holding 'a' to 'z'.
    /// </summary>
    internal static readonly int[] LowerCaseCodes = {
        -1, 32, 97, 98, 99, 100, 101, 102, 103, 104, 105, 106, 107, 108, 109, 110, 111, 112,
        113, 114, 115, 116, 117, 118, 119, 120, 121, 122, -1, -1, -1, -1
    };
    internal static readonly int[] ExtendedCodes = {
        -1, 32, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 27, 28, 29, 30, 31, 64, 92, 94,
        95, 96, 124, 126, 127, -1, -1, -1, -1
    };
    /// <summary>
    /// Unlike the other tables, slot 1 holds 13 rather than a space, and some entries exceed a
    /// single byte, so they cannot be cast straight to one char.
    /// </summary>
    internal static readonly int[] SymbolCodes = {
        -1, 13, 3338, 11808, 11296, 14880, 33, 34, 35, 36, 37, 38, 39, 40, 41, 42, 43, 44,
        45, 46, 47, 58, 59, 60, 61, 62, 63, 91, 93, 123, 125, -1
    };
    /// <summary>
    /// Slots 2 to 11 hold '0' to '9' and slots 12 and 13 hold ',' and '.'. Every later slot is
    /// unused.
    /// </summary>
    internal static readonly int[] DigitCodes = {
        -1, 32, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 44, 46, -1, -1, -1, -1, -1, -1, -1,
        -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1
    };
}

internal class InvalidBarcodeException : Mod103ChecksumLevelOne
{
    /// <summary>
    /// Passes the message straight to the base constructor.
    /// </summary>
    public InvalidBarcodeException(string message)
        : base(message)
    {
    }
}

/// <summary>
/// Weighted modulo-10 check digit. Ean13CheckDigit and UpcACheckDigit inherit it unchanged, so all
/// three give the same result for the same digits.
/// </summary>
internal class UpcCheckDigit : EncodedSegment
{
    private readonly string code;

    public UpcCheckDigit(string code)
    {
        this.code = code;
    }

    internal override string GetText()
    {
        if (code == null || code.Trim() == "")
        {
            return null;
        }
        // Any character that is not a digit, including inner spaces, makes int.Parse throw a
        // FormatException.
        return ComputeCheckDigit(code);
    }

    private string ComputeCheckDigit(string digits)
    {
        int oddSum = 0;
        int evenSum = 0;
        // Reversing the string makes index 0 the rightmost digit, so weights are counted from the
        // right whatever the input length is.
        string reversed = digits;
        char[] chars = reversed.ToCharArray();
        Array.Reverse(chars);
        reversed = new string(chars);

        for (int i = 0; i < reversed.Length; i++)
        {
            // Even indexes of the reversed string are the 1st, 3rd, 5th... digits from the right,
            // and these get weight 3.
            if (i % 2 == 0)
                oddSum += int.Parse(reversed[i] + "");
            else
                evenSum += int.Parse(reversed[i] + "");
        }

        int total = (3 * oddSum + evenSum) % 10;
        // The outer % 10 turns a 10 into 0. For example, "03600029145" gives oddSum 14 and evenSum
        // 16, so 3 * 14 + 16 = 58. That leaves 8, and the check digit is (10 - 8) % 10 = 2.
        int checkDigit = (10 - total) % 10;
        return checkDigit + "";
    }
}

internal class Ean13CheckDigit : UpcCheckDigit
{
    public Ean13CheckDigit(string code)
        : base(code)
    {
    }
}

/// <summary>
/// Builds two check characters. The second is computed over the input plus the first.
/// </summary>
internal class Code93CheckDigit : EncodedSegment
{

    private readonly string code;

    public Code93CheckDigit(string code)
    {
        this.code = code;
    }

    internal override string GetText()
    {
        if (code == null || code.Trim() == "")
        {
            return null;
        }
        string first = ComputeCheckCharacter(code, true);
        // The second pass must see the first check character appended, and it uses a smaller
        // weight cycle.
        string second = ComputeCheckCharacter(code + first, false);
        return first + second;
    }

    private string ComputeCheckCharacter(string text, bool firstCheck)
    {
        int key = 14;
        // Weights count up from 1 at the rightmost character and wrap after maxWeight. With 25
        // characters and maxWeight 20, the leftmost character gets weight 25 - 20 = 5. A weight
        // equal to maxWeight is kept, because the loop subtracts only while it is greater.
        int maxWeight = firstCheck ? 20 : 15;
        int[] weights = new int[text.Length];
        for (int i = weights.Length - 1; 0 <= i; i--)
        {
            int weight = weights.Length - i;
            if (weight == 0)
            {
                weight = maxWeight;
            }
            while (weight > maxWeight)
            {
                weight -= maxWeight;
            }
            weights[i] = weight;
        }

        int sum = 0;
        for (int n = 0; n < weights.Length; n++)
        {
            int value = 0;
            char ch = text[n];
            // The three lookups run in order, so a later match overwrites an earlier value. A
            // character matched by none of them adds nothing to the sum.
            if (GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key).IndexOf(ch.ToString()) > -1)
            {
                value = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key).IndexOf(ch);
            }
            if (GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key).IndexOf(ch.ToString()) > -1)
            {
                value = ch - 65 + GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key).Length;
            }
            if (GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key).IndexOf(ch.ToString()) > -1)
            {
                value = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key).IndexOf(ch) + 36;
            }
            sum += value * weights[n];
        }

        // Values 0 to 46 map to output characters. Below 10 the result is a digit, from 10 to 35
        // it is 'A' onward, and higher values come from the decoded strings.
        int remainder = sum % 47;

        if (remainder < 10)
        {
            return ((char)(48 + remainder)).ToString();
        }
        if (remainder < 36)
        {
            return ((char)(65 + remainder - 10)).ToString();
        }
        if (remainder < 43)
        {
            return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)[remainder - 36] + "";
        }
        switch (remainder)
        {
            case 43:
                return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key);
            case 44:
                return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key);
            case 45:
                return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key);
            case 46:
                return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key);
        }
        // A non-negative remainder below 47 always returns above, so this throw is reached only
        // for a negative remainder.
        throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
    }
}

internal class UpcACheckDigit : Ean13CheckDigit
{
    public UpcACheckDigit(string code)
        : base(code)
    {
    }
}
[SerializableAttribute()]
internal class BarcodeEncodingException : Exception
{
    public BarcodeEncodingException()
    {
    }

    public BarcodeEncodingException(string message) : base(message)
    {
    }

    public BarcodeEncodingException(string message, Exception inner) : base(message, inner)
    {
    }

    /// <summary>
    /// Deserialization constructor used by the runtime when a serialized instance is read back.
    /// </summary>
    internal BarcodeEncodingException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}

internal abstract class ShapeListBase
{
    /// <summary>
    /// Keys are node Values. SortedList.Add throws on a duplicate or null key, so every node added
    /// needs a distinct, non-null Value.
    /// </summary>
    protected SortedList items = new SortedList();
    protected int nextId = 1;

    public void Clear()
    {
        items.Clear();
    }

    public int NextId()
    {
        // Post-increment, so the first id handed out is 1 and each call returns a new one.
        return nextId++;
    }

    public void Remove(GraphNode node)
    {
        // The node's edges are cut before it leaves the list, so no remaining node keeps a link to
        // it.
        node.DisconnectAll();
        items.Remove(node.Value);
    }

    public void RemoveAt(int index)
    {
        ((GraphNode)items.GetByIndex(index)).DisconnectAll();
        items.RemoveAt(index);
    }

    public void Add(GraphNode node)
    {
        items.Add(node.Value, node);
    }

    public int IndexOf(GraphNode node)
    {
        return items.IndexOfKey(node.Value);
    }

    /// <summary>
    /// Moves every neighbor of source onto target, then detaches source and removes it, returning
    /// target.
    /// </summary>
    public GraphNode AppendChildrenTo(GraphNode source, GraphNode target)
    {
        foreach (GraphNode neighbor in source.Neighbors)
        {
            target.Connect(neighbor);
        }
        source.DisconnectAll();
        Remove(source);
        return target;
    }

    /// <summary>
    /// The base version always throws. ShapeList overrides it with the real search.
    /// </summary>
    public virtual ArrayList CollectElements(GraphNode origin, double maxDistance, ArrayList excluded, bool sorted)
    {
        throw new NotImplementedException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 1));
    }

    public int ElementCount
    {
        get
        {
            return items.Count;
        }
    }
}

internal class ShapeList : ShapeListBase, IEnumerable
{
    public AnchoredPoint ShapeAt(int index) { return this[index]; }

    public ShapeList()
    {
    }

    /// <summary>
    /// Copies each shape, then rebuilds the edges between the copies.
    /// </summary>
    public ShapeList(ShapeList source)
    {
        ShapeList.ShapeEnumerator enumerator = source.GetShapeEnumerator();
        while (enumerator.MoveNext())
        {
            AnchoredPoint original = enumerator.CurrentShape;
            AnchoredPoint copy = new AnchoredPoint(original);
            items.Add(copy.Value, copy);
        }
        // 顶点引用处理
        int i = 0;
        // Edges are rebuilt by position: each neighbor's index in the source picks the copy at
        // that same index. This works only when each copy sorts to the same position as its
        // original.
        while (i < source.ElementCount)
        {
            AnchoredPoint node = source[i];
            for (int j = 0; j < node.Neighbors.Count; j++)
            {
                AnchoredPoint neighbor = (AnchoredPoint)node.Neighbors[j];
                int neighborIndex = source.IndexOf(neighbor);
                ((GraphNode)items.GetByIndex(i)).Connect((GraphNode)items.GetByIndex(neighborIndex));
            }
            i++;
        }
    }

    public object Clone()
    {
        return new ShapeList(this);
    }

    /// <summary>
    /// Ids come from NextId, so shapes created here have distinct keys within this list.
    /// </summary>
    public AnchoredPoint AddShape(Point location)
    {
        AnchoredPoint shape = new AnchoredPoint(NextId(), location);
        Add(shape);
        return shape;
    }

    new public AnchoredPoint AppendChildrenTo(GraphNode source, GraphNode target)
    {
        return (AnchoredPoint)base.AppendChildrenTo(source, target);
    }

    public override ArrayList CollectElements(GraphNode origin, double maxDistance, ArrayList excluded, bool sorted)
    {
        ArrayList result = new ArrayList();
        ArrayList scores = new ArrayList();
        // Origin must be an AnchoredPoint or the cast throws. Excluded must not be null.
        AnchoredPoint center = (AnchoredPoint)origin;
        AnchoredPoint shape;
        double distance;
        ShapeList.ShapeEnumerator it = GetShapeEnumerator();
        while (it.MoveNext())
        {
            shape = it.CurrentShape;
            distance = GeometryUtils.Distance(center.Position, shape.Position);
            // The limit is inclusive. Origin itself, at distance 0, is returned unless it is in
            // excluded.
            if (distance <= maxDistance)
            {
                if (0 > excluded.IndexOf(shape))
                {
                    scores.Add(new ItemScore(shape, distance));
                }
            }
        }
        // Sorting relies on ItemScore's own comparison. Unsorted results keep key order.
        if (sorted)
        {
            scores.Sort();
        }
        IEnumerator scoreEnumerator = scores.GetEnumerator();
        while (scoreEnumerator.MoveNext())
        {
            ItemScore score = (ItemScore)scoreEnumerator.Current;
            result.Add(score.Subject);
        }
        return result;
    }

    /// <summary>
    /// Looks up by sorted position. An index outside 0 to ElementCount - 1 makes GetByIndex throw.
    /// </summary>
    public AnchoredPoint this[int index]
    {
        get
        {
            return (AnchoredPoint)items.GetByIndex(index);
        }
    }

    public ShapeList.ShapeEnumerator GetShapeEnumerator()
    {
        return new ShapeList.ShapeEnumerator(this);

    }
    #region IEnumerable 成员

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetShapeEnumerator();
    }
    #endregion
    /// <summary>
    /// Walks the owner live by position rather than over a snapshot, so adding or removing shapes
    /// mid-walk shifts what later steps return.
    /// </summary>
    public class ShapeEnumerator : IEnumerator
    {
        protected int index;

        protected ShapeList owner;

        public ShapeEnumerator(ShapeList owner)
        {
            this.owner = owner;
            // Starts before the first item, so MoveNext must be called before CurrentShape is
            // read.
            index = -1;
        }

        public void Reset()
        {
            index = -1;
        }

        public bool MoveNext()
        {
            index++;
            return index < owner.ElementCount;
        }

        public AnchoredPoint CurrentShape
        {
            get
            {
                return owner[index];
            }
        }

        object IEnumerator.Current
        {
            get
            {
                return CurrentShape;
            }
        }

    }
}
