internal class Placeholder
{
}
