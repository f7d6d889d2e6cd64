internal partial class Placeholder
{
}
