using System.Collections.Generic;
using LanvoDex.Actions;

internal partial class PageTextExtractor
{
	internal static string ResolveNamedAction(string name)
	{
		string text = name;
		if (text == null)
		{
			return name;
		}
		if (ActionNameTable.Names == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(155)
			{
				{ PdfNamedAction.DecodeString("", 2), 0 },
				{ PdfNamedAction.DecodeString("", 2), 1 },
				{ PdfNamedAction.DecodeString("", 2), 2 },
				{ PdfNamedAction.DecodeString("", 2), 3 },
				{ PdfNamedAction.DecodeString("", 2), 4 },
				{ PdfNamedAction.DecodeString("", 2), 5 },
				{ PdfNamedAction.DecodeString("", 2), 6 },
				{ PdfNamedAction.DecodeString("", 2), 7 },
				{ PdfNamedAction.DecodeString("", 2), 8 },
				{ PdfNamedAction.DecodeString("", 2), 9 },
				{ PdfNamedAction.DecodeString("", 2), 10 },
				{ PdfNamedAction.DecodeString("", 2), 11 },
				{ PdfNamedAction.DecodeString("", 2), 12 },
				{ PdfNamedAction.DecodeString("", 2), 13 },
				{ PdfNamedAction.DecodeString("", 2), 14 },
				{ PdfNamedAction.DecodeString("", 2), 15 },
				{ PdfNamedAction.DecodeString("", 2), 16 },
				{ PdfNamedAction.DecodeString("", 2), 17 },
				{ PdfNamedAction.DecodeString("", 2), 18 },
				{ PdfNamedAction.DecodeString("", 2), 19 },
				{ PdfNamedAction.DecodeString("", 2), 20 },
				{ PdfNamedAction.DecodeString("", 2), 21 },
				{ PdfNamedAction.DecodeString("", 2), 22 },
				{ PdfNamedAction.DecodeString("", 2), 23 },
				{ PdfNamedAction.DecodeString("", 2), 24 },
				{ PdfNamedAction.DecodeString("", 2), 25 },
				{ PdfNamedAction.DecodeString("", 2), 26 },
				{ PdfNamedAction.DecodeString("", 2), 27 },
				{ PdfNamedAction.DecodeString("", 2), 28 },
				{ PdfNamedAction.DecodeString("", 2), 29 },
				{ PdfNamedAction.DecodeString("", 2), 30 },
				{ PdfNamedAction.DecodeString("", 2), 31 },
				{ PdfNamedAction.DecodeString("", 2), 32 },
				{ PdfNamedAction.DecodeString("", 2), 33 },
				{ PdfNamedAction.DecodeString("", 2), 34 },
				{ PdfNamedAction.DecodeString("", 2), 35 },
				{ PdfNamedAction.DecodeString("", 2), 36 },
				{ PdfNamedAction.DecodeString("", 2), 37 },
				{ PdfNamedAction.DecodeString("", 2), 38 },
				{ PdfNamedAction.DecodeString("", 2), 39 },
				{ PdfNamedAction.DecodeString("", 2), 40 },
				{ PdfNamedAction.DecodeString("", 2), 41 },
				{ PdfNamedAction.DecodeString("", 2), 42 },
				{ PdfNamedAction.DecodeString("", 2), 43 },
				{ PdfNamedAction.DecodeString("", 2), 44 },
				{ PdfNamedAction.DecodeString("", 2), 45 },
				{ PdfNamedAction.DecodeString("", 2), 46 },
				{ PdfNamedAction.DecodeString("", 2), 47 },
				{ PdfNamedAction.DecodeString("", 2), 48 },
				{ PdfNamedAction.DecodeString("", 2), 49 },
				{ PdfNamedAction.DecodeString("", 2), 50 },
				{ PdfNamedAction.DecodeString("", 2), 51 },
				{ PdfNamedAction.DecodeString("", 2), 52 },
				{ PdfNamedAction.DecodeString("", 2), 53 },
				{ PdfNamedAction.DecodeString("", 2), 54 },
				{ PdfNamedAction.DecodeString("", 2), 55 },
				{ PdfNamedAction.DecodeString("", 2), 56 },
				{ PdfNamedAction.DecodeString("", 2), 57 },
				{ PdfNamedAction.DecodeString("", 2), 58 },
				{ PdfNamedAction.DecodeString("", 2), 59 },
				{ PdfNamedAction.DecodeString("", 2), 60 },
				{ PdfNamedAction.DecodeString("", 2), 61 },
				{ PdfNamedAction.DecodeString("", 2), 62 },
				{ PdfNamedAction.DecodeString("", 2), 63 },
				{ PdfNamedAction.DecodeString("", 2), 64 },
				{ PdfNamedAction.DecodeString("", 2), 65 },
				{ PdfNamedAction.DecodeString("", 2), 66 },
				{ PdfNamedAction.DecodeString("", 2), 67 },
				{ PdfNamedAction.DecodeString("", 2), 68 },
				{ PdfNamedAction.DecodeString("", 2), 69 },
				{ PdfNamedAction.DecodeString("", 2), 70 },
				{ PdfNamedAction.DecodeString("", 2), 71 },
				{ PdfNamedAction.DecodeString("", 2), 72 },
				{ PdfNamedAction.DecodeString("", 2), 73 },
				{ PdfNamedAction.DecodeString("", 2), 74 },
				{ PdfNamedAction.DecodeString("", 2), 75 },
				{ PdfNamedAction.DecodeString("", 2), 76 },
				{ PdfNamedAction.DecodeString("", 2), 77 },
				{ PdfNamedAction.DecodeString("", 2), 78 },
				{ PdfNamedAction.DecodeString("", 2), 79 },
				{ PdfNamedAction.DecodeString("", 2), 80 },
				{ PdfNamedAction.DecodeString("", 2), 81 },
				{ PdfNamedAction.DecodeString("", 2), 82 },
				{ PdfNamedAction.DecodeString("", 2), 83 },
				{ PdfNamedAction.DecodeString("", 2), 84 },
				{ PdfNamedAction.DecodeString("", 2), 85 },
				{ PdfNamedAction.DecodeString("", 2), 86 },
				{ PdfNamedAction.DecodeString("", 2), 87 },
				{ PdfNamedAction.DecodeString("", 2), 88 },
				{ PdfNamedAction.DecodeString("", 2), 89 },
				{ PdfNamedAction.DecodeString("", 2), 90 },
				{ PdfNamedAction.DecodeString("", 2), 91 },
				{ PdfNamedAction.DecodeString("", 2), 92 },
				{ PdfNamedAction.DecodeString("", 2), 93 },
				{ PdfNamedAction.DecodeString("", 2), 94 },
				{ PdfNamedAction.DecodeString("", 2), 95 },
				{ PdfNamedAction.DecodeString("", 2), 96 },
				{ PdfNamedAction.DecodeString("", 2), 97 },
				{ PdfNamedAction.DecodeString("", 2), 98 },
				{ PdfNamedAction.DecodeString("", 2), 99 },
				{ PdfNamedAction.DecodeString("", 2), 100 },
				{ PdfNamedAction.DecodeString("", 2), 101 },
				{ PdfNamedAction.DecodeString("", 2), 102 },
				{ PdfNamedAction.DecodeString("", 2), 103 },
				{ PdfNamedAction.DecodeString("", 2), 104 },
				{ PdfNamedAction.DecodeString("", 2), 105 },
				{ PdfNamedAction.DecodeString("", 2), 106 },
				{ PdfNamedAction.DecodeString("", 2), 107 },
				{ PdfNamedAction.DecodeString("", 2), 108 },
				{ PdfNamedAction.DecodeString("", 2), 109 },
				{ PdfNamedAction.DecodeString("", 2), 110 },
				{ PdfNamedAction.DecodeString("", 2), 111 },
				{ PdfNamedAction.DecodeString("", 2), 112 },
				{ PdfNamedAction.DecodeString("", 2), 113 },
				{ PdfNamedAction.DecodeString("", 2), 114 },
				{ PdfNamedAction.DecodeString("", 2), 115 },
				{ PdfNamedAction.DecodeString("", 2), 116 },
				{ PdfNamedAction.DecodeString("", 2), 117 },
				{ PdfNamedAction.DecodeString("", 2), 118 },
				{ PdfNamedAction.DecodeString("", 2), 119 },
				{ PdfNamedAction.DecodeString("", 2), 120 },
				{ PdfNamedAction.DecodeString("", 2), 121 },
				{ PdfNamedAction.DecodeString("", 2), 122 },
				{ PdfNamedAction.DecodeString("", 2), 123 },
				{ PdfNamedAction.DecodeString("", 2), 124 },
				{ PdfNamedAction.DecodeString("", 2), 125 },
				{ PdfNamedAction.DecodeString("", 2), 126 },
				{ PdfNamedAction.DecodeString("", 2), 127 },
				{ PdfNamedAction.DecodeString("", 2), 128 },
				{ PdfNamedAction.DecodeString("", 2), 129 },
				{ PdfNamedAction.DecodeString("", 2), 130 },
				{ PdfNamedAction.DecodeString("", 2), 131 },
				{ PdfNamedAction.DecodeString("", 2), 132 },
				{ PdfNamedAction.DecodeString("", 2), 133 },
				{ PdfNamedAction.DecodeString("", 2), 134 },
				{ PdfNamedAction.DecodeString("", 2), 135 },
				{ PdfNamedAction.DecodeString("", 2), 136 },
				{ PdfNamedAction.DecodeString("", 2), 137 },
				{ PdfNamedAction.DecodeString("", 2), 138 },
				{ PdfNamedAction.DecodeString("", 2), 139 },
				{ PdfNamedAction.DecodeString("", 2), 140 },
				{ PdfNamedAction.DecodeString("", 2), 141 },
				{ PdfNamedAction.DecodeString("", 2), 142 },
				{ PdfNamedAction.DecodeString("", 2), 143 },
				{ PdfNamedAction.DecodeString("", 2), 144 },
				{ PdfNamedAction.DecodeString("", 2), 145 },
				{ PdfNamedAction.DecodeString("", 2), 146 },
				{ PdfNamedAction.DecodeString("", 2), 147 },
				{ PdfNamedAction.DecodeString("", 2), 148 },
				{ PdfNamedAction.DecodeString("", 2), 149 },
				{ PdfNamedAction.DecodeString("", 2), 150 },
				{ PdfNamedAction.DecodeString("", 2), 151 },
				{ PdfNamedAction.DecodeString("", 2), 152 },
				{ PdfNamedAction.DecodeString("", 2), 153 },
				{ PdfNamedAction.DecodeString("", 2), 154 }
			};
			ActionNameTable.Names = dictionary;
		}
		int value;
		if (!ActionNameTable.Names.TryGetValue(text, out value))
		{
			return name;
		}
		switch (value)
		{
		case 0:
			return PdfNamedAction.DecodeString("", 2);
		case 1:
			return PdfNamedAction.DecodeString("", 2);
		case 2:
			return PdfNamedAction.DecodeString("", 2);
		case 3:
			return PdfNamedAction.DecodeString("", 2);
		case 4:
			return PdfNamedAction.DecodeString("", 2);
		case 5:
			return PdfNamedAction.DecodeString("", 2);
		case 6:
			return PdfNamedAction.DecodeString("", 2);
		case 7:
			return PdfNamedAction.DecodeString("", 2);
		case 8:
			return PdfNamedAction.DecodeString("", 2);
		case 9:
			return PdfNamedAction.DecodeString("", 2);
		case 10:
			return PdfNamedAction.DecodeString("", 2);
		case 11:
			return PdfNamedAction.DecodeString("", 2);
		case 12:
			return PdfNamedAction.DecodeString("", 2);
		case 13:
			return PdfNamedAction.DecodeString("", 2);
		case 14:
			return PdfNamedAction.DecodeString("", 2);
		case 15:
			return PdfNamedAction.DecodeString("", 2);
		case 16:
			return PdfNamedAction.DecodeString("", 2);
		case 17:
			return PdfNamedAction.DecodeString("", 2);
		case 18:
			return PdfNamedAction.DecodeString("", 2);
		case 19:
			return PdfNamedAction.DecodeString("", 2);
		case 20:
			return PdfNamedAction.DecodeString("", 2);
		case 21:
			return PdfNamedAction.DecodeString("", 2);
		case 22:
			return PdfNamedAction.DecodeString("", 2);
		case 23:
			return PdfNamedAction.DecodeString("", 2);
		case 24:
			return PdfNamedAction.DecodeString("", 2);
		case 25:
			return PdfNamedAction.DecodeString("", 2);
		case 26:
			return PdfNamedAction.DecodeString("", 2);
		case 27:
			return PdfNamedAction.DecodeString("", 2);
		case 28:
			return PdfNamedAction.DecodeString("", 2);
		case 29:
			return PdfNamedAction.DecodeString("", 2);
		case 30:
			return PdfNamedAction.DecodeString("", 2);
		case 31:
			return PdfNamedAction.DecodeString("", 2);
		case 32:
			return PdfNamedAction.DecodeString("", 2);
		case 33:
			return PdfNamedAction.DecodeString("", 2);
		case 34:
			return PdfNamedAction.DecodeString("", 2);
		case 35:
			return PdfNamedAction.DecodeString("", 2);
		case 36:
			return PdfNamedAction.DecodeString("", 2);
		case 37:
			return PdfNamedAction.DecodeString("", 2);
		case 38:
			return PdfNamedAction.DecodeString("", 2);
		case 39:
			return PdfNamedAction.DecodeString("", 2);
		case 40:
			return PdfNamedAction.DecodeString("", 2);
		case 41:
			return PdfNamedAction.DecodeString("", 2);
		case 42:
			return PdfNamedAction.DecodeString("", 2);
		case 43:
			return PdfNamedAction.DecodeString("", 2);
		case 44:
			return PdfNamedAction.DecodeString("", 2);
		case 45:
			return PdfNamedAction.DecodeString("", 2);
		case 46:
			return PdfNamedAction.DecodeString("", 2);
		case 47:
			return PdfNamedAction.DecodeString("", 2);
		case 48:
			return PdfNamedAction.DecodeString("", 2);
		case 49:
			return PdfNamedAction.DecodeString("", 2);
		case 50:
			return PdfNamedAction.DecodeString("", 2);
		case 51:
			return PdfNamedAction.DecodeString("", 2);
		case 52:
			return PdfNamedAction.DecodeString("", 2);
		case 53:
			return PdfNamedAction.DecodeString("", 2);
		case 54:
			return PdfNamedAction.DecodeString("", 2);
		case 55:
			return PdfNamedAction.DecodeString("", 2);
		case 56:
			return PdfNamedAction.DecodeString("", 2);
		case 57:
			return PdfNamedAction.DecodeString("", 2);
		case 58:
			return PdfNamedAction.DecodeString("", 2);
		case 59:
			return PdfNamedAction.DecodeString("", 2);
		case 60:
			return PdfNamedAction.DecodeString("", 2);
		case 61:
			return PdfNamedAction.DecodeString("", 2);
		case 62:
			return PdfNamedAction.DecodeString("", 2);
		case 63:
			return PdfNamedAction.DecodeString("", 2);
		case 64:
			return PdfNamedAction.DecodeString("", 2);
		case 65:
			return PdfNamedAction.DecodeString("", 2);
		case 66:
			return PdfNamedAction.DecodeString("", 2);
		case 67:
			return PdfNamedAction.DecodeString("", 2);
		case 68:
			return PdfNamedAction.DecodeString("", 2);
		case 69:
			return PdfNamedAction.DecodeString("", 2);
		case 70:
			return PdfNamedAction.DecodeString("", 2);
		case 71:
			return PdfNamedAction.DecodeString("", 2);
		case 72:
			return PdfNamedAction.DecodeString("", 2);
		case 73:
			return PdfNamedAction.DecodeString("", 2);
		case 74:
			return PdfNamedAction.DecodeString("", 2);
		case 75:
			return PdfNamedAction.DecodeString("", 2);
		case 76:
			return PdfNamedAction.DecodeString("", 2);
		case 77:
			return PdfNamedAction.DecodeString("", 2);
		case 78:
			return PdfNamedAction.DecodeString("", 2);
		case 79:
			return PdfNamedAction.DecodeString("", 2);
		case 80:
			return PdfNamedAction.DecodeString("", 2);
		case 81:
			return PdfNamedAction.DecodeString("", 2);
		case 82:
			return PdfNamedAction.DecodeString("", 2);
		case 83:
			return PdfNamedAction.DecodeString("", 2);
		case 84:
			return PdfNamedAction.DecodeString("", 2);
		case 85:
			return PdfNamedAction.DecodeString("", 2);
		case 86:
			return PdfNamedAction.DecodeString("", 2);
		case 87:
			return PdfNamedAction.DecodeString("", 2);
		case 88:
			return PdfNamedAction.DecodeString("", 2);
		case 89:
			return PdfNamedAction.DecodeString("", 2);
		case 90:
			return PdfNamedAction.DecodeString("", 2);
		case 91:
			return PdfNamedAction.DecodeString("", 2);
		case 92:
			return PdfNamedAction.DecodeString("", 2);
		case 93:
			return PdfNamedAction.DecodeString("", 2);
		case 94:
			return PdfNamedAction.DecodeString("", 2);
		case 95:
			return PdfNamedAction.DecodeString("", 2);
		case 96:
			return PdfNamedAction.DecodeString("", 2);
		case 97:
			return PdfNamedAction.DecodeString("", 2);
		case 98:
			return PdfNamedAction.DecodeString("", 2);
		case 99:
			return PdfNamedAction.DecodeString("", 2);
		case 100:
			return PdfNamedAction.DecodeString("", 2);
		case 101:
			return PdfNamedAction.DecodeString("", 2);
		case 102:
			return PdfNamedAction.DecodeString("", 2);
		case 103:
			return PdfNamedAction.DecodeString("", 2);
		case 104:
			return PdfNamedAction.DecodeString("", 2);
		case 105:
			return PdfNamedAction.DecodeString("", 2);
		case 106:
			return PdfNamedAction.DecodeString("", 2);
		case 107:
			return PdfNamedAction.DecodeString("", 2);
		case 108:
			return PdfNamedAction.DecodeString("", 2);
		case 109:
			return PdfNamedAction.DecodeString("", 2);
		case 110:
			return PdfNamedAction.DecodeString("", 2);
		case 111:
			return PdfNamedAction.DecodeString("", 2);
		case 112:
			return PdfNamedAction.DecodeString("", 2);
		case 113:
			return PdfNamedAction.DecodeString("", 2);
		case 114:
			return PdfNamedAction.DecodeString("", 2);
		case 115:
			return PdfNamedAction.DecodeString("", 2);
		case 116:
			return PdfNamedAction.DecodeString("", 2);
		case 117:
			return PdfNamedAction.DecodeString("", 2);
		case 118:
			return PdfNamedAction.DecodeString("", 2);
		case 119:
			return PdfNamedAction.DecodeString("", 2);
		case 120:
			return PdfNamedAction.DecodeString("", 2);
		case 121:
			return PdfNamedAction.DecodeString("", 2);
		case 122:
			return PdfNamedAction.DecodeString("", 2);
		case 123:
			return PdfNamedAction.DecodeString("", 2);
		case 124:
			return PdfNamedAction.DecodeString("", 2);
		case 125:
			return PdfNamedAction.DecodeString("", 2);
		case 126:
			return PdfNamedAction.DecodeString("", 2);
		case 127:
			return PdfNamedAction.DecodeString("", 2);
		case 128:
			return PdfNamedAction.DecodeString("", 2);
		case 129:
			return PdfNamedAction.DecodeString("", 2);
		case 130:
			return PdfNamedAction.DecodeString("", 2);
		case 131:
			return PdfNamedAction.DecodeString("", 2);
		case 132:
			return PdfNamedAction.DecodeString("", 2);
		case 133:
			return PdfNamedAction.DecodeString("", 2);
		case 134:
			return PdfNamedAction.DecodeString("", 2);
		case 135:
			return PdfNamedAction.DecodeString("", 2);
		case 136:
			return PdfNamedAction.DecodeString("", 2);
		case 137:
			return PdfNamedAction.DecodeString("", 2);
		case 138:
			return PdfNamedAction.DecodeString("", 2);
		case 139:
			return PdfNamedAction.DecodeString("", 2);
		case 140:
			return PdfNamedAction.DecodeString("", 2);
		case 141:
			return PdfNamedAction.DecodeString("", 2);
		case 142:
			return PdfNamedAction.DecodeString("", 2);
		case 143:
			return PdfNamedAction.DecodeString("", 2);
		case 144:
			return PdfNamedAction.DecodeString("", 2);
		case 145:
			return PdfNamedAction.DecodeString("", 2);
		case 146:
			return PdfNamedAction.DecodeString("", 2);
		case 147:
			return PdfNamedAction.DecodeString("", 2);
		case 148:
			return PdfNamedAction.DecodeString("", 2);
		case 149:
			return PdfNamedAction.DecodeString("", 2);
		case 150:
			return PdfNamedAction.DecodeString("", 2);
		case 151:
			return PdfNamedAction.DecodeString("", 2);
		case 152:
		{
			string result = "" + '\u0013';
			return result;
		}
		case 153:
			return PdfNamedAction.DecodeString("", 2);
		case 154:
			return PdfNamedAction.DecodeString("", 2);
		}
		return name;
	}
}
