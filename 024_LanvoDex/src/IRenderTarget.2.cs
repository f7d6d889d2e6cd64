/// <summary>
/// Extends Options with Update overloads that take four or three integers.
/// </summary>
internal interface IRenderTarget : Options
{
    void Update(int first, int second, int third, int fourth);
    void Update(int first, int second, int third);
}
