internal class StateHolder2
{
    private ElementCollection state;

    public StateHolder2()
    {
        this.state = new ElementCollection();
    }

    public ElementCollection GetState()
    {
        return this.state;
    }
}
