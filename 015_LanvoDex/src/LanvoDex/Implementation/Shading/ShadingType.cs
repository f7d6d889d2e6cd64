namespace LanvoDex.Implementation.Shading
{
	/// <summary>
	/// Summary description for ShadingType.
	/// </summary>
	internal enum ShadingType
	{
		/// <summary>
		/// Function.
		/// </summary>
		Function = 1,
		/// <summary>
		/// Axial.
		/// </summary>
		Axial,
		/// <summary>
		/// Radial.
		/// </summary>
		Radial,
		/// <summary>
		/// Free.
		/// </summary>
		Free,
		/// <summary>
		/// Lattice.
		/// </summary>
		Lattice,
		/// <summary>
		/// Coons.
		/// </summary>
		Coons,
		/// <summary>
		/// Tensor.
		/// </summary>
		Tensor
		
	}
}
