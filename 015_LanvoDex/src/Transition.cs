/*
 * Plain data holder with six public mutable fields and no behaviour. Unset fields keep their
 * defaults: null for references and zero for Index.
 */
using System;
using System.IO.IsolatedStorage;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Markup;

internal class Transition {
  public StateNode Source;
  public Quantity Target;
  public object State;
  public int Index;
  public object Value;
  public Flag Flags;
}
