/*
 * Orders Cell5 objects ascending by the integer ValueConverter4.adum gives for each one's lws;
 * arguments of any other type fail the casts.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

internal class LwsComparer : IComparer
{
	int IComparer.Compare(object A_0, object A_1)
	{
		Cell5 l0 = (Cell5)A_0;
		Cell5 l1 = (Cell5)A_1;
		int l2 = ValueConverter4.adum(l0.lws);
		int l3 = ValueConverter4.adum(l1.lws);
		if (l2 > l3)
		{
			return 1;
		}
		if (l3 > l2)
		{
			return -1;
		}
		return 0;
	}
}
