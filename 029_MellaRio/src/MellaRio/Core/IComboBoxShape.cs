// Interface held by no folder: a combo box placed on a sheet (the sheet's ComboBoxes hand them out;
// ComboBoxCollection holds them), with the member its callers use: the name it is looked up by.
namespace MellaRio.Core
{
    public interface IComboBoxShape
    {
        string Name { get; }
    }
}
