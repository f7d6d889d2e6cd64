/*
 * Supplies the base settings hooks with a new DefaultSettingsHandler record and a fixed buffer
 * size of 8.
 */
using System.Windows.Forms;

internal class DefaultSettings : SettingsBase
{
    protected override RecordBase CreateRecord()
    {
        return new DefaultSettingsHandler();
    }

    protected override ushort GetBufferSize()
    {
        return 8;
    }
}
