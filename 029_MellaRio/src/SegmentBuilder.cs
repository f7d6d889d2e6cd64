/*
 * Collects text into MessageTemplate segments and groups them, recording each segment's place in a
 * separate output buffer. Callers append text to InputBuffer, call FlushSegment to cut a segment,
 * call AddBoundary to mark points in the output, and call CloseGroup to end a group relative to an
 * output position. The builder never writes to the output buffer; it only reads its length. After
 * the groups are closed, the array properties read the results back.
 */
using System;
using System.Collections;
using System.Text;

internal class SegmentBuilder {
	private ColorParser parser;
	private int total;
	private int segmentLength;
	private int lastEnd;
	private StringBuilder input;
	private StringBuilder output;
	/// <summary>
	/// Each CloseGroup adds one entry to groups, groupOffsets, lengths, flags, positions and
	/// ranges, so index i of each describes the same group. The pending lists and boundaries hold
	/// only the group that is still open.
	/// </summary>
	private ArrayList groups = new ArrayList();
	private ArrayList groupOffsets = new ArrayList();
	private ArrayList lengths = new ArrayList();
	private ArrayList flags = new ArrayList();
	private ArrayList pendingTemplates = new ArrayList();
	private ArrayList pendingOffsets = new ArrayList();
	private ArrayList positions = new ArrayList();
	private ArrayList codes = new ArrayList();
	private ArrayList ranges = new ArrayList();
	private ArrayList boundaries = new ArrayList();

	internal SegmentBuilder(ColorParser parser, StringBuilder input, StringBuilder output) {
		this.parser = parser;
		this.input = input;
		this.output = output;
	}

	/// <summary>
	/// Empty input adds nothing, so CloseGroup can flush again without creating an empty template.
	/// The template's positions are appended flat to codes, and the output length at this moment is
	/// queued as its offset.
	/// </summary>
	internal void FlushSegment() {
		if (input.Length < 1) {
			return;
		}
		MessageTemplate template = new MessageTemplate(parser, input.ToString());
		input.Length = 0;
		segmentLength += template.TotalLength();
		int[] templatePositions = template.Positions();
		if (templatePositions != null) {
			for (int i = 0; i < templatePositions.Length; i++) {
				codes.Add(templatePositions[i]);
			}
		}
		pendingTemplates.Add(template);
		pendingOffsets.Add(output.Length);
	}

	/// <summary>
	/// Offsets are measured from position. Forward groups store pendingOffset minus position;
	/// reversed groups store position minus pendingOffset.
	/// </summary>
	internal void CloseGroup(bool reversed, int position) {
		FlushSegment();
		flags.Add(reversed);
		lengths.Add(segmentLength);
		total += segmentLength;
		segmentLength = 0;
		// This is the running count of codes, so group i's codes end at Positions[i] and start at
		// the previous entry, or at 0 for the first group.
		positions.Add(codes.Count);
		if (pendingTemplates.Count > 0) {
			MessageTemplate[] templates = new MessageTemplate[pendingTemplates.Count];
			int[] offsets = new int[templates.Length];
			for (int i = 0; i < templates.Length; i++) {
				templates[i] = (MessageTemplate)pendingTemplates[i];
				if (reversed) {
					offsets[i] = position - (int)pendingOffsets[i];
				} else {
					offsets[i] = (int)pendingOffsets[i] - position;
				}
			}
			// A template queued at the group's outer edge gets int.MaxValue. Example, forward:
			// position 10, output length 25, queued offsets 12 and 25 give 2 and 15; 15 equals 25
			// - 10, so the result is 2 and MaxValue.
			if (reversed) {
				if (offsets[0] == position - lastEnd) {
					offsets[0] = int.MaxValue;
				}
			} else if (offsets[offsets.Length - 1] == output.Length - position) {
				offsets[offsets.Length - 1] = int.MaxValue;
			}
			groups.Add(templates);
			groupOffsets.Add(offsets);
			pendingTemplates.Clear();
			pendingOffsets.Clear();
		} else {
			groups.Add(null);
			groupOffsets.Add(null);
		}
		// Boundary entries are decoded, made relative to position, then re-encoded so the sign
		// still marks ends. Example: an end at output length 7 is stored as -8; with position 3
		// forward it decodes to 7, becomes 4, and is stored as -5.
		if (boundaries.Count > 0) {
			int[] boundaryOffsets = new int[boundaries.Count];
			for (int i = 0; i < boundaryOffsets.Length; i++) {
				int value = (int)boundaries[i];
				if (value >= 0) {
					if (reversed) {
						value = position - value - 1;
					} else {
						value = value - position;
					}
				} else {
					value = -value - 1;
					if (reversed) {
						value = position - value - 1;
					} else {
						value = value - position;
					}
					value = -value - 1;
				}
				boundaryOffsets[i] = value;
			}
			boundaries.Clear();
			ranges.Add(boundaryOffsets);
		} else {
			ranges.Add(null);
		}
		// The next reversed group compares its first offset against this value.
		lastEnd = output.Length;
	}

