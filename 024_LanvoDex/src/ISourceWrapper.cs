/*
 * Extends IChannelPair with an accessor that returns a chart axis as its source.
 */
using System.Web;
using System.Web.SessionState;

internal interface ISourceWrapper : IChannelPair
{
	ChartAxis Source();
}
