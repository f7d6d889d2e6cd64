/// <summary>
/// Center is 1 and Far is 2, so the declared order differs from the numeric order.
/// </summary>
enum Alignment4
{
    Near = 0,
    Far = 2,
    Center = 1,
}
