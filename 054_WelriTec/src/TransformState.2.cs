/*
 * Holds a transform matrix with separate X and Y scale factors and a rotation, all fixed at
 * construction and read back through getters.
 */
using System.Runtime.CompilerServices;

internal class TransformState {
	private readonly TransformMatrix matrix;
	private readonly float scaleX;
	private readonly float scaleY;
	private readonly float rotation;

	internal TransformState(TransformMatrix matrix, float scaleX, float scaleY, float rotation) {
		this.matrix = matrix;
		this.scaleX = scaleX;
		this.scaleY = scaleY;
		this.rotation = rotation;
	}

	/// <summary>
	/// The defaults are a new matrix, unit scales and zero rotation; Default returns a new such
	/// state on each call.
	/// </summary>
	internal TransformState() : this(new TransformMatrix(), 1f, 1f, 0f) {
	}

	[SpecialName]
	internal static TransformState Default() {
		return new TransformState();
	}

	[SpecialName]
	internal TransformMatrix GetMatrix() {
		return this.matrix;
	}

	[SpecialName]
	internal float GetScaleX() {
		return this.scaleX;
	}

	[SpecialName]
	internal float GetScaleY() {
		return this.scaleY;
	}

	[SpecialName]
	internal float GetRotation() {
		return this.rotation;
	}
}
