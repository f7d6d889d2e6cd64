// The field half of the media-query conjunction 015 AndCondition.cs: the two conditions both must hold.
partial class AndCondition
{
    private ICondition left;
    private ICondition right;
}
