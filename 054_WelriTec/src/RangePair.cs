/*
 * Holds two integers that Save and Load pass through the inherited dvx helpers in the same order,
 * first then second, so loading what was saved restores both.
 */
using System.IO;
using System.Security;
using System.Xml.Schema;

internal class RangePair : BinaryHelper
{
    internal int FirstValue;
    internal int SecondValue;

    internal RangePair(Stream A_0)
    {
        Load(A_0);
    }

    internal RangePair(int A_0, int A_1)
    {
        FirstValue = A_0;
        SecondValue = A_1;
    }

    internal void Save(Stream A_0)
    {
        dvx(A_0, FirstValue);
        dvx(A_0, SecondValue);
    }

    internal void Load(Stream A_0)
    {
        FirstValue = dvx(A_0);
        SecondValue = dvx(A_0);
    }
}
