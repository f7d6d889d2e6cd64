internal class EmptyRecord
{
}
