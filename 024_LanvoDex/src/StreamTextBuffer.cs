/// <summary>
/// Keeps a document's text as pieces: characterPositions holds the piece boundaries, one more entry
/// than there are pieces, beside per-piece lists of stream offsets, single-byte flags and field or
/// annotation indices. ReadFrom must run first, since the constructor leaves these lists empty. It
/// rebuilds them from the table stream's piece records and reads each piece either as code page
/// 1252 bytes at half the stored offset or as UTF-16 bytes, twice the piece length. AppendText and
/// InsertSegment edit the text and shift later boundaries, and InsertSegment also shifts pending
/// segment offsets. WriteTo widens every piece if any character exceeds 255, pads the stream to 512
/// bytes and writes a new piece table.
/// </summary>
internal class StreamTextBuffer {
	private System.Collections.ArrayList fileOffsets;

	internal System.Collections.ArrayList characterPositions;

	private System.Collections.ArrayList compressedFlags;

	private System.Collections.ArrayList objectInfos;

	private System.Collections.ArrayList fieldObjects;

	private System.Collections.ArrayList fieldIndices;

	private System.Collections.ArrayList annotationObjects;

	private System.Collections.ArrayList annotationIndices;

	private System.Collections.ArrayList pendingItems;

	internal string text;

	public System.Collections.ArrayList PendingItems {
		get {
			return pendingItems;
		}
	}

	public string CopyText() {
		return (string)text.Clone();
	}

	public long GetLastOffset() {
		if (characterPositions.Count != 0) {
			return (long)characterPositions[characterPositions.Count - 1];
		}

		return 0;
	}

	internal bool isEmpty = true;

	public StreamTextBuffer() {
		fileOffsets = new System.Collections.ArrayList();
		characterPositions = new System.Collections.ArrayList();
		compressedFlags = new System.Collections.ArrayList();
		objectInfos = new System.Collections.ArrayList();
		fieldObjects = new System.Collections.ArrayList();
		fieldIndices = new System.Collections.ArrayList();
		annotationObjects = new System.Collections.ArrayList();
		annotationIndices = new System.Collections.ArrayList();
		pendingItems = new System.Collections.ArrayList();
	}

	private void Reset() {
		fileOffsets.Clear();
		characterPositions.Clear();
		compressedFlags.Clear();
		objectInfos.Clear();
		fieldObjects.Clear();
		fieldIndices.Clear();
		annotationObjects.Clear();
		annotationIndices.Clear();
	}

	public void InsertSegment(long position, string value, bool compressed) {
		text = text.Insert((int)position, value);
		int index = characterPositions.BinarySearch(position);
		if (index < 0) {
			index = ~index - 1;
		} else if (index == characterPositions.Count - 1) {
			index--;
		}

		if ((bool)compressedFlags[index] == compressed) {
			if (index + 1 >= characterPositions.Count - 1) {
				characterPositions[index + 1] = (long)characterPositions[index + 1] + value.Length;
			} else {
				for (int i = index + 1; i < characterPositions.Count; i++) {
					characterPositions[i] = (long)characterPositions[i] + value.Length;
				}
			}
		} else if (index + 1 >= characterPositions.Count - 1) {
			fieldIndices.Insert(index, fieldIndices[index]);
			annotationIndices.Insert(index, annotationIndices[index]);
			characterPositions.Insert(index + 1, position);
			compressedFlags.Insert(index + 1, (bool)compressedFlags[index] && compressed);
			characterPositions[index + 2] = (long)characterPositions[index + 2] + value.Length;
		} else {
			fieldIndices.Insert(index, fieldIndices[index]);
			annotationIndices.Insert(index, annotationIndices[index]);

			characterPositions.Insert(index + 1, position);
			compressedFlags.Insert(index + 1, (bool)compressedFlags[index] && compressed);

			for (int i = index + 2; i < characterPositions.Count; i++) {
				characterPositions[i] = (long)characterPositions[i] + value.Length;
			}
		}

		foreach (ChildSegment segment in pendingItems) {
			ShiftOffsets(segment.Offsets, position, (long)value.Length);
		}
	}

