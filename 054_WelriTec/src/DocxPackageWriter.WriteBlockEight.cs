/*
 * Emits three fixed sequences of calls on the shared writer field, one per method, each using a
 * single tagNames key (GBK8, GBK1 or GBK2) and Recognition names built from it. Nothing branches
 * or takes input, so each method always makes the same calls. In every method the aezq calls equal
 * in number the aezr and aezt calls together.
 */
using System;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Opens with aezr for GBK8, then writes entries 25101 to 25104, with aezp calls only under the
	/// first two.
	/// </summary>
	private void WriteBlockEight()
	{
		writer.aezr("GBK8", "GBK8", tagNames["GBK8"]);
		writer.aezp("GBK825101Recognition", tagNames["GBK8"], "GBK825101Recognition");
		writer.aezp("GBK825101Recognition", tagNames["GBK8"], "GBK825101Recognition");
		writer.aezp("GBK825101Recognition", tagNames["GBK8"], "GBK825101Recognition");
		writer.aezt("GBK825101Recognition", tagNames["GBK8"]);
		writer.aezp("GBK825101Recognition", tagNames["GBK8"], "GBK825101Recognition");
		writer.aezq();
		writer.aezt("GBK825102Recognition", tagNames["GBK8"]);
		writer.aezp("GBK825102Recognition", tagNames["GBK8"], "GBK825102Recognition");
		writer.aezq();
		writer.aezt("GBK825103Recognition", tagNames["GBK8"]);
		writer.aezq();
		writer.aezt("GBK825104Recognition", tagNames["GBK8"]);
		writer.aezq();
		// This extra aezq brings the total to five, matching one aezr and four aezt calls.
		writer.aezq();
	}

	/// <summary>
	/// Same shape as WriteBlockEight but for GBK1, covering entries 25101 to 25107, 25110 and 25135
	/// to 25138.
	/// </summary>
	private void WriteBlockFive()
	{
		writer.aezr("GBK1", "GBK1", tagNames["GBK1"]);
		writer.aezp("GBK125101Recognition", tagNames["GBK1"], "GBK125101Recognition");
		writer.aezp("GBK125101Recognition", tagNames["GBK1"], "GBK125101Recognition");
		writer.aezp("GBK125101Recognition", tagNames["GBK1"], "GBK125101Recognition");
		writer.aezt("GBK125101Recognition", tagNames["GBK1"]);
		writer.aezp("GBK125101Recognition", tagNames["GBK1"], "GBK125101Recognition");
		writer.aezq();
		writer.aezt("GBK125102Recognition", tagNames["GBK1"]);
		writer.aezp("GBK125102Recognition", tagNames["GBK1"], "GBK125102Recognition");
		writer.aezq();
		writer.aezt("GBK125103Recognition", tagNames["GBK1"]);
		writer.aezq();
		writer.aezt("GBK125104Recognition", tagNames["GBK1"]);
		writer.aezq();
		writer.aezt("GBK125105Recognition", tagNames["GBK1"]);
		writer.aezq();
		// The aezt for 25106 is followed straight by the aezt for 25107 with no aezq between;
		// 25110 and 25135 below follow the same pattern.
		writer.aezt("GBK125106Recognition", tagNames["GBK1"]);
		writer.aezt("GBK125107Recognition", tagNames["GBK1"]);
		writer.aezp("GBK125107Recognition", tagNames["GBK1"], "GBK125107Recognition");
		writer.aezp("GBK125107Recognition", tagNames["GBK1"], "GBK125107Recognition");
		writer.aezq();
		writer.aezt("GBK125110Recognition", tagNames["GBK1"]);
		writer.aezt("GBK125135Recognition", tagNames["GBK1"]);
		writer.aezp("GBK125135Recognition", tagNames["GBK1"], "GBK125135Recognition");
		writer.aezp("GBK125135Recognition", tagNames["GBK1"], "GBK125135Recognition");
		writer.aezq();
		writer.aezt("GBK125136Recognition", tagNames["GBK1"]);
		writer.aezp("GBK125136Recognition", tagNames["GBK1"], "GBK125136Recognition");
		writer.aezp("GBK125136Recognition", tagNames["GBK1"], "GBK125136Recognition");
		writer.aezq();
		writer.aezt("GBK125137Recognition", tagNames["GBK1"]);
		writer.aezp("GBK125137Recognition", tagNames["GBK1"], "GBK125137Recognition");
		writer.aezp("GBK125137Recognition", tagNames["GBK1"], "GBK125137Recognition");
		writer.aezq();
		writer.aezt("GBK125138Recognition", tagNames["GBK1"]);
		writer.aezp("GBK125138Recognition", tagNames["GBK1"], "GBK125138Recognition");
		writer.aezp("GBK125138Recognition", tagNames["GBK1"], "GBK125138Recognition");
		writer.aezq();
		// These three aezq calls account for the aezt calls for 25106 and 25110 and the opening
		// aezr, giving thirteen aezq calls against thirteen aezr and aezt calls.
		writer.aezq();
		writer.aezq();
		writer.aezq();
	}

	/// <summary>
	/// Unlike the other methods, calls aezr for GBK2 twice, once for a 25101 group and once for a
	/// 25102 group.
	/// </summary>
	private void WriteBlockTwo()
	{
		writer.aezr("GBK2", "GBK2", tagNames["GBK2"]);
		writer.aezp("GBK225101Recognition", tagNames["GBK2"], "GBK225101Recognition");
		writer.aezp("GBK225101Recognition", tagNames["GBK2"], "GBK225101Recognition");
		writer.aezp("GBK225101Recognition", tagNames["GBK2"], "GBK225101Recognition");
		writer.aezt("GBK225101Recognition", tagNames["GBK2"]);
		writer.aezp("GBK225101Recognition", tagNames["GBK2"], "GBK225101Recognition");
		writer.aezq();
		writer.aezt("GBK225101Recognition", tagNames["GBK2"]);
		writer.aezq();
		// Ends the first group level at three aezr or aezt calls and three aezq calls before the
		// second aezr.
		writer.aezq();
		writer.aezr("GBK2", "GBK2", tagNames["GBK2"]);
		writer.aezp("GBK225102Recognition", tagNames["GBK2"], "GBK225102Recognition");
		writer.aezp("GBK225102Recognition", tagNames["GBK2"], "GBK225102Recognition");
		writer.aezp("GBK225102Recognition", tagNames["GBK2"], "GBK225102Recognition");
		writer.aezt("GBK225102Recognition", tagNames["GBK2"]);
		writer.aezp("GBK225102Recognition", tagNames["GBK2"], "GBK225102Recognition");
		writer.aezq();
		writer.aezt("GBK225102Recognition", tagNames["GBK2"]);
		writer.aezp("GBK225102Recognition", tagNames["GBK2"], "GBK225102Recognition");
		writer.aezq();
		writer.aezt("GBK225102Recognition", tagNames["GBK2"]);
		writer.aezq();
		writer.aezt("GBK225102Recognition", tagNames["GBK2"]);
		writer.aezq();
		// Fifth aezq of the second group, matching its aezr and four aezt calls.
		writer.aezq();
	}
}
