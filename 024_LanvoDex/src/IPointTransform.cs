/// <summary>
/// Exposes x and y, active and enabled switches, aligning text at a point, and access to its matrix
/// as a TreeNode.
/// </summary>
internal interface IPointTransform
{
	[System.Runtime.CompilerServices.SpecialName]
	double GetX();

	[System.Runtime.CompilerServices.SpecialName]
	double GetY();

	[System.Runtime.CompilerServices.SpecialName]
	void SetActive(bool value);

	void Align(LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment alignment, double x, double y);

	TreeNode GetMatrix();

	[System.Runtime.CompilerServices.SpecialName]
	void SetEnabled(bool value);
}
