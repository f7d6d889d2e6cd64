using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellTokenMapper {
	internal static string ToRecordName(FontFamilyKind mode) {
		int key = 5;
		switch (mode) {
		case FontFamilyKind.A:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AZ:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AL:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AK:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.X:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.Y:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.G:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.H:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.T:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.I:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.F:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.V:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.M:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.E:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BA:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.N:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.Z:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.B:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.C:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AD:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.L:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AF:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AG:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BB:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.O:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.K:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.J:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AE:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BC:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AH:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AI:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.R:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.S:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.D:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.W:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AA:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AT:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.P:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.Q:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BD:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.U:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AB:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AC:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AM:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AN:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AO:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AP:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AQ:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AR:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AS:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AU:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AV:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AW:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AX:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AJ:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.AY:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BE:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BF:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BG:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BH:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BI:
			return RecordTableEnumerator.Decode("", key);
		case FontFamilyKind.BJ:
			return RecordTableEnumerator.Decode("", key);
		default:
			return RecordTableEnumerator.Decode("", key);
		}
	}

	internal static FullCode ParseRecordIdentifier(string identifier) {
		int key = 13;
		int index;
		if (identifier == null) {
			return FullCode.Unknown;
		}
		if (FunctionTable.RecordIdentifiers == null) {
			Dictionary<string, int> identifiers = new Dictionary<string, int>(27);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 0);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 1);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 2);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 3);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 4);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 5);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 6);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 7);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 8);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 9);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 10);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 11);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 12);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 13);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 14);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 15);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 16);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 17);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 18);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 19);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 20);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 21);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 22);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 23);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 24);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 25);
			identifiers.Add(RecordTableEnumerator.Decode("", key), 26);
			FunctionTable.RecordIdentifiers = identifiers;
		}
		if (!FunctionTable.RecordIdentifiers.TryGetValue(identifier, out index)) {
			return FullCode.Unknown;
		}
		switch (index) {
		case 0:
			return FullCode.J;
		case 1:
			return FullCode.K;
		case 2:
			return FullCode.L;
		case 3:
			return FullCode.M;
		case 4:
			return FullCode.R;
		case 5:
			return FullCode.S;
		case 6:
			return FullCode.T;
		case 7:
			return FullCode.U;
		case 8:
			return FullCode.N;
		case 9:
			return FullCode.O;
		case 10:
			return FullCode.P;
		case 11:
			return FullCode.Q;
		case 12:
			return FullCode.Unknown;
		case 13:
			return FullCode.A;
		case 14:
			return FullCode.W;
		case 15:
			return FullCode.I;
		case 16:
			return FullCode.F;
		case 17:
			return FullCode.D;
		case 18:
			return FullCode.V;
		case 19:
			return FullCode.X;
		case 20:
			return FullCode.Y;
		case 21:
			return FullCode.C;
		case 22:
			return FullCode.G;
		case 23:
			return FullCode.E;
		case 24:
			return FullCode.Z;
		case 25:
			return FullCode.H;
		case 26:
			return FullCode.B;
		default:
			return FullCode.Unknown;
		}
	}
}
