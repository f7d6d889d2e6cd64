/*
 * An interface that supplies a metric provider, start and end colours, and a font descriptor.
 */
using System.Web;
using System.Web.SessionState;

internal interface IRenderContext
{
	IMetricProvider State();

	ArgbColor Start();

	ArgbColor End();

	FontDescriptor2 Font();
}
