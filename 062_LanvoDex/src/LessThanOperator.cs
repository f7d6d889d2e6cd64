/*
 * Compares the two top stack entries as doubles and pushes a boolean result. The explicit
 * interface method forwards to the override.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using LanvoDex.General.Render;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Font.OpenTypeFile.Table_glyf;
using LanvoDex.General.Render.Font;
using LanvoDex.General.Render.Shading;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.NewEntities;
using LanvoDex.Decompress;
using LanvoDex.General.Find;
internal class LessThanOperator : OperationBase, sprᾑ
{
  public override void Serialize(Stack<object> stack)
  {
    // The top entry is popped first as the right operand, so a stack of [3 5] pushes true because
    // 3 < 5.
    double second = ConvertToDouble(stack.Pop());
    double first = ConvertToDouble(stack.Pop());
    stack.Push((object) (first < second));
  }

  void sprᾑ.Serialize(Stack<object> stack) => ((OperationBase) this).Serialize(stack);
}
