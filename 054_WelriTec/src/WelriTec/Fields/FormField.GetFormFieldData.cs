// Written from its callers (the WordML writer WordMlWriter.WriteFormFieldData, which writes the bytes as
// binary data; its twin WordMlWriter.2 names the member GetFormFieldData): the FFDATA builder,
// the form-field data as a .doc file keeps it in the Data stream - NilPICFAndBinData (lcb, cbHeader 0x44, 62 ignored bytes)
// around FFData ([MS-DOC] 2.9.78: version 0xFFFFFFFF, FFDataBits, cch, hps, xstzName, xstzTextDef or wDef, xstzTextFormat,
// xstzHelpText, xstzStatText, xstzEntMcr, xstzExitMcr, hsttbDropList), the layout the .doc reader DocumentConverter.27
// ReadFormFieldData reads back. The twins: the out 055 FormField.Save (the same order, Xstz strings with a 0 terminator,
// the drop-down list as 0xFFFF, a 32-bit count and the strings without terminator) and the out FormFieldConverter.2
// ExtractSettings (which form-field values go where; the check-box size in half-points).
using System.IO;
using System.Text;
using WelriTec.Documents;

namespace WelriTec.Fields
{
	public abstract partial class FormField
	{
		/// <summary>
		/// Builds the field's FFDATA (with its NilPICFAndBinData header) as the .doc Data stream holds it.
		/// </summary>
		internal MemoryStream GetFormFieldData()
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(0);
			writer.Write((short)0x44);
			writer.Write(new byte[62]);
			writer.Write(uint.MaxValue);
			int bits = (int)FormFieldType & 3;
			bits |= Params & 0x180;
			if (!Enabled)
			{
				bits |= 0x200;
			}
			if (CalculateOnExit)
			{
				bits |= 0x4000;
			}
			TextFormField textField = this as TextFormField;
			CheckBoxFormField checkBox = this as CheckBoxFormField;
			DropDownFormField dropDown = this as DropDownFormField;
			if (checkBox != null)
			{
				bits |= (checkBox.Checked ? 1 : 0) << 2;
				if (checkBox.SizeType == CheckBoxSizeType.Exactly)
				{
					bits |= 0x400;
				}
			}
			else if (dropDown != null)
			{
				int selected = dropDown.DropDownSelectedIndex >= 0 && dropDown.DropDownSelectedIndex < 25 ? dropDown.DropDownSelectedIndex : 25;
				bits |= selected << 2;
				bits |= 0x8000;
			}
			else if (textField != null)
			{
				bits |= ((int)textField.TextFieldType & 7) << 11;
			}
			writer.Write((ushort)bits);
			writer.Write((ushort)(textField != null ? textField.MaximumLength : 0));
			writer.Write((ushort)(checkBox != null ? checkBox.CheckBoxSize * 2 : 0));
			WriteXstz(writer, Name, true);
			if (textField != null)
			{
				WriteXstz(writer, textField.DefaultText, true);
			}
			else if (checkBox != null)
			{
				writer.Write((ushort)(checkBox.DefaultCheckBoxValue ? 1 : 0));
			}
			else if (dropDown != null)
			{
				writer.Write((ushort)dropDown.DefaultDropDownValue);
			}
			WriteXstz(writer, textField != null ? textField.StringFormat : string.Empty, true);
			WriteXstz(writer, Help, true);
			WriteXstz(writer, StatusBarHelp, true);
			WriteXstz(writer, MacroOnStart, true);
			WriteXstz(writer, MacroOnEnd, true);
			if (dropDown != null)
			{
				writer.Write((ushort)0xFFFF);
				writer.Write((uint)dropDown.DropDownItems.Count);
				for (int i = 0; i < dropDown.DropDownItems.Count; i++)
				{
					WriteXstz(writer, dropDown.DropDownItems[i].Text, false);
				}
			}
			writer.Flush();
			stream.Position = 0;
			writer.Write((int)stream.Length);
			writer.Flush();
			stream.Position = 0;
			return stream;
		}

		private static void WriteXstz(BinaryWriter writer, string value, bool terminated)
		{
			string text = value ?? string.Empty;
			writer.Write((short)text.Length);
			writer.Write(Encoding.Unicode.GetBytes(text));
			if (terminated)
			{
				writer.Write((short)0);
			}
		}
	}
}