	/// <summary>
	/// Starts store the output length itself; ends store -length - 1, so an end at length 0 becomes
	/// -1 and is still negative.
	/// </summary>
	internal void AddBoundary(bool isStart) {
		if (isStart) {
			boundaries.Add(output.Length);
			return;
		}
		boundaries.Add(-output.Length - 1);
	}

	internal StringBuilder InputBuffer {
		get {
			return input;
		}
	}

	internal StringBuilder OutputBuffer {
		get {
			return output;
		}
	}

	internal int Total {
		get {
			return total;
		}
	}

	internal MessageTemplate[][] Groups {
		get {
			// Returns null until a group is closed. Groups that had no templates keep null
			// entries.
			if (groups.Count <= 0) {
				return null;
			}
			MessageTemplate[][] result = new MessageTemplate[groups.Count][];
			for (int i = 0; i < result.Length; i++) {
				if (groups[i] != null) {
					result[i] = (MessageTemplate[])groups[i];
				}
			}
			return result;
		}
	}

	internal int[][] IntGroups {
		get {
			if (groups.Count <= 0) {
				return null;
			}
			int[][] result = new int[groupOffsets.Count][];
			for (int i = 0; i < result.Length; i++) {
				if (groupOffsets[i] != null) {
					result[i] = (int[])groupOffsets[i];
				}
			}
			return result;
		}
	}

	internal int[] Lengths {
		get {
			if (groups.Count <= 0) {
				return null;
			}
			int[] result = new int[lengths.Count];
			for (int i = 0; i < result.Length; i++) {
				result[i] = (int)lengths[i];
			}
			return result;
		}
	}

	internal bool[] Flags {
		get {
			if (groups.Count <= 0) {
				return null;
			}
			bool[] result = new bool[flags.Count];
			for (int i = 0; i < result.Length; i++) {
				result[i] = (bool)flags[i];
			}
			return result;
		}
	}

	internal int[] Codes {
		get {
			// Codes and Positions are null when no template produced positions, even if groups
			// were closed.
			if (codes.Count <= 0) {
				return null;
			}
			int[] result = new int[codes.Count];
			for (int i = 0; i < result.Length; i++) {
				result[i] = (int)codes[i];
			}
			return result;
		}
	}

	internal int[] Positions {
		get {
			if (codes.Count <= 0) {
				return null;
			}
			int[] result = new int[positions.Count];
			for (int i = 0; i < result.Length; i++) {
				result[i] = (int)positions[i];
			}
			return result;
		}
	}

	internal int[][] Ranges {
		get {
			if (ranges.Count <= 0) {
				return null;
			}
			int[][] result = new int[ranges.Count][];
			for (int i = 0; i < result.Length; i++) {
				if (ranges[i] != null) {
					result[i] = (int[])ranges[i];
				}
			}
			return result;
		}
	}
}
