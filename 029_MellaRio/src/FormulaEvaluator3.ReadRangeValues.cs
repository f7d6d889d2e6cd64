internal partial class FormulaEvaluator3 {
    internal object ReadRangeValues(DocumentNode A_0, Worksheet2 A_1, Cell A_2, int A_3, int A_4, int A_5, int A_6)
    {
        object[][] array = null;
        int num = 0;
        CellRunList cellRunList = null;
        int num2 = 0;
        Track track = null;
        int num3 = 0;
        int num4 = 0;
        Cell cell = null;
        if (A_0.Parent() != null && A_2 != null && !A_2.IsArray())
        {
            string name = A_0.Parent().Name();
            if (name == "" && A_3 != A_4)
            {
                if (A_5 != A_6)
                {
                    return (ErrorValue2)8;
                }
                if (A_2.Row() < A_3 || A_2.Row() > A_4)
                {
                    return (ErrorValue2)8;
                }
                return EvaluateCellValue(A_0, A_1, A_2, A_2.Row(), A_5);
            }
        }
        array = new object[A_4 - A_3 + 1][];
        num = 0;
        while (num <= A_4 - A_3)
        {
            array[num] = new object[A_6 - A_5 + 1];
            num++;
        }
        cellRunList = A_1.Context().aecs();
        num2 = cellRunList.FindRowIndex(A_3, A_4);
        if (num2 == -1)
        {
            return array;
        }
        while (num2 < cellRunList.Count)
        {
            track = cellRunList.GetBlock(num2);
            num3 = track.channel;
            if (num3 > A_4)
            {
                return array;
            }
            num4 = A_5;
            while (num4 <= A_6)
            {
                cell = track.FindEventAtOrAfter(num4);
                if (cell != null)
                {
                    array[num3 - A_3][num4 - A_5] = WriteRecord(cell);
                }
                num4++;
            }
            num2++;
        }
        return array;
    }

    private object ReadRowValues(DocumentNode A_0, Worksheet2 A_1, Cell A_2, int A_3, int A_4, int A_5, int A_6)
    {
        object[][] array = null;
        int num = 0;
        int num2 = 0;
        Track track = null;
        int num3 = 0;
        Cell cell = null;
        int num4 = A_1.Context().Length;
        if (num4 == -1)
        {
            A_3 = A_4;
        }
        else if (A_4 > num4)
        {
            A_4 = num4;
            if (A_3 > A_4)
            {
                A_4 = A_3;
            }
        }
        array = new object[A_4 - A_3 + 1][];
        num = 0;
        while (num <= A_4 - A_3)
        {
            array[num] = new object[A_6 - A_5 + 1];
            num++;
        }
        num2 = A_3;
        while (num2 <= A_4)
        {
            track = A_1.Context().aecs().EnsureBlock(num2);
            if (track != null)
            {
                num3 = A_5;
                while (num3 <= A_6)
                {
                    cell = track.FindEventAtOrAfter(num3);
                    if (cell != null)
                    {
                        array[num2 - A_3][num3 - A_5] = WriteRecord(cell);
                    }
                    num3++;
                }
            }
            num2++;
        }
        return array;
    }

    // the pivot-data call (data field, pivot table cell, field/item pairs): the sheet pivot list PivotTableList has no (row, column, field, pairs) lookup and no folder holds one
#if MELLARIO_UNSETTLED_PIVOTDATA
    private object EvaluateFunction2(DocumentNode A_0, Cell A_1)
    {
        object obj = EvaluateToken((DocumentNode)A_0.Children()[0], A_1);
        object obj2 = null;
        object[] exp_ = null;
        object last_ = null;
        int num2 = 0;
        if (obj == null)
        {
            return (ErrorValue2)8;
        }
        obj2 = EvaluateToken((DocumentNode)A_0.Children()[1], A_1);
        if (!(obj2 is CellAnchor))
        {
            return (ErrorValue2)8;
        }
        exp_ = new object[A_0.Children().Count - 2];
        num2 = 2;
        while (num2 < A_0.Children().Count)
        {
            last_ = EvaluateToken((DocumentNode)A_0.Children()[num2], A_1);
            if (last_ == null)
            {
                return (ErrorValue2)8;
            }
            if (last_ is ErrorValue2)
            {
                return last_;
            }
            exp_[num2 - 2] = last_;
            num2++;
        }
        CellAnchor anchor = (CellAnchor)obj2;
        return anchor.Sheet.Colors2().roc(anchor.Range.abqk, anchor.Range.abqm, obj.ToString(), exp_);
    }
#endif

    private object ReadRowValues(DocumentNode A_0, Worksheet2 A_1, Cell A_2, int A_3, int A_4, int A_5, int A_6, bool A_7)
    {
        return EvaluateNode(A_0, A_1, A_2, A_3, A_4, A_5, A_6, A_7, false);
    }
}
