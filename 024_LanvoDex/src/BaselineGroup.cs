/*
 * Keeps a group of items on one shared Y value. The first spr᭲ added sets grn from its ᜂ() point,
 * and each later spr᭲ is moved to that Y with its X unchanged. Items are read only while dnb holds
 * exactly one line. Offset shifts every item, ᜂ returns the first item's point, and ᜅ averages
 * item values together with the sy.kzr values between neighbours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

[DefaultMember("Item")]
internal partial class BaselineGroup : sprᬺ
{
  internal BaselineGroup()
  {
    // grn starts at gro (-1, set in the static constructor), which AlignToBaseline treats as "no
    // baseline yet".
    this.grn = BaselineGroup.gro;
  }

  internal BaselineGroup(ArrayList A_0)
  {
    this.grn = BaselineGroup.gro;
    dnb.ᜀ(A_0);
  }

  internal BaselineGroup(sprὨ A_0)
  {
    this.grn = BaselineGroup.gro;
    // Another BaselineGroup is unpacked item by item so that each item passes through ᜀ and is
    // aligned; any other item is added as a single entry.
    BaselineGroup group = A_0 as BaselineGroup;
    if (group == null)
    {
      ((sprᬺ) this).ᜀ(A_0);
    }
    else
    {
      for (int index = 0; index < group.ItemCount(); ++index)
        ((sprᬺ) this).ᜀ(group.GetItem(index));
    }
  }

  internal sprួ CreateRange(int A_0)
  {
    return new sprួ(0, A_0, this.dnb);
  }

  internal override bool ᜀ(sprὨ A_0)
  {
    spr᭲ item = A_0 as spr᭲;
    if (item != null)
      this.AlignToBaseline(item);
    return base.ᜀ(A_0);
  }

  private void AlignToBaseline(spr᭲ A_0)
  {
    PointF pointF;
    // While grn is unset, the first spr᭲ item supplies the baseline and is not moved.
    if (this.grn != BaselineGroup.gro)
    {
      pointF = A_0.ᜂ();
      if (pointF.Y != this.grn)
      {
        A_0.ᜀ(new PointF(pointF.X, this.grn));
      }
    }
    else
    {
      this.grn = A_0.ᜂ().Y;
    }
  }

  internal void Offset(PointF A_0)
  {
    for (int index = 0; index < this.ItemCount(); ++index)
    {
      PointF pointF = this.GetItem(index).ᜂ();
      this.GetItem(index).ᜀ(new PointF(pointF.X + A_0.X, pointF.Y + A_0.Y));
    }
  }

  internal override float ᜅ()
  {
    // Example: values 2, 4, 6 with kzr gaps 1 and 1 give num = 6 + (1 + 2) + (1 + 4) = 14, then 14
    // / (2*3 - 1) = 2.8. An empty group gives 0.
    float num = this.ItemCount() > 0 ? this.GetItem(this.ItemCount() - 1).ᜅ() : 0.0f;
    for (int index = 0; index < this.ItemCount() - 1; ++index)
    {
      num += (float) sy.kzr(this.GetItem(index), this.GetItem(index + 1));
      num += this.GetItem(index).ᜅ();
    }
    return this.ItemCount() > 0 ? num / (float) (2 * this.ItemCount() - 1) : 0.0f;
  }

  internal sprὨ GetItem(int A_0)
  {
    // More than one line, a negative index or an index past the line's count all throw.
    if (this.LineCount() == 1)
    {
      if (A_0 >= 0)
      {
        if (A_0 < this.dnb.ᜀ(0).Count)
          return (sprὨ) this.dnb.ᜀ(0)[A_0];
      }
    }
    throw new InvalidOperationException("");
  }

  internal override float ᜉ()
  {
    float num = 0.0f;
    IEnumerator enumerator = this.GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        sprួ range = (sprួ) enumerator.Current;
        num += range.ᜇ().ᜉ();
      }
    }
    finally
    {
      (enumerator as IDisposable)?.Dispose();
    }
    return num;
  }

  internal int LineCount()
  {
    // Returns zero or one as is; a larger dnj() throws.
    return this.dnj() <= 1 ? this.dnj() : throw new ArgumentException("");
  }

  internal override PointF ᜂ()
  {
    return this.GetItem(0).ᜂ();
  }

  internal override void ᜀ(PointF A_0)
  {
    base.ᜀ(A_0);
  }

  internal int ItemCount()
  {
    int num;
    // Counts items only when ᜋ() is exactly 1 and returns 0 otherwise, whereas GetItem throws in
    // that case.
    if (this.dnb.ᜋ() == 1)
    {
      num = this.dnb.ᜀ(0).Count;
    }
    else
    {
      num = 0;
    }
    return num;
  }

    static BaselineGroup()
    {
        gro = -1f;
    }
}
