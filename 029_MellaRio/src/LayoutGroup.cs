/*
 * Presents the leaves of a binary tree of expressions as one single-column range. The constructor
 * walks the tree through Analyze, turns each node whose Priority is not 16 into a range, keeps
 * only the non-empty ones, and records running size totals. Resolve, Seek and CurrentRow use those
 * totals to map a flat index to a child and back. Visit or Seek must run before MoveNext and
 * Current, which step through the children in order.
 */
using System;
using System.Collections;

internal partial class LayoutGroup : ArrayRange
{
    /// <summary>
    /// Child ranges in tree order, left subtree before right; null when no child has a positive
    /// size.
    /// </summary>
    private readonly ArrayRange[] _Readers;
    /// <summary>
    /// Running totals of child sizes, e.g. sizes 3 and 2 give {3, 5}; entry i is one past the last
    /// flat index of child i.
    /// </summary>
    private readonly int[] _NumberOfPageRenderers;

    public LayoutGroup(NameToken doc, ParseContext settings, ValueKind level)
    {
        ArrayList allReaders = new ArrayList();
        Analyze(doc.LeftChild(), settings, level, allReaders);
        Analyze(doc.RightChild(), settings, level, allReaders);
        // With no non-empty children both arrays stay null, which RowCount, Resolve, Seek,
        // MoveNext and the index properties treat as an empty range.
        if (allReaders.Count > 0)
        {
            int temp = 0;
            _Readers = new ArrayRange[allReaders.Count];
            _NumberOfPageRenderers = new int[_Readers.Length];
            for (int i = 0; i < allReaders.Count; i++)
            {
                _Readers[i] = (ArrayRange)allReaders[i];
                temp += _Readers[i].Size;
                _NumberOfPageRenderers[i] = temp;
            }
        }
        else { _Readers = null; _NumberOfPageRenderers = null; }
    }

    /// <summary>
    /// The last running total is the summed size of all children.
    /// </summary>
    public int RowCount
    { get { if (_NumberOfPageRenderers != null) return _NumberOfPageRenderers[_NumberOfPageRenderers.Length - 1]; return 0; } }

    public int ColumnCount { get { return 1; } }
    public int Size { get { return RowCount; } }

    public bool IsSingle { get { return Size < 2; } }

    /// <summary>
    /// Returns the cell at flat index x; y is not read.
    /// </summary>
    public Expression Resolve(int x, int y)
    {
        int groupIndex;
        int pageIndex;
        if (_NumberOfPageRenderers != null)
        {
            // A lone child of size one resolves to its only cell, whatever x is.
            if (_NumberOfPageRenderers.Length == 1 && _NumberOfPageRenderers[0] == 1)
                return _Readers[0].Resolve(0, 0);
            // Picks the first child whose running total exceeds x; with totals {3, 5}, x = 4 gives
            // child 1 and local index 4 - 3 = 1.
            for (groupIndex = 0; groupIndex < _NumberOfPageRenderers.Length; groupIndex++)
            {
                if (x < _NumberOfPageRenderers[groupIndex]) break;
            }
        }
        else return null;
        // An x at or beyond the total size matches no child and yields null.
        if (groupIndex >= _NumberOfPageRenderers.Length) return null;
        if (groupIndex > 0) pageIndex = x - _NumberOfPageRenderers[groupIndex - 1];
        else pageIndex = x;
        // The local index is split by the child's column count, so with 2 columns local 3 becomes
        // row 1, column 1.
        return _Readers[groupIndex].Resolve(pageIndex / _Readers[groupIndex].ColumnCount, pageIndex % _Readers[groupIndex].ColumnCount);
    }

    public SlotKind Kind { get { return SlotKind.Composite; } }
    /// <summary>
    /// Index of the child being stepped through; -1 before Visit or Seek and after the last child
    /// runs out.
    /// </summary>
    private int _SuccCurrentIndex = -1;
    public void Visit()
    {
        if (_Readers == null) return;
        _SuccCurrentIndex = 0;
        _Readers[0].Visit();
    }

    public bool Seek(int x, int y)
    {
        int temp;
        // Any positive y moves the target one flat index forward.
        if (y > 0) x = x + 1;
        if (_NumberOfPageRenderers == null) return false;
        for (int i = 0; i < _NumberOfPageRenderers.Length; i++)
        {
            if (x < _NumberOfPageRenderers[i])
            {
                if (i > 0) temp = x - _NumberOfPageRenderers[i - 1];
                else temp = x;
                // Same lookup as Resolve; the chosen child becomes current and is positioned, so
                // later MoveNext calls continue from there.
                _SuccCurrentIndex = i;
                _Readers[i].Visit();
                return _Readers[i].Seek(temp / _Readers[i].ColumnCount, temp % _Readers[i].ColumnCount);
            }
        }
        return false;
    }

