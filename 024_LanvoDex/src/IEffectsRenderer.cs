/*
 * An interface that supplies a DML effects rendering mode and a sink for warnings.
 */
using System.Web;
using System.Web.SessionState;

internal interface IEffectsRenderer
{
	LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore RenderMode();

	IWarningSink WarningSink();
}
