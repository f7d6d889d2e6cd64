/*
 * Holds one tab stop's position, justification and leader behind plain getters and setters; a new
 * instance starts at position 36, and its justification and leader start at their enum defaults.
 */
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class TabStopInfo
{
    private float position = 36f;

    private TabJustification justification;

    private TabLeader leader;

    public float GetPosition()
    {
        return this.position;
    }

    public void SetPosition(float value)
    {
        this.position = value;
    }

    public TabJustification GetJustification()
    {
        return this.justification;
    }

    public void SetJustification(TabJustification value)
    {
        this.justification = value;
    }

    public TabLeader GetLeader()
    {
        return this.leader;
    }

    public void SetLeader(TabLeader value)
    {
        this.leader = value;
    }
}
