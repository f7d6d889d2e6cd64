/*
 * Holds either a single ushort Index, or a span list created on demand. The two-int constructor
 * sets Index and Limit to 65535 and stores start and end as one GridSpan.
 */
using System;

internal class CellReference3 {
	internal ushort Flags;
	internal ushort Index;
	internal ushort Limit;
	private ResultCollection coordinates;

	internal CellReference3() {
	}

	internal CellReference3(int index) {
		Index = (ushort)index;
		Flags = 0;
		Limit = 65535;
	}

	internal CellReference3(int start, int end) {
		Index = 65535;
		Limit = 65535;
		GridSpan span = new GridSpan();
		span.StartValue = (ushort)start;
		span.EndValue = (ushort)end;
		EnsureCoordinates().Add(span);
	}

	internal ResultCollection GetCoordinates() {
		return coordinates;
	}

	/// <summary>
	/// Creates the collection on first use, so GetCoordinates returns null until this runs.
	/// </summary>
	internal ResultCollection EnsureCoordinates() {
		if (coordinates == null) {
			coordinates = new ResultCollection();
		}
		return coordinates;
	}
}
