// The name the record readers and packet writers give to the link's list of byte[] sub-records (Records).
using System.Collections;

internal partial class Hyperlink2
{
	internal ArrayList tuh
	{
		get { return Records; }
		set { Records = value; }
	}
}
