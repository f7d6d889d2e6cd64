/*
 * Read-only lookup of an item's edit state by property name.
 */
namespace Spire.Windows.Data
{
    interface IEditItemState
    {
        object this[string propertyName] { get; }
    }
}
