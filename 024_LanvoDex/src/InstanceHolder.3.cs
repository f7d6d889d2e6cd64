/*
 * Creates one Box at construction and returns that same Box from every Instance() call.
 */
using System.Runtime.CompilerServices;
internal class InstanceHolder
{
  private readonly Box instance = new Box();

  [SpecialName]
  public Box Instance()
  {
    return this.instance;
  }
}
