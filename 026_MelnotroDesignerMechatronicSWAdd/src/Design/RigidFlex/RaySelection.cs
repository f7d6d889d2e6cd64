/*
 * Holds a ray in SolidWorks model space as a start point and a direction. The ray can be built
 * from raw SolidWorks values or from board coordinates that SwUnitConverter.PcbToSw converts.
 * ToArray packs it into seven values: the start, the unit direction and a tolerance.
 */
using System;
using Melnotro.Designer.Mechatronic.Contracts;
using ClipperLib;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
	/// <summary>
	/// Represents a single 3D selection (in SW model space).
	/// </summary>
	public class RaySelection
	{
		public double[] From { get; private set; }

		public double[] Direction { get; private set; }

		public RaySelection(double fromX, double fromY, double fromZ, double directionX, double directionY, double directionZ)
		{
			From = new[] { fromX, fromY, fromZ };
			Direction = new[] { directionX, directionY, directionZ };
		}

		/// <summary>
		/// Only the start point is converted; the direction components are used as given.
		/// </summary>
		public RaySelection(BoardPoint from, double directionX, double directionY, double directionZ)
			: this(SwUnitConverter.PcbToSw(from.X), SwUnitConverter.PcbToSw(from.Y), SwUnitConverter.PcbToSw(from.Z), directionX, directionY, directionZ)
		{
		}

		public RaySelection(BoardPoint from, BoardPoint direction)
			: this(from, SwUnitConverter.PcbToSw(direction.X), SwUnitConverter.PcbToSw(direction.Y), SwUnitConverter.PcbToSw(direction.Z))
		{
		}

		/// <summary>
		/// X and Y are cast to int before conversion, and a null from throws when .Value is read.
		/// </summary>
		public RaySelection(IntPoint? from, int fromZ, double directionX, double directionY, double directionZ)
			: this(SwUnitConverter.PcbToSw((int)from.Value.X), SwUnitConverter.PcbToSw((int)from.Value.Y), SwUnitConverter.PcbToSw(fromZ), directionX, directionY, directionZ)
		{
		}

		public double[] ToArray()
		{
			var eps = 0.00001;
			var extraFromShift = 0.00001;

			var directionLength = Math.Sqrt(Direction[0] * Direction[0] + Direction[1] * Direction[1] + Direction[2] * Direction[2]);
			// For a direction of (0,0,2), the length is 2 and fromShift is 0.000005, so the start
			// moves back 0.00001 along the ray and the direction is returned as (0,0,1).
			var fromShift = (extraFromShift / directionLength);

			return new[] { From[0] - Direction[0] * fromShift, From[1] - Direction[1] * fromShift, From[2] - Direction[2] * fromShift, Direction[0] / directionLength, Direction[1] / directionLength, Direction[2] / directionLength, eps };
		}
	}
}
