/*
 * Exposes a DML effects rendering mode and a warning reporter through two getter-style methods.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;

internal interface IEffectsProvider
{
	[System.Runtime.CompilerServices.SpecialName]
	DmlEffectsRenderingModeCore RenderingMode();

	[System.Runtime.CompilerServices.SpecialName]
	WarningReporter Warnings();
}
