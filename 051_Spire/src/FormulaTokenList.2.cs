/*
 * Keeps an ordered list of FieldDescriptor entries and finds entries by their token code or by the
 * pair of Index and Decimals values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spire.DataExport.XLS.Formula;
using Spire.DataExport.Common;

class FormulaTokenList : IEnumerable
{
    private ArrayList ftList = new ArrayList();
    public FormulaTokenList()
    {

    }
    public IEnumerator GetEnumerator()
    {
        return ftList.GetEnumerator();
    }
    public int Add(FieldDescriptor token)
    {
        return ftList.Add(token);
    }
    #region method


    public int FindIndexByCode(ushort code)
    {
        // Linear scan that returns the position of the first entry whose Token.Code equals code,
        // or -1 when none does.
        for (int i = 0; i < this.Count; i++)
        {
            if (this[i].Token.Code == code)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Returns the Token.Code of the first entry whose Decimals equals type and whose Index equals
    /// index, and 0x000F when no entry matches both.
    /// </summary>
    public ushort LookupTokenId(int index, int type)
    {
        for (int i = 0; i < this.Count; i++)
        {
            if (this[i].Decimals != type)
                continue;
            if (this[i].Index == index)
                return this[i].Token.Code;
        }

        return 0x000F;
    }
    #endregion

    #region accessor
    [System.Runtime.CompilerServices.IndexerName("Item")]
    public FieldDescriptor this[ int index ]
    {
        get
        {
            return ftList[index] as FieldDescriptor;
        }
        set
        {
            ftList[index] = value;
        }
    }

    public int Count
    {
        get
        {
            return ftList.Count;
        }
    }
    #endregion
}