    public bool MoveNext()
    {
        if (_SuccCurrentIndex < 0) return false;
        if (_Readers[_SuccCurrentIndex].MoveNext())
        {
            return true;
        }
        // When the current child runs out, the next one is restarted with Visit and advanced once,
        // and true is returned whatever that call reports.
        _SuccCurrentIndex++;
        if (_SuccCurrentIndex >= _Readers.Length)
        {
            // Resetting to -1 makes Current return null and CurrentRow return -1.
            _SuccCurrentIndex = -1;
            return false;
        }
        _Readers[_SuccCurrentIndex].Visit();
        _Readers[_SuccCurrentIndex].MoveNext();
        return true;
    }

    public Expression Current
    {
        get
        {
            if (_SuccCurrentIndex >= 0)
                return _Readers[_SuccCurrentIndex].Current;
            return null;
        }
    }

    public int CurrentRow
    {
        get
        {
            int result = 0;
            if (_SuccCurrentIndex < 0) return -1;
            // Rebuilds the child's local flat index from its row and column, then adds earlier
            // children's totals, the inverse of Resolve.
            result = _Readers[_SuccCurrentIndex].CurrentRow * _Readers[_SuccCurrentIndex].ColumnCount + _Readers[_SuccCurrentIndex].CurrentColumn;
            if (_SuccCurrentIndex > 0)
                return _NumberOfPageRenderers[_SuccCurrentIndex - 1] + result;
            return result;
        }
    }
    public int CurrentColumn { get { return 0; } }

    /// <summary>
    /// GetRow wraps the single cell at x; GetColumn returns the whole group because it has one
    /// column.
    /// </summary>
    public ArrayRange GetRow(int x) { return new ConstantExpression(Resolve(x, 0)); }
    public ArrayRange GetColumn(int x) { return this; }

    public int MaxIndex
    {
        get
        {
            if (_Readers == null) return -1;
            int succCurrentIndex = _Readers.Length - 1;
            // Scans from the last child back and returns the first positive expanded index plus
            // earlier totals; MaxIndex 2 with MaxLevel 1 gives (2+1)*(1+1)-1 = 5, while a result
            // of 0 falls through to earlier children.
            while (succCurrentIndex > -1)
            {
                int result = _Readers[succCurrentIndex].MaxIndex;
                if (result > -1)
                {
                    result = (result + 1) * (_Readers[succCurrentIndex].MaxLevel + 1) - 1;
                    if (result > 0)
                    {
                        if (succCurrentIndex > 0) return _NumberOfPageRenderers[succCurrentIndex - 1] + result;
                        return result;
                    }
                }
                succCurrentIndex--;
            }
            return -1;
        }
    }
    public int FirstIndex
    {
        get
        {
            if (_Readers == null) return -1;
            int succCurrentIndex = 0;
            // Mirrors MaxIndex from the first child forward using FirstIndex and FirstLevel,
            // though a child counts only when its MaxIndex is above -1.
            while (succCurrentIndex < _Readers.Length)
            {
                int result = _Readers[succCurrentIndex].MaxIndex;
                if (result > -1)
                {
                    result = (_Readers[succCurrentIndex].FirstIndex + 1) * (_Readers[succCurrentIndex].FirstLevel + 1) - 1;
                    if (result > 0)
                    {
                        if (succCurrentIndex > 0) return _NumberOfPageRenderers[succCurrentIndex - 1] + result;
                        return result;
                    }
                }
                succCurrentIndex++;
            }
            return -1;
        }
    }

    public int MaxLevel { get { return 0; } }
    public int FirstLevel { get { return 0; } }

    /// <summary>
    /// A Priority 16 node is split into its left and right subtrees; any other non-null node
    /// becomes a range through ToRange and is kept only if its Size is positive.
    /// </summary>
    private void Analyze(Expression renderer, ParseContext settings, ValueKind level, ArrayList result)
    {
        ArrayRange newItem;
        if (renderer == null) return;
        if (renderer.Priority == 16)
        {
            NameToken doc = (NameToken)renderer;
            Analyze(doc.LeftChild(), settings, level, result);
            Analyze(doc.RightChild(), settings, level, result);
            return;
        }
        newItem = renderer.ToRange(settings, level);
        if (newItem.Size > 0)
            result.Add(newItem);
    }
}
