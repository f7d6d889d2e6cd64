using System;
using System.Collections;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ListLevel2 {
    private const string NumberSeperator = @"[\(]|[\.]|[\)]";
    private const string NumberReg = @"[0-9a-zA-Z]";

    private readonly ArrayList _numberList;
    private readonly int _letter;
    private readonly ListType _type;
    private readonly LayoutItem _text;
    private float _lineInteval = -1;

    internal ListLevel2(LayoutItem text, int letter) {
        _type = ListType.BulletList;
        _text = text;
        _letter = letter;
        _numberList = null;
    }
    internal ListLevel2(LayoutItem text, ArrayList numers) {
        _type = ListType.NumberedList;
        _text = text;
        _numberList = numers;
        _letter = -1;
    }

    /// <summary>
    /// check whether this item continues the list of the given item
    /// </summary>
    internal bool IsContinuationOf(ListLevel2 listItem) {
        if (this.ListKind != listItem.ListKind) {
            return false;
        }

        if (this.isSameLevelItem(listItem)) {
            return true;
        }

        if (this.ListKind == ListType.BulletList) {
            return false;
        }

        int letterPosition = -1;
        bool flag = this.isSameLevelItem(listItem, ref letterPosition) ||
                    this.isLowerLevelItem(listItem, ref letterPosition) ||
                    this.isHigherLevelItem(listItem, ref letterPosition);
        if (!flag) {
            return false;
        }
        return this.isSameNumberList(listItem, letterPosition);
    }

    /// <summary>
    /// check whether both items are of the same list kind and belong together
    /// </summary>
    internal bool IsSameListKind(ListLevel2 listItem) {
        if (this.ListKind != listItem.ListKind) {
            return false;
        }

        if (this.ListKind == ListType.BulletList) {
            return (this.Text.BoundingBox.X - listItem.Text.BoundingBox.X) > this.Text.AverageHeight;
        }

        int letterPosition = -1;
        if (!this.isLowerLevelItem(listItem, ref letterPosition)) {
            return false;
        }
        return this.isSameNumberList(listItem, letterPosition);
    }

    /// <summary>
    /// bullet items with markers of the same length
    /// </summary>
    private bool isSameLevelItem(ListLevel2 listItem) {
        if (this.ListKind == ListType.BulletList) {
            return this.Text.Text.Length == listItem.Text.Text.Length;
        }
        return false;
    }

    /// <summary>
    /// next item on the same level
    /// </summary>
    private bool isSameLevelItem(ListLevel2 listItem, ref int letterPosition) {
        if ((this.LevelNumbers.Count == listItem.LevelNumbers.Count)) {
            letterPosition = this.LevelNumbers.Count - 1;
            return ((int)this.LevelNumbers[letterPosition]) - 1 == ((int)listItem.LevelNumbers[letterPosition]);
        }
        return false;
    }

    /// <summary>
    /// first item of a sublist
    /// </summary>
    private bool isLowerLevelItem(ListLevel2 listItem, ref int letterPosition) {
        if ((listItem.LevelNumbers.Count < this.LevelNumbers.Count)) {
            letterPosition = listItem.LevelNumbers.Count;
            return ((int)this.LevelNumbers[letterPosition]) == 1;
        }
        return false;
    }

    /// <summary>
    /// next item of the parent list
    /// </summary>
    private bool isHigherLevelItem(ListLevel2 listItem, ref int letterPosition) {
        letterPosition = -1;
        if ((this.LevelNumbers.Count < listItem.LevelNumbers.Count)) {
            letterPosition = this.LevelNumbers.Count - 1;
            return ((int)this.LevelNumbers[letterPosition]) - 1 == ((int)listItem.LevelNumbers[letterPosition]);
        }
        return false;
    }

    /// <summary>
    /// to compare the first numbers to same
    /// </summary>
    private bool isSameNumberList(ListLevel2 listItem, int count) {
        for (int i = 0; i < count; i++) {
            if (((int)this.LevelNumbers[i]) != ((int)listItem.LevelNumbers[i])) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Check string is list separator token or not
    /// </summary>
    internal static bool IsSeparatorToken(string token) {
        Regex reg = new Regex(@"[\(]|[\.]|[\)]");
        if (token == "·") {
            return true;
        }

        if (token == "-") {
            return true;
        }

        if (reg.IsMatch(token)) {
            return false;
        }

        if (token.Length != 2) {
            return false;
        }
        return token[1] == '\n';
    }

    /// <summary>
    /// Check string is numbered list item and create number collection
    /// </summary>
    internal static bool TryParseLevelNumbers(string token, out ArrayList numberList) {
        bool condition = false;
        numberList = new ArrayList();
        Regex reg = new Regex(@"[\(]|[\.]|[\)]");
        string[] result = reg.Split(token);
        for (int i = 0; i < result.Length; i++) {
            if (result[i] == @"") {
                continue;
            }

            try {
                numberList.Add(int.Parse(result[i]));
                condition = true;
            } catch (OverflowException) {
                return false;
            } catch (FormatException) {
                return condition;
            }
        }
        return condition;
    }

    /// <summary>
    /// return get type of list item
    /// </summary>
    internal ListType ListKind {
        get {
            return _type;
        }
    }

    /// <summary>
    /// text of this list item
    /// </summary>
    internal LayoutItem Text {
        get {
            return _text;
        }
    }

    /// <summary>
    /// number of list item
    /// </summary>
    internal ArrayList LevelNumbers {
        get {
            return _numberList;
        }
    }

    /// <summary>
    /// outline level of list item
    /// </summary>
    internal int Level {
        get {
            if ((this.ListKind != ListType.BulletList)) {
                return (_numberList.Count - 1);
            }
            return _letter;
        }
    }

    /// <summary>
    /// calculate line interval width
    /// </summary>
    /// <param name="bound"></param>
    internal void SetGapFromBounds(ElementGroup bound) {
        float x = bound.BoundingBox.Left;
        float y = Text.BoundingBox.Right;
        _lineInteval = x - y;
        if (_lineInteval < 0) {
            _lineInteval = 0;
        }
    }

    /// <summary>
    /// return line interval width
    /// </summary>
    internal float GapWidth {
        get {
            if (_lineInteval == -1) {
                throw new InvalidOperationException();
            }
            return _lineInteval;
        }
    }
}
