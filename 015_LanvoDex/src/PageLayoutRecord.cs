/*
 * Reads and writes a record that starts with the short marker 24, followed by six BorderLine
 * sub-records in a fixed order. The constructor creates all six so that Read can deserialize into
 * existing instances, and both Read and Write call every section without null checks.
 */
using LanvoDex.Actions;
using System;
using System.IO;
class PageLayoutRecord : RecordBase
{
    private BorderLine firstSection;
    private BorderLine secondSection;
    private BorderLine thirdSection;
    private BorderLine fourthSection;
    private BorderLine fifthSection;
    private BorderLine sixthSection;
    internal BorderLine First() { return firstSection; }
    internal void First(BorderLine A_0) { firstSection = A_0; }
    internal BorderLine Second() { return secondSection; }
    internal void Second(BorderLine A_0) { secondSection = A_0; }
    internal BorderLine Third() { return thirdSection; }
    internal void Third(BorderLine A_0) { thirdSection = A_0; }
    internal BorderLine Fourth() { return fourthSection; }
    internal void Fourth(BorderLine A_0) { fourthSection = A_0; }
    internal BorderLine Fifth() { return fifthSection; }
    internal void Fifth(BorderLine A_0) { fifthSection = A_0; }
    internal BorderLine Sixth() { return sixthSection; }
    internal void Sixth(BorderLine A_0) { sixthSection = A_0; }
    protected override void Read(BinaryReader A_0)
    {
        // A wrong marker throws before any BorderLine is read, so no section is partly filled.
        if (BinaryHelper.ReadShort(A_0) != 24)
            throw new Exception(PdfNamedAction.Decrypt("ýÿýþüûúùû\x00þùø÷ööõúüûù÷èþÏÌ÷öøúýþÿýþüûúùû\x00þùø÷üûùúûþý\x00öõóö", 1));
        // Sections are read in the order First to Sixth, and Write must keep that same order.
        First().Deserialize(A_0);
        Second().Deserialize(A_0);
        Third().Deserialize(A_0);
        Fourth().Deserialize(A_0);
        Fifth().Deserialize(A_0);
        Sixth().Deserialize(A_0);
    }
    protected override void Write(BinaryWriter A_0)
    {
        // Write always emits 24, so its output passes its own Read check.
        BinaryHelper.Write(A_0, (short)24);
        First().Serialize(A_0);
        Second().Serialize(A_0);
        Third().Serialize(A_0);
        Fourth().Serialize(A_0);
        Fifth().Serialize(A_0);
        Sixth().Serialize(A_0);
    }
    /// <summary>
    /// Every section is created here because Read and Write dereference all six. Setting one to
    /// null through its setter would make both methods throw.
    /// </summary>
    public PageLayoutRecord()
    {
        firstSection = new BorderLine();
        secondSection = new BorderLine();
        thirdSection = new BorderLine();
        fourthSection = new BorderLine();
        fifthSection = new BorderLine();
        sixthSection = new BorderLine();
    }
}
