/*
 * Wraps the Windows private-profile (INI) functions from kernel32 in static helpers that read,
 * write and delete strings, integers and booleans, and that list sections, keys and values of a
 * file given by path. Listings use two raw calls: GetPrivateProfileSectionNames into unmanaged
 * memory, and GetPrivateProfileSection into a byte array split on null characters into "key=value"
 * lines. SectionExists, KeyExists and the find helpers build on these listings and reread the file
 * on every call, so no state is kept between calls.
 */
namespace ZalviTraor
{
	using System.Text;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	class IndexFileHelper
	{
		[DllImport("kernel32.dll",CharSet =CharSet.Ansi)]
        static extern long WritePrivateProfileString(string section, string key, string value, string filePath);
		[DllImport("kernel32.dll",CharSet =CharSet.Ansi)]
        static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder result, int size, string filePath);
		[DllImport("kernel32")]
        static extern int GetPrivateProfileInt(string section, string key, int defaultValue, string filePath);
		[DllImport("kernel32.dll",CharSet =CharSet.Ansi)]
        static extern int GetPrivateProfileSectionNames(IntPtr buffer, int size, string filePath);
		[DllImport("KERNEL32.DLL ",CharSet =CharSet.Ansi)]
        static extern int GetPrivateProfileSection(string section, byte[] buffer, int size, string filePath);
		[MethodImpl(MethodImplOptions.NoInlining)] public static void WriteProfileString(string section,string key,string value,string filePath)
		{
			WritePrivateProfileString(section,key,value,filePath);
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public static string ReadProfileString(string section,string key,string filePath)
		{
			// Values longer than 254 characters come back cut short, since 255 includes the
			// terminator. A missing key yields an empty string.
			StringBuilder result=new StringBuilder(255);
			GetPrivateProfileString(section,key,"",result,255,filePath);            
			return result.ToString();
		}        
		[MethodImpl(MethodImplOptions.NoInlining)] public static int ReadSectionNames(out string[] sectionNames,string filePath)
		{
			// The 32767-character block is freed on both branches before returning.
			IntPtr buffer=Marshal.AllocCoTaskMem(32767);
			int length=GetPrivateProfileSectionNames(buffer,32767,filePath);            
			// Zero means no sections were returned, so callers get null names and -1.
			if(length==0)
			{
				Marshal.FreeCoTaskMem(buffer);
				sectionNames=null;
				return -1;
			}
			else
			{
				String text=Marshal.PtrToStringAnsi(buffer,length).ToString();
				Marshal.FreeCoTaskMem(buffer);
				// The returned length counts the null after the last name, so that null is dropped
				// before splitting: "a\0b\0" becomes ["a","b"].
				sectionNames=text.Substring(0,text.Length-1).Split(new char[]{'\0'});
				return 0;
			}
		}
		/// <summary>
		/// Returns an empty list instead of null when no sections are found.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static List<string> GetSectionNames(string filePath)
		{
			List<string> sectionNames = new List<string>();
			IntPtr buffer=Marshal.AllocCoTaskMem(32767);
			int length=GetPrivateProfileSectionNames(buffer,32767,filePath);
			if(length!=0)
			{ 
				String text = Marshal.PtrToStringAnsi(buffer, length).ToString(); 
				Marshal.FreeCoTaskMem(buffer);
				sectionNames.AddRange(text.Substring(0, text.Length - 1).Split(new char[]{'\0'}));
			}
			else Marshal.FreeCoTaskMem(buffer);
			return sectionNames;
		}
		/// <summary>
		/// keys and values are parallel arrays with one element per non-empty line, and the return
		/// value is always 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static int ReadSectionPairs(string section,out string[] keys,out string[] values,string filePath)
		{
			byte[] buffer=new byte[65535];
			GetPrivateProfileSection(section,buffer,buffer.Length,filePath);
			// The whole 65535-byte buffer is decoded, so its unused zero tail becomes many empty
			// strings that the loop filters out.
			String text=Encoding.Default.GetString(buffer);
            string[] entries = text.Split(new char[]{'\0'});
			List<string> lines = new List<string>();
            foreach (string entry in entries)
			{
				if (!string.Equals(entry,string.Empty))
				{
					lines.Add(entry);
				}
			}
			keys=new string[lines.Count];
			values=new string[lines.Count];
			for (int i = 0; i < lines.Count; i++)
			{
				// "a=b=c" takes the first branch and keeps key "a" with value "b=c" untrimmed. "k
				// = v" gives "k" and "v", and "flag" gives key "flag" with an empty value.
				string[] parts = lines[i].Split('=');
                if (parts.Length > 2)
                {
					keys[i] = parts[0].Trim();
					values[i] = lines[i].Substring(keys[i].Length + 1);
				}
                if (parts.Length == 2)
                {
					keys[i] = parts[0].Trim();
					values[i] = parts[1].Trim();
				}
				else if (parts.Length==1)
				{
					keys[i] = parts[0].Trim();
					values[i] = "";
				}
				else if (parts.Length == 0)
				{
					keys[i] = "";
					values[i] = "";
				}
			}
			return 0;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public static int ReadSectionKeys(string section, out string[] keys, string filePath)
		{
			byte[] buffer = new byte[65535];
            GetPrivateProfileSection(section, buffer, buffer.Length, filePath);
			string[] entries = Encoding.Default.GetString(buffer).Split(new char[] {'\0'});
			ArrayList lines = new ArrayList();
            foreach (string entry in entries)
			{
				if (!string.Equals(entry,string.Empty))
				{
					lines.Add(entry);
				}
			}
			// keys is always allocated, even when empty, and holds the trimmed text before the
			// first '=' of each line.
			keys=new string[lines.Count];
			for (int i = 0; i < lines.Count; i++)
			{
				string[] parts = lines[i].ToString().Split('=');
				if (parts.Length >= 2) keys[i] = parts[0].Trim();
				else if (parts.Length == 1) keys[i] = parts[0].Trim();
                else if (parts.Length == 0) keys[i] = "";
			}
			return 0;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public static List<String> ListKeys(string section, string filePath)
		{
			// Returns one trimmed key per non-empty line of the section, in file order.
			List<string> result = new List<string>();
			byte[] buffer = new byte[65535];
            GetPrivateProfileSection(section, buffer,buffer.Length,filePath);
			string[] entries = Encoding.Default.GetString(buffer).Split(new char[] {'\0'});
			List<string> lines=new List<string>();
            foreach (string entry in entries)
			{
				if (!string.Equals(entry,string.Empty))
				{
					lines.Add(entry);
				}
			}
			for (int i = 0; i < lines.Count; i++)
			{
				string[] parts = lines[i].Split('=');
				if (parts.Length >= 2||parts.Length == 1) result.Add(parts[0].Trim());
				else if (parts.Length == 0) result.Add(string.Empty);
			}
			return result;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public static List<string> ListValues(string section, string filePath)
		{
			List<string> result = new List<string>();
			byte[] buffer = new byte[65535];
            GetPrivateProfileSection(section, buffer, buffer.Length, filePath);
			string[] entries = Encoding.Default.GetString(buffer).Split(new char[] {'\0'});
			List<string> lines=new List<string>();
            foreach (string entry in entries)
			{
				if (!string.Equals(entry,string.Empty))
				{
					lines.Add(entry);
				}
			}
			for (int i = 0; i < lines.Count; i++)
			{
				string[] parts = lines[i].Split('=');
				// Only lines with exactly one '=' add their trimmed value, and lines without '='
				// add an empty string.
				if (parts.Length == 2) result.Add(parts[1].Trim());
				else if (parts.Length == 1 || parts.Length == 0) result.Add(string.Empty);
			}
			return result;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public static string FindKeyByValue(string section, string filePath, string value)
		{
			// Rereads each key's value and returns the first exact, case-sensitive match, or an
			// empty string when none matches.
			foreach (string key in ListKeys(section,filePath))
			{
				if (String.Equals(ReadProfileValue(section, key, "", filePath), value)) return key;
			}
			return string.Empty;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public static List<string> FindKeysByValue(string section, string filePath, string value)
		{
			// Collects every matching key and stays empty when none match.
			List<string> keys=new List<string>();
			foreach (string key in ListKeys(section,filePath))
			{
				if (String.Equals(ReadProfileValue(section, key, "", filePath), value)) keys.Add(key);
			}
			return keys;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public static string ReadProfileValue(string section, string key, string defaultValue, string filePath)
		{
			// The caller chooses the default returned for a missing key, and the same
			// 255-character limit applies.
			StringBuilder result = new StringBuilder(255);
			GetPrivateProfileString(section, key, defaultValue, result, 255, filePath);
			return result.ToString();
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public static void WriteProfileEntry(string section, string key, string value, string filePath)
		{
			WritePrivateProfileString(section, key, value, filePath);
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public static int ReadProfileInt(string section, string key, int defaultValue, string filePath)
		{
			return GetPrivateProfileInt(section, key, defaultValue, filePath);
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public static void WriteProfileInt(string section, string key, int value, string filePath)
		{
			WritePrivateProfileString(section, key, value.ToString(), filePath);
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public static bool ReadProfileBool(string section, string key, bool defaultValue, string filePath)
		{
			// The default is passed as 1 or 0, and any nonzero stored integer reads as true.
			int defaultInt = defaultValue ? 1 : 0;
			int result = GetPrivateProfileInt(section, key, defaultInt, filePath);
			return result != 0;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public static void WriteProfileBool(string section, string key, bool value, string filePath)
		{
			// Both stored strings come from the string table, and ReadProfileBool reads them back
			// through the integer function.
			string text = value ? iyuE8CamdUK4AEtnkj.StringLookup.Get(14) : iyuE8CamdUK4AEtnkj.StringLookup.Get(6);
			WritePrivateProfileString(section, key, text, filePath);
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public static void DeleteProfileKey(string section, string key, string filePath)
		{
			// A null value removes the key from the section.
			WritePrivateProfileString(section, key, null, filePath);
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public static void DeleteProfileSection(string section, string filePath)
		{
			// A null key removes the whole section with all its entries.
			WritePrivateProfileString(section, null, null, filePath);
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public static bool SectionExists(string section, string filePath)
		{
			string[] sectionNames=null;
			ReadSectionNames(out sectionNames,filePath);
			// A file with no sections leaves sectionNames null, which counts as not found. Names
			// are compared exactly and case-sensitively.
			if (sectionNames != null)
			{
				foreach (string name in sectionNames)
					if (string.Equals(name, section)) return true;
			}
			return false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public static bool KeyExists(string section, string key, string filePath)
		{
			string[] keys=null;
			// Compares the given key against the trimmed keys, case-sensitively.
			ReadSectionKeys(section, out keys, filePath);
			if (keys != null)
			{
				foreach (string name in keys)
					if (string.Equals(name, key)) return true;
			}
			return false;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public static bool WriteProfileEntries(string section, List<string> keys, List<string> values, string filePath)
		{
			bool result = true;
			// Writes pairs by index in order, so values needs at least as many items as keys. The
			// result is true whatever the writes do.
			for (int i = 0; i < keys.Count; i++) WriteProfileEntry(section, keys[i], values[i], filePath);
			return result;
		}
	}
}
