/*
 * Holds one ItemCollection4, created empty by the constructor and replaceable through the Model
 * setter; the getter returns whatever was last set, including null.
 */
using Spire.License;

internal class DocumentHolder2
{
    private ItemCollection4 model;

    public DocumentHolder2()
    {
        Model(new ItemCollection4());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ItemCollection4 Model()
    {
        return model;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Model(ItemCollection4 value)
    {
        model = value;
    }
}
