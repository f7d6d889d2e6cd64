/*
 * Field-update event contract, whose handlers receive the sender and an args interface exposing
 * the affected Field.
 */
namespace WelriTec.Fields
{
    public interface IFieldsEventArgs
    {
        Field Field { get; }
    }

    public delegate void UpdateFieldsHandler(object sender, IFieldsEventArgs e);
}
