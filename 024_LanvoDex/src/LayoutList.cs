/*
 * Keeps an ordered list of Bounds2 items and combines nearby ones along one axis, while tracking
 * the smallest and largest exy() value ever added. LayoutItems sorts the list and keeps joining
 * neighbours until a full pass makes no change. ReorderItems sorts this list one way and a second
 * LayoutList the other way. It groups runs of items whose pub() coordinates nearly match and
 * merges close pairs inside each run, using the second list to widen the allowed gap. AddItem can
 * also forward each new item to a Container given to the constructor.
 */
using System;
using System.Collections;
using System.Drawing;

internal class LayoutList:DrawableBase
{

	internal LayoutList(){
		// ukt starts at the largest Int16 and uks at the smallest, so the first AddItem sets both
		// to that item's exy(). ukq stays false here, so nothing is forwarded.
		ukt = System.Int16.MaxValue;
		uks = System.Int16.MinValue;
		uku = new ArrayList();
	}



	internal LayoutList(Container container){
		ukt = System.Int16.MaxValue;
		uks = System.Int16.MinValue;
		uku = new ArrayList();
		// Setting ukq makes every later AddItem also pass the item to this container.
		ukr = container;
		ukq=true;
		return;
	}



	internal Bounds2 this[int i]
	{
		get
		{
			return (Bounds2)uku[i];
		}
		set
		{
			// The setter only replaces existing slots; an index at or past Count throws instead of
			// growing the list.
			if (i >= Count)
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("\u6e80\u532b\u2073\u6c2c\u632a\u2a8c\u7b2a\u7ff4\u6c00\u3a7a\u682e\u2654\u2420\u2833\u2835\ub937\u749f\u0ac8\u2053\u2863\u21c8\u7ec9\u2802\u0a0e\u2e24\u20ec\u3820\u2072\u0a51\uc05e\u2816\u0c5f\u2868\u7fdd\u2903\u60c6\u2066\u2036\u2532\u2067\u2925\u7f37\u2170\u1802\u3c19\u2070\u3164\ud074\u4077\u7f7b\u7939\u2061\u233c\u1006\u072a\u2b7f\u2a78\u6108\u278f\u297c\u1499\u2899\u2260\u29a0\u6e00\u56e3\u1126\u2c05\u273f\u0831\u280d\u223c\u229f\ue0e6\u6da7\u342a\u7f32\u706a\u0f41\u38cd\u32ce\u13cc\u323a\u32f1\u2e36\u39d2\u320b\u2073\u2921\u27b7\u5b4f\u2d08\u1d2f\u5979\u5c7c\u42f0\u366d\u375c\u3040\u1829\u6ada\u71de\u2d92\ud0e0\u223f\u4341\u6206\u37c6\u4527\u435a\u51d6\u1f9d\u699c\ua596\uc65f\u5a99\u573d\ud848\u2286\udb63\u2333\u2732\u4731\u268e\u1866\ub239\u4e20\u5129\u2251\ue46e\u0814\u39b9\u40d5\u399f\u3637\u1a60\ub21d\u6a6a\u7e44\u6035\ub401\u714b\u303b\u621f\ufdca\u643d\u24ab\u1864\u041b\u3a92\u31cf\u402f\u4532\u253d\u404c\u16f1\u3a72\u293d\ub227\u666f\ud744\u206e\u5f84\u7d8a\u5049\u3209\u7b1a\u5668\u0826\u2320\u740b\u425c\u2127\u420c\u31d6\u6f9e\u705c\u42b3\ud134\ue4d9\u1114\u5521\u55bd\ufedd\u20bd\u45ab\ub49f\uab73\uc631\u6365\u4c26\u7eae\u5245\u1c28\u0fa8\u0f45\u2391\u198f\u31bf\u6c9d\u6ca6\u63e7\u7da6\u7d1b\u7da5\u7da6\u575d\u5f17\u0a0c\u6ac2\u7ea4\u6073\uf1cf\u0ae96\u5230\u25b4\u2c24\u1334\u1224\u0a29\u6db6\u4578\u4a25\u25fd\u3a3e\u40e3\u0d2b\u0a46\u03e1\u3a91\u3078\u60be\u53f1\u67a9\ue3d9\u05aa\u406b\u2237\u68e1\u1bc3\u172e\u4229\u1e44\u0146\u439b\u1396\ud169\u246b\u22e9\u3da7\u4ad4\u6f04\u7b46\ue41e\u1c28\u0dd3\u5537\u2023\u2934\u4914\u68a7\u7067\u13db\u2d5e\u630d\u2123\u70cb\u4454\u360e\u4044\u4482\u27eb\u470e\u0d25\u6a65\u02af\ue742\u2c81\u290f\u155d\u1765\ube0b\u043d\u1211\u6823\u50bc\u131c\u5aca\u7bdd\u28e1\ud978\u2832\u15d9\u4c3e\u201d\u0e1b\u03e9\u5387\u513b\u18cc\u2910\u1832\u4927\u3238\uef95\u251a\ue159\u49d1\u7b06\u2847\u0c88\u57c8\u4834\u7a2c\u1d4f\u5f7d\ud847\u6278\u1425\u7d13\u6346\u53a9\u07a0\u3cdc\u48cb\u577d\u2944\u3d24\u3313\u2ce5\u1bad\u510d\u72b1\u45db\u18ef\ua48f\ue10f\ue150\u769b\u799a\u0c91\u2d32\u07c4\u37cb\u1c73\u6fbe\u44e7\u1959\u1aa4\u585c\ucd35\u5c25\u0698\ud387\u294a\u05f8\ud81b\u2d22\u21ba\ua603\u2c4e\u134e\ub77c\u3546\ud9a1\u207c\u2220\u6a63\u6137\u31ac\u5fae\u282b\u2229\u7d11\u7106\ue707\u7580\u5856\u4827\u1b86\u70ab\u2e04\u0241\u4013\u27c9\u665e\u1b18\u041d\u20ef\u2424\ud843\u161c\u047e\u1f15\u343c\u213b\u3811\u226c\u2018\u2306\u3901\u6c4f\u3a5e\u1fa4\u4497\u3e9f\u4222\ubcc3\u7d47\u37b1\u2dc8\u142a\u41f3\u1e1a\u1f20\u2954\u222a\u54b1\ud843\u7c91\u39b7\u35b1\uf981\u2ed6\u2b6f\u33cd\u7611\u6836\u2002\u6c28\u1c96\u7272\u0689\u2c65\u1b09\ue26a\u1f1d\u0994\u103d\u2e66\u0797\u1119\u47aa\u3719\ua34a\u2665\u19cd\u31d6\u1cde\u212b\u3820\u683c\u7240\ud32c\u0f6a\u26b3\ue71b\u5322\u6009\uebc7\u0c3f\u7439\ud007\u2607\u039e\u1f48\u1106\u164f\u1223\u4c36\uaf91\u2028\u3122\u6a18\u11ca\u056e\u3123\u70e2\u39ee\u0faa\u6da7\u135c\ub196\u39aa\u50c9\u298a\u78d8\u1c2a\u38ec\u66c9\u23bf\u2da2\u7a36\u598f\u69a6\u3aa5\uad79\u2174\ud88b\u165b\u53b1\u469d\u1f1b\u360c\u483d\ua959\u4e7b\u126b\u29e8\u1d62\u6527\u75c8\u5173\u600a\u10bd\u20c0\u1306\u6128\u3637\u33c1\u5e9d\u1e23\u2be3\u130c\u3cda\u5a4e\u07d0\u1e38\u10da\u7c51\u5f2b\u34a8\u4f6e\u6749\u1925\u7512\ub318\u2d05\u079c\u727b\u7c06\u4314\u4f91\u2403\u7c77\u705f\ub25f\u52ce\u7e58\u207d\u75d9\u2d0d\u231b\u767c\u005a\u2a53\u2b4c\u1b05\ub032\u3e0c\u4859\uf701\u5131\u4e29\u2a86\u624a\u2c0b\u2e7b\u2b72\u3821\u5639\u64c5\u1e29\u7e45\u2e32\u24fb\u6f68\u640f\u3324\u1102\u1947\u13fa\u7c5c\u5292\u3085\ubd1d\u5c31\u2532\u31f2\u5278\u3808\u1279\u42e7\uc325\u2a75\u049d\u103c\u2655\u6c71\u7e0d\u1071\u2247\ud041\u04e7\ubc00\u3fe0\u418a\uff2e\u71e3\u63a7\u23db\u7774\u2ff7\u1f27\u7e26\u7246\u5d37\u2105\ud936\u2068\u21c1\u6901\u09f5\u5d56\u7d23\ue2ed\u3122\u0c68\ub80f\u2634\u0000\u0eb4\uab05\ubd03\u2a37\uf902\u2b27\uc206\u0602\uc301\ufe2c\ubb3f\u60ca\u12ed\uc30c\ub608\u062a\ubc05\uc138\u6064\u1cff\u725c\ubc42\uf228\u5b30\uca9a\u1eaf\u2674\u0724", 14));
			}
			uku[i] = value;
		}
	}



	internal void ReorderItems(bool horizontal, LayoutList compares)
	{
		// Sorting first puts items with nearly equal coordinates next to each other, which the run
		// detection below relies on.
		this.SortLists(horizontal, compares);
		ArrayList arrayList = new ArrayList(), arrayList2 = new ArrayList();
		int j = 1;
		while (j < Count)
		{
			// Each pass of the inner loop extends a run while neighbouring pub() values differ by
			// less than 3 units (Y when horizontal, X otherwise). For example, Y values 10, 11.5
			// and 13 form one run of three indices, and 17 starts a new one.
			arrayList.Clear();
			while (true)
			{
				Bounds2 previous = this[j - 1];
				Bounds2 current = this[j];
				bool aligned;
				if (horizontal)
				{
					aligned = Math.Abs(previous.pub().Y - current.pub().Y) < 3f;
				}
				else
				{
					aligned = Math.Abs(previous.pub().X - current.pub().X) < 3f;
				}
				if (!aligned)
				{
					break;
				}
				if (!arrayList.Contains(j - 1))
				{
					arrayList.Add(j - 1);
				}
				if (!arrayList.Contains(j))
				{
					arrayList.Add(j);
				}
				j++;
				if (j == Count)
				{
					break;
				}
			}
			// If the very first pair is not aligned, the run is empty and MergeGroup does nothing.
			this.MergeGroup(horizontal, this, compares, arrayList, arrayList2);
			// Skipping past the index that broke the run makes it the new left neighbour for the
			// next comparison.
			j++;
		}
		// Merged-away indices are gathered during the scan and removed only at the end, so indices
		// stay valid while groups are still being merged.
		arrayList2.Sort(MathUtil.ezc());
		for (int i = 0; i < arrayList2.Count; i++)
		{
			uku.RemoveAt((int) arrayList2[i]);
		}
	}



	private void MergeGroup(bool horizontal, LayoutList items, LayoutList compares, ArrayList path, ArrayList delList)
	{
		// Collects each run member's puh().X (horizontal) or pug().Y (vertical); the int array
		// from MathUtil.ezc gives the order in which members are paired.
		float[] array = new float[path.Count];
		for (int j = 0; j < path.Count; j++)
		{
			if (horizontal)
			{
				array[j] = items[(int) path[j]].puh().X;
			}
			else
			{
				array[j] = items[(int) path[j]].pug().Y;
			}
		}
		int[] array2 = MathUtil.ezc(array);
		for (int k = 1; k < path.Count; k++)
		{
			Bounds2 first = items[(int) path[array2[k - 1]]];
			Bounds2 second = items[(int) path[array2[k]]];
			float num;
			if (horizontal)
			{
				// Gap is the smaller of pub-to-pub and pud-to-pub distances along the run's axis.
				num = Math.Min(Math.Abs(first.pub().X - second.pub().X), Math.Abs(first.pud().X - second.pub().X));
			}
			else
			{
				num = Math.Min(Math.Abs(first.pub().Y - second.pub().Y), Math.Abs(first.pud().Y - second.pub().Y));
			}
			bool b;
			if (!MathUtil.ezc(first.puc(), second.puc()))
			{
				b = false;
			}
			else
			{
				// Pairs merge only when MathUtil.ezc accepts their puc() values and the gap is
				// under twice MeasureSpacing. For example, ptw values 1 and 2 with a cross item of
				// ptw 3 give a spacing of 6, so gaps below 12 merge.
				b = (num < 2f * this.MeasureSpacing(horizontal, first, second, compares));
			}
			bool flag = b;
			if (flag)
			{
				// The merged result replaces the later slot, so the next pair in the run starts
				// from it and merges can chain. The earlier slot is queued for deletion.
				items[(int) path[array2[k]]] = Bounds2.__n5feceb66ffc86f38d952786c(second, first);
				delList.Add((int) path[array2[k - 1]]);
			}
		}
	}



	private void SortLists(bool horizontal, LayoutList compares)
	{
		// This list and compares are always sorted on opposite axes.
		if (horizontal)
		{
			SortHorizontal();
			compares.SortVertical();
			return;
		}
		this.SortVertical();
		compares.SortHorizontal();
	}



	private float MeasureSpacing(bool horizontal, Bounds2 first, Bounds2 second, LayoutList compares)
	{
		float spacing = 0f;
		if (horizontal)
		{
			// Takes the ptw() of the first compares item whose pub() lies in the window between
			// the two items, widened on each side by that item's own ptw(). If none matches, the
			// extra spacing stays 0.
			for (int i = 0; i < compares.Count; i++)
			{
				Bounds2 item = compares[i];
				if (item.pub().X <= second.puh().X + item.ptw() && item.pub().X >= first.pui().X - item.ptw())
				{
					spacing = item.ptw();
					break;
				}
			}
		}
		else
		{
			for (int i = 0; i < compares.Count; i++)
			{
				Bounds2 item = compares[i];
				if (item.pub().Y <= first.pua().Y + item.ptw() && item.pub().Y >= second.pug().Y - item.ptw())
				{
					spacing = item.ptw();
					break;
				}
			}
		}
		// The result is never below the two items' own ptw() sum.
		return spacing + first.ptw() + second.ptw();
	}



	internal void LayoutItems(bool horizontal)
	{
		if (horizontal)
		{
			SortHorizontal();
		}
		else
		{
			this.SortVertical();
		}
		bool flag;
		// The loop repeats until a whole pass joins nothing, because a join can bring new
		// neighbours within range of each other.
		do
		{
			ArrayList arrayList = new ArrayList();
			flag = false;
			// Walking from the end lets a combined item at i-1 be compared with i-2 in the same
			// pass. It also records indices in descending order, so the removals below do not
			// shift indices still waiting to be removed.
			for (int i = Count - 1; i >= 1; i--)
			{
				bool joined = false;
				Bounds2 current = this[i];
				Bounds2 previous = this[i - 1];
				Bounds2 combined = null;
				float offset = 0f;
				if (Overlaps(horizontal, current, previous, current.ptw() + previous.ptw()))
				{
					if (horizontal)
					{
						// Besides overlapping along the axis, the pair must pass MathUtil.ezc on
						// puc(), and the signed pub().Y difference must be at most half the summed
						// ptw().
						if (MathUtil.ezc(current.puc(), previous.puc()) && current.pub().Y - previous.pub().Y <= (current.ptw() + previous.ptw()) / 2f)
						{
							joined = true;
							offset = current.pub().Y - previous.pub().Y;
							// The combined Y is the midpoint of the two: Y values 10 and 12 give
							// offset 2 and y 11. With ptw 4 and 6, the new width below becomes 5 +
							// 2 = 7.
							float y = previous.pub().Y + offset / 2f;
							combined = new Bounds2(new PointF(Math.Min(current.puh().X, previous.puh().X), y), new PointF(Math.Max(current.pui().X, previous.pui().X), y));
						}
					}
					else
					{
						if (MathUtil.ezc(current.puc(), previous.puc()) && current.pub().X - previous.pub().X <= (current.ptw() + previous.ptw()) / 2f)
						{
							joined = true;
							// Here offset is already halved: X values 10 and 12 give offset 1 and
							// x 11. With ptw 4 and 6, the width becomes 5 + 1 = 6.
							offset = (current.pub().X - previous.pub().X) / 2f;
							float x = previous.pub().X + offset;
							combined = new Bounds2(new PointF(x, Math.Min(current.pug().Y, previous.pug().Y)), new PointF(x, Math.Max(current.pua().Y, previous.pua().Y)));
						}
					}
				}
				if (joined)
				{
					arrayList.Add(i);
					combined.__n5feceb66ffc86f38d952786c((current.ptw() + previous.ptw()) / 2f + offset);
					// The combined item takes the smaller exy() and current's puc().
					combined.exz(System.Math.Min(current.exy(), previous.exy()));
					combined.__n5feceb66ffc86f38d952786c(current.puc());
					// The joined item replaces the earlier slot, and index i is queued for
					// removal.
					this[i - 1] = combined;
					flag = true;
				}
			}
			for (int j = 0; j < arrayList.Count; j++)
			{
				uku.RemoveAt((int) arrayList[j]);
			}
		}
		while (flag);
	}



	private static bool Overlaps(bool horizontal, Bounds2 first, Bounds2 second, float tolerance)
	{
		float low;
		float high;
		float start;
		float end;
		if (horizontal)
		{
			// Widens first's extent by the tolerance and reports true when either end of second
			// falls inside that range, bounds included.
			low = first.puh().X - tolerance;
			high = first.pui().X + tolerance;
			start = second.puh().X;
			end = second.pui().X;
		}
		else
		{
			low = first.pug().Y - tolerance;
			high = first.pua().Y + tolerance;
			start = second.pug().Y;
			end = second.pua().Y;
		}
		if (start >= low && start <= high)
		{
			return true;
		}
		if (end >= low)
		{
			return end <= high;
		}
		return false;
	}



	internal void AddItem(Bounds2 curve)
	{
		// Duplicates are judged by Bounds2.ptw, so an equal item is ignored and does not update
		// ukt, uks or the container.
		if (!Contains(curve))
		{
			uku.Add(curve);
			ukt = System.Math.Min(ukt, curve.exy());
			uks = System.Math.Max(uks, curve.exy());
			if (ukq)
			{
				ukr.__n5feceb66ffc86f38d952786c(curve);
			}
		}
	}



	internal bool Contains(Bounds2 curve)
	{
		bool result=false;
		for (int i = 0; i < Count; i++)
		{
			if (Bounds2.ptw(this[i], curve))
			{
				result= true;
				break;
			}
		}
		return result;
	}



	internal bool Remove(Bounds2 curve)
	{
		bool result = false;
		// Scanning from the end removes only the last matching item.
		for (int i = Count - 1; i >= 0; i--)
		{
			if (Bounds2.ptw(this[i], curve))
			{
				uku.RemoveAt(i);
				result = true;
				break;
			}
		}
		return result;
	}



	internal bool RemoveAll(LayoutList path)
	{
		bool flag = false;
		for (int i = 0; i < path.Count; i++)
		{
			// Returns true if at least one item of path was removed.
			flag |= Remove(path[i]);
		}
		return flag;
	}



	internal int Count
	{
		get
		{
			return uku.Count;
		}
	}



	internal override void Paint(Graphics g, PointF offset)
	{
		for (int i = 0; i < Count; i++)
		{
			this[i].__n5feceb66ffc86f38d952786c(g, offset);
			// Each item is labelled with its current index, drawn at its puh().X and pug().Y
			// shifted by offset, in size 3.
			g.DrawString(i.ToString(),new Font(LanvoDex.Actions.PdfNamedAction.b("\u6e80\u532b\u2073\u642e\u682f\u9ec9\uc92d\u6f5f\ud33a\u6d75\ue766\u6f00\u0a6e\u3c21\u6431\u7bc3\ub4c1\ufec7<XPS Viewer code>\u6c53\uc34c\u2a54\u3c26", 5), 3),new SolidBrush(Color.Black),this[i].puh().X-offset.X,this[i].pug().Y-offset.Y);
		}
		return;
	}



	internal void SortVertical()
	{
		for (int i = 0; i < Count; i++)
		{
			// Before sorting, ptz() is called on any item whose pub().X exceeds pud().X, or whose
			// X values tie with pub().Y greater. The list is then sorted with the Bounds2.ptx()
			// comparer.
			if (this[i].pub().X > this[i].pud().X)
			{
				this[i].ptz();
			}
			else if (this[i].pub().X == this[i].pud().X && this[i].pub().Y > this[i].pud().Y)
			{
				this[i].ptz();
			}
		}
		uku.Sort(Bounds2.ptx());
	}



	internal void SortHorizontal()
	{
		for (int i = 0; i < Count; i++)
		{
			// Same rule with the axes swapped: Y decides first and X breaks ties, then the list is
			// sorted with the parameterless Bounds2 comparer.
			if (this[i].pub().Y > this[i].pud().Y)
			{
				this[i].ptz();
			}
			else if (this[i].pub().Y == this[i].pud().Y && this[i].pub().X > this[i].pud().X)
			{
				this[i].ptz();
			}
		}
		uku.Sort(Bounds2.__n5feceb66ffc86f38d952786c());
	}

}//end LayoutList
