// The preferred width's accessors under the method names the table readers, writers and layouters call.
using WelriTec;

internal partial class PreferredWidth
{
	internal FtsWidth GetWidthType() { return this.WidthType; }

	internal void SetWidthType(FtsWidth value) { this.WidthType = value; }

	internal void SetUnit(FtsWidth value) { this.WidthType = value; }

	internal float GetWidthValue() { return this.WidthValue; }

	internal void SetWidth(float value) { this.WidthValue = value; }
}
