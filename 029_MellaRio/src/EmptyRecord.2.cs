internal partial class EmptyRecord
{
}
