/*
 * Abstract base fixing GenericRecordBase's type argument to RecordItem for subclasses to inherit.
 */
using System.Windows.Forms;
using LanvoDex;
using LanvoDex.Widget;

internal abstract class TypedRecordBase : GenericRecordBase<RecordItem>
{
    protected TypedRecordBase()
    {
    }
}
