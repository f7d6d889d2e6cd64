/*
 * Holds one TypedItemList, created fresh at construction, so ReadConfig returns an object until
 * WriteConfig replaces it.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;

internal class ConfigHolder
{
    private TypedItemList items;
    public ConfigHolder() {
        WriteConfig(new TypedItemList());
    }

    public TypedItemList ReadConfig() {
        return this.items;
    }
    public void WriteConfig(TypedItemList value) {
        this.items = value;
    }
}
