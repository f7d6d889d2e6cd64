/*
 * Lays out four integers, a ShowState, three booleans, five bytes and an inline string in declared
 * order so the block marshals as one native structure.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal class NativeBlock
{
   public int FirstValue;
   public int SecondValue;
   public int ThirdValue;
   public int FourthValue;
   public ShowState State = ShowState.Value4;
   /// <summary>
   /// U1 marshals each bool as one byte rather than the default four.
   /// </summary>
   [MarshalAs(UnmanagedType.U1)]
   public bool Flag1;
   [MarshalAs(UnmanagedType.U1)]
   public bool Flag2;
   [MarshalAs(UnmanagedType.U1)]
   public bool Flag3;
   public byte Code1;
   public byte Code2;
   public byte Code3;
   public byte Code4;
   public byte Code5;
   /// <summary>
   /// ByValTStr embeds the text inline as 32 UTF-16 characters.
   /// </summary>
   [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
   public string Text;
}
