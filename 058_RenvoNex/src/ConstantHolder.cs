internal sealed partial class ConstantHolder
{
    /// <summary>
    /// Being private, this constructor blocks instantiation from code outside the class.
    /// </summary>
    private ConstantHolder() {
    }
}
