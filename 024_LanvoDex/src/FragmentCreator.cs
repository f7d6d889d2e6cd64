internal class FragmentCreator : FragmentBuilderBase
{
    public override FragmentNode Create()
    {
        return new FragmentCreator();
    }

    public FragmentCreator()
    {
    }
}
