/// <summary>
/// Carries thirteen text fields, a Flag and two numbers, and supports copying and a loose
/// equivalence test. CopyFrom, which the copy constructor also uses, copies every text field and
/// Flag from the source but leaves Number1 and Number2 unchanged. A null source instead sets every
/// text field to null and Flag to false. AreEquivalent treats two nulls as equal and a single null
/// as unequal, and it compares no string contents: it checks only that Text4 is null in both or in
/// neither, that Flag matches, and that both or neither have Text5 and Text6 set together.
/// </summary>
internal class StringRecord
{
    public string Text1;

    public string Text2;

    public string Text3;

    public bool Flag;

    public string Text4;

    public string Text5;

    public string Text6;

    public string Text7;

    public string Text8;

    public string Text9;

    public string Text10;

    public string Text11;

    public string Text12;

    public string Text13;

    public int Number1;

    public int Number2;

    public StringRecord()
    {
    }

    public StringRecord(StringRecord A_0)
    {
        this.CopyFrom(A_0);
    }

    public virtual void CopyFrom(StringRecord A_0)
    {
        if (A_0 != null)
        {
            this.Text1 = A_0.Text1;
            this.Text2 = A_0.Text2;
            this.Text3 = A_0.Text3;
            this.Text4 = A_0.Text4;
            this.Text5 = A_0.Text5;
            this.Text6 = A_0.Text6;
            this.Text7 = A_0.Text7;
            this.Text8 = A_0.Text8;
            this.Text9 = A_0.Text9;
            this.Text10 = A_0.Text10;
            this.Flag = A_0.Flag;
            this.Text11 = A_0.Text11;
            this.Text12 = A_0.Text12;
            this.Text13 = A_0.Text13;
        }
        else
        {
            this.Text11 = null;
            this.Text12 = null;
            this.Text13 = null;
            this.Text4 = null;
            this.Text5 = null;
            this.Text6 = null;
            this.Text7 = null;
            this.Text8 = null;
            this.Flag = false;
            this.Text9 = null;
            this.Text10 = null;
            this.Text1 = null;
            this.Text2 = null;
            this.Text3 = null;
        }
    }

    public static bool AreEquivalent(StringRecord A_0, StringRecord A_1)
    {
        if (A_0 == null)
        {
            return A_1 == null;
        }
        else if (A_1 == null)
        {
            return false;
        }

        if ((A_0.Text4 == null) != (A_1.Text4 == null))
        {
            return false;
        }
        if (A_0.Flag != A_1.Flag)
        {
            return false;
        }
        bool first = A_0.Text5 != null && A_0.Text6 != null;
        bool second = A_1.Text5 != null && A_1.Text6 != null;
        return first == second;
    }
}
