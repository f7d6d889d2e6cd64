/*
 * Holds child elements spread over one or more lists in cpf and indexes them as if the lists were
 * joined end to end. Adding a spr᭭ segment snaps its Y to a shared baseline that the first added
 * segment sets. Other members shift every child by an offset, average a per-child value with the
 * pairwise sprᴱ.ezj results, and sum a value over the sprᦙ parts.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using LanvoDex.Annotations;

[DefaultMember("Item")]
internal class sprᤥ : sprᬽ
{
        internal sprᤥ()
		{
			// cpq holds the -1 sentinel until the first segment sets a baseline.
			this.cpq = sprᤥ.unsetBaseline;
		}

		internal sprᤥ(ArrayList A_0)
		{
			this.cpq = sprᤥ.unsetBaseline;
			this.cpf.ᜀ(A_0);
		}

		internal sprᤥ(sprὬ A_0)
		{
			this.cpq = sprᤥ.unsetBaseline;
			// Another sprᤥ is copied child by child, so each child passes through baseline
			// alignment; any other element is added whole.
			sprᤥ other = A_0 as sprᤥ;
			if (other != null)
			{
				for (int i = 0; i < other.ᜌ(); i++)
				{
					this.ᜀ(other.ᜀ(i));
				}
				return;
			}
			this.ᜀ(A_0);
		}

		internal sprᦙ ᜁ(int A_0)
		{
			return new sprᦙ(0, A_0, this.cpf);
		}

		internal override bool ᜀ(sprὬ A_0)
		{
			spr᭭ segment = A_0 as spr᭭;
			if (segment != null)
			{
				this.AlignToBaseline(segment);
			}
			return base.ᜀ(A_0);
		}

		private void AlignToBaseline(spr᭭ A_0)
		{
			// The first segment fixes the baseline; later ones keep their X and take that Y. For
			// example, with a first Y of 10, a segment at (5,12) moves to (5,10).
			if (this.cpq == sprᤥ.unsetBaseline)
			{
				PointF pointF2 = A_0.ᜂ();
				this.cpq = pointF2.Y;
				return;
			}
			if (A_0.ᜂ().Y != this.cpq)
			{
				spr᭭ segment = A_0;
				PointF pointF3 = A_0.ᜂ();
				segment.ᜀ(new PointF(pointF3.X, this.cpq));
			}
		}

		internal void ᜁ(PointF A_0)
		{
			for (int i = 0; i < this.ᜌ(); i++)
			{
				PointF pointF = this.ᜀ(i).ᜂ();
				this.ᜀ(i).ᜀ(new PointF(pointF.X + A_0.X, pointF.Y + A_0.Y));
			}
		}

		internal override float ᜅ()
		{
			bool flag = this.ᜌ() <= 0;
			if (flag)
			{
				return 0f;
			}
			// With n children this adds n own values and n-1 pair results, then divides by 2n-1;
			// for 3 children that is 5 terms divided by 5.
			float num = this.ᜀ(this.ᜌ() - 1).ᜅ();
			for (int i = 0; i < this.ᜌ() - 1; i++)
			{
				num += (float)sprᴱ.ezj(this.ᜀ(i), this.ᜀ(i + 1));
				num += this.ᜀ(i).ᜅ();
			}
			return num / (2 * this.ᜌ() - 1);
		}

		internal sprὬ ᜀ(int A_0)
		{
			bool flag = this.cps() != 1;
			sprὬ result;
			if (flag)
			{
				// A cps() result of zero or less throws.
				if (this.cps() <= 1)
				{
					throw new InvalidOperationException(Pdf3DRendermode.b("", 9));
				}
				bool flag2 = A_0 < 0 || A_0 >= this.ᜌ();
				if (flag2)
				{
					throw new InvalidOperationException(Pdf3DRendermode.b("", 9));
				}
				int num = 0;
				// Subtracts each list's count until the index fits. For lists of 2 and 3, index 3
				// becomes 1 in the second list.
				while (num < this.cpf.ᜋ())
				{
					bool flag3 = A_0 < this.cpf.ᜀ(num).Count;
					if (flag3)
					{
						return (sprὬ)this.cpf.ᜀ(num)[A_0];
					}
					A_0 -= this.cpf.ᜀ(num).Count;
					num++;
				}
				throw new InvalidOperationException(Pdf3DRendermode.b("", 9));
			}
			// When cps() is 1, the index is checked against the first list only.
			bool flag4 = A_0 < 0 || A_0 >= this.cpf.ᜀ(0).Count;
			if (flag4)
			{
				throw new InvalidOperationException(Pdf3DRendermode.b("", 9));
			}
			result = (sprὬ)this.cpf.ᜀ(0)[A_0];
			return result;
		}

		internal override float ᜉ()
		{
			float num = 0f;
			foreach (sprᦙ part in this)
			{
				num += part.ᜇ().ᜉ();
			}
			return num;
		}

		internal int cps()
		{
			return this.cpn();
		}

		internal override PointF ᜂ()
		{
			// An empty collection makes the indexer throw.
			return this.ᜀ(0).ᜂ();
		}

		internal override void ᜀ(PointF A_0)
		{
			base.ᜀ(A_0);
		}

		internal int ᜌ()
		{
			bool flag = this.cpf.ᜋ() == 1;
			int result;
			if (flag)
			{
				result = this.cpf.ᜀ(0).Count;
			}
			else
			{
				int num = 0;
				int num2 = 0;
				while (num2 < this.cpf.ᜋ())
				{
					num += this.cpf.ᜀ(num2).Count;
					num2++;
				}
				result = num;
			}
			return result;
		}

		private static readonly float unsetBaseline = -1f;
}
