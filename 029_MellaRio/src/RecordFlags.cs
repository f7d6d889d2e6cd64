/// <summary>
/// Plain holder for eight independent boolean switches, with no logic of its own.
/// </summary>
internal class RecordFlags
{
    internal bool Option1;

    internal bool Option2;

    internal bool Option3;

    internal bool Option4;

    internal bool Option5;

    internal bool Option6;

    internal bool Option7;

    internal bool Option8;
}
