using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellTokenMapper {
	internal static string ToRecordName(TimerMode mode) {
		int key = 5;
		switch (mode) {
		case TimerMode.A:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AZ:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AL:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AK:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.X:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.Y:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.G:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.H:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.T:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.I:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.F:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.V:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.M:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.E:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.BA:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.N:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.Z:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.B:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.C:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AD:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.L:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AF:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AG:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.BB:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.O:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.K:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.J:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AE:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.BC:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AH:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AI:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.R:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.S:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.D:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.W:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AA:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AT:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.P:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.Q:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.BD:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.U:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AB:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AC:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AM:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AN:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AO:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AP:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AQ:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AR:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AS:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AU:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AV:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AW:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AX:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AJ:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.AY:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.BE:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.BF:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.BG:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.BH:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.BI:
			return RecordTableEnumerator.Decode("", key);
		case TimerMode.BJ:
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
