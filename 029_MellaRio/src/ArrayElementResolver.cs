    /// <summary>
    /// Finds a lookup value in a flat array or an array of row arrays by scanning from the end, and
    /// returns a value from the last position whose CompareObjects result is non-negative. An error
    /// from that comparison is returned as it is, and a non-array input or no match yields
    /// ErrorValue2 built from 2.
    /// </summary>
    internal class ArrayElementResolver
    {
        internal static object ResolveArrayElement(object lookupValue, object lookupArray, bool compareFlag)
        {
            if (!(lookupArray is System.Array))
            {
                return (ErrorValue2)(2);
            }

            System.Array array = (System.Array)lookupArray;
            object obj = array.GetValue(0);
            // A first element that is itself an array means the input is handled as rows.
            bool flag = obj is System.Array;
            if (flag)
            {
                System.Array array3 = (System.Array)obj;
                // When the first row is longer than the number of rows, the match is found in the
                // first row and the value comes from the same column of the last row.
                bool flag2 = array3.Length > array.Length;
                if (flag2)
                {
                    for (int j = array3.Length - 1; j >= 0; j--)
                    {
                        object a_ = array3.GetValue(j);
                        object a_2 = CriteriaEvaluator.CompareObjects(lookupValue, a_, compareFlag, true);
                        if (a_2 is ErrorValue2)
                        {
                            return a_2;
                        }
                        if ((double)a_2 >= 0.0)
                        {
                            return ((System.Array)array.GetValue(array.Length - 1)).GetValue(j);
                        }
                    }
                    return (ErrorValue2)(2);
                }
            }

            for (int i = array.Length - 1; i >= 0; i--)
            {
                object item = array.GetValue(i);
                System.Array array2 = item as System.Array;
                // For rows, each row's first element is compared and the row's last element is
                // returned.
                if (flag)
                {
                    item = array2.GetValue(0);
                }
                object a_2 = CriteriaEvaluator.CompareObjects(lookupValue, item, compareFlag, true);
                if (a_2 is ErrorValue2)
                {
                    return a_2;
                }
                if ((double)a_2 >= 0.0)
                {
                    return flag ? array2.GetValue(array2.Length - 1) : item;
                }
            }
            return (ErrorValue2)(2);
        }
    }
