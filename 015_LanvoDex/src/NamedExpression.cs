/// <summary>
/// Pairs a name with an Expression. Both are set in the constructor and can be replaced later
/// through their properties.
/// </summary>
internal class NamedExpression
{
  private string name;
  private Expression spec;

  public NamedExpression(string A_0, Expression A_1)
  {
    this.Name = A_0;
    this.Spec = A_1;
  }

  public string Name
  {
    get => this.name;
    set => this.name = value;
  }

  public Expression Spec
  {
    get => this.spec;
    set => this.spec = value;
  }
}