	private void ShiftOffsets(System.Collections.ArrayList offsets, long position, long delta) {
		int index = offsets.BinarySearch(position);
		if (index < 0) {
			index = ~index - 1;
		}

		if (index + 1 >= offsets.Count - 1) {
			offsets[index + 1] = (long)offsets[index + 1] + delta;
			return;
		}

		for (int i = index + 1; i < offsets.Count; i++) {
			offsets[i] = (long)offsets[i] + delta;
		}
	}

	internal void AppendText(string value) {
		if (isEmpty) {
			text = value;
			characterPositions[characterPositions.Count - 1] = (long)value.Length;
			isEmpty = false;
			return;
		}

		text += value;
		characterPositions[characterPositions.Count - 1] = (long)characterPositions[characterPositions.Count - 1] + value.Length;
	}

	private bool FitsSingleByte() {
		byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);

		for (int i = 0; i < bytes.Length; i += 2) {
			int code = bytes[i + 1] << 8 | bytes[i];
			if (code > 255) {
				return false;
			}
		}

		return true;
	}

	public void WriteTo(DocumentWriter document) {
		if (!FitsSingleByte()) {
			for (int i = 0; i < compressedFlags.Count; i++) {
				compressedFlags[i] = false;
			}
		}

		FragmentTable table = new FragmentTable(0L);
		document.MainStreamWriter.BaseStream.Position = (long)fileOffsets[0];
		fileOffsets.Clear();

		for (int index = 0; index < characterPositions.Count - 1; index++) {
			table.Positions.Add(characterPositions[index]);
			fileOffsets.Add(document.MainStreamWriter.BaseStream.Position);
			long start = (long)characterPositions[index];
			long length = (long)characterPositions[index + 1] - (long)characterPositions[index];
			string piece = text.Substring((int)start, (int)length);

			if ((bool)compressedFlags[index]) {
				document.MainStreamWriter.Write(System.Text.Encoding.GetEncoding(1252).GetBytes(piece));
			} else {
				document.MainStreamWriter.Write(System.Text.Encoding.Unicode.GetBytes(piece));
			}

			BinaryValue value = new BinaryValue();
			value.IsCompressed = (bool)compressedFlags[index];
			value.FileOffset = (long)fileOffsets[index];
			if (value.IsCompressed) {
				value.FileOffset = value.FileOffset * 2;
			}

			ObjectRecord record = new ObjectRecord();
			record.HasMarker = false;
			record.Piece = value;

			if ((int)fieldIndices[index] != -1) {
				record.HasMarker = true;
				record.Marker = (FieldObject)fieldObjects[(int)fieldIndices[index]];
			} else if ((int)annotationIndices[index] != -1) {
				record.HasMarker = true;
				record.Marker = (AnnotationObject)annotationObjects[(int)annotationIndices[index]];
			}

			table.Records.Add(record);
		}

		if (document.MainStreamWriter.BaseStream.Position % 512 != 0) {
			int block = (int)(document.MainStreamWriter.BaseStream.Position >> 9);
			short padding = (short)(((block + 1) << 9) - document.MainStreamWriter.BaseStream.Position);
			document.MainStreamWriter.Write(new byte[padding]);
		}

		table.Positions.Add(characterPositions[characterPositions.Count - 1]);

		RecordCollection records = new RecordCollection();
		PieceDescriptor descriptor = new PieceDescriptor();
		descriptor.Properties = table;
		descriptor.FileOffset = (long)table.Size;
		records.Descriptor = descriptor;

		foreach (ObjectInfo info in objectInfos) {
			ObjectEntry entry = new ObjectEntry();
			entry.Info = info;
			records.items.Add(entry);
		}

		document.WriteRecord(records);
		document.Header.TextLength = text.Length;
	}

	public long ConvertPosition(long offset) {
		int index = fileOffsets.BinarySearch(offset);
		if (index >= 0) {
			return (long)characterPositions[index];
		}

		index = ~index - 1;
		long delta = offset - (long)fileOffsets[index];

		if (!(bool)compressedFlags[index]) {
			delta /= 2;
		}

		if (delta > (long)characterPositions[index + 1] - (long)characterPositions[index]) {
			throw new System.ArgumentException();
		}

		return (long)characterPositions[index] + delta;
	}

	public long ToTargetPosition(long position) {
		int index = characterPositions.BinarySearch(position);

		if (index >= 0 && index != fileOffsets.Count) {
			return (long)fileOffsets[index];
		}

		if (index < 0) {
			index = ~index;
		}

		index--;
		long delta = position - (long)characterPositions[index];

		if (!(bool)compressedFlags[index]) {
			delta *= 2;
		}

		return (long)fileOffsets[index] + delta;
	}

	private int IndexOfField(FieldObject field) {
		for (int i = 0; i < fieldObjects.Count; i++) {
			if (fieldObjects[i].Equals(field)) {
				return i;
			}
		}

		return -1;
	}

	private int IndexOfAnnotation(AnnotationObject annotation) {
		for (int i = 0; i < annotationObjects.Count; i++) {
			if (annotationObjects[i].Equals(annotation)) {
				return i;
			}
		}

		return -1;
	}

	public void ReadFrom(DocumentWriter document) {
		Reset();
		document.TableStreamReader.BaseStream.Seek(document.Header.PieceTableOffset, System.IO.SeekOrigin.Begin);

		RecordCollection records = new RecordCollection();
		records.Read(document.TableStreamReader);

		foreach (ObjectEntry entry in records.items) {
			objectInfos.Add(entry.Info);
		}

		FragmentTable table = records.Descriptor.Properties;

		for (int index = 0; index < table.Positions.Count - 1; index++) {
			characterPositions.Add(table.Positions[index]);
			ObjectRecord record = (ObjectRecord)table.Records[index];
			compressedFlags.Add(record.Piece.IsCompressed);

			if (record.Marker == null) {
				fieldIndices.Add(-1);
				annotationIndices.Add(-1);
			} else if (record.Marker.GetType().Equals(typeof(FieldObject))) {
				int fieldIndex = IndexOfField((FieldObject)record.Marker);
				if (fieldIndex == -1) {
					fieldIndex = fieldObjects.Add(record.Marker);
				}

				fieldIndices.Add(fieldIndex);
				annotationIndices.Add(-1);
			} else {
				int annotationIndex = IndexOfAnnotation((AnnotationObject)record.Marker);
				if (annotationIndex == -1) {
					annotationIndex = annotationObjects.Add(record.Marker);
				}

				annotationIndices.Add(annotationIndex);
				fieldIndices.Add(-1);
			}

			long length = (long)table.Positions[index + 1] - (long)table.Positions[index];

			if (record.Piece.IsCompressed) {
				document.MainStreamReader.BaseStream.Position = record.Piece.FileOffset / 2;
				fileOffsets.Add(document.MainStreamReader.BaseStream.Position);

				if (document.TextOffset == 0) {
					document.TextOffset = document.MainStreamReader.BaseStream.Position;
				}

				byte[] bytes = document.MainStreamReader.ReadBytes((int)length);
				text += System.Text.Encoding.GetEncoding(1252).GetString(bytes);
			} else {
				document.MainStreamReader.BaseStream.Position = record.Piece.FileOffset;
				fileOffsets.Add(document.MainStreamReader.BaseStream.Position);

				if (document.TextOffset == 0) {
					document.TextOffset = document.MainStreamReader.BaseStream.Position;
				}

				byte[] bytes = document.MainStreamReader.ReadBytes((int)length * 2);
				text += System.Text.Encoding.Unicode.GetString(bytes);
			}
		}

		characterPositions.Add(table.Positions[table.Positions.Count - 1]);
	}
}
