using System;

namespace Spire.CompoundFile.XLS.Native {
  /// <summary>
  /// The low byte holds a folder number and the high byte holds flags. CSIDL_FLAG_MASK (0xFF00)
  /// separates the two parts. The highest folder value is 49 (0x31), so folder values never reach
  /// the flag bits. For example, CSIDL_APPDATA | CSIDL_FLAG_CREATE is 26 + 32768 = 0x801A. To get
  /// the folder back, AND with ~CSIDL_FLAG_MASK.
  /// </summary>
  [Flags]
    internal enum CSIDL:int {
      /// <summary>
      /// 0x0000 - %SYS_DRIVE%\Documents and Settings\Desktop
      /// </summary>
        CSIDL_DESKTOP = 0,

        /// <summary>
      /// Internet Explorer (icon on desktop)
      /// </summary>
        CSIDL_INTERNET = 1,

      /// <summary>
      /// Start Menu\Programs
      /// </summary>
        CSIDL_PROGRAMS = 2,

      /// <summary>
      /// My Computer\Control Panel
      /// </summary>
        CSIDL_CONTROLS = 3,

      /// <summary>
      /// My Computer\Printers
      /// </summary>
        CSIDL_PRINTERS = 4,

      /// <summary>
      /// My Documents.
      /// This is equivalent to CSIDL_MYDOCUMENTS in XP and above
      /// </summary>
        CSIDL_PERSONAL = 5,

      /// <summary>
      /// %SYS_DRIVE%\Documents and Settings\UserName\Favorites
      /// </summary>
        CSIDL_FAVORITES = 6,

      /// <summary>
      /// Start Menu\Programs\Startup
      /// </summary>
        CSIDL_STARTUP = 7,

      /// <summary>
      /// Documents and Settings\username\Recent
      /// </summary>
        CSIDL_RECENT = 8,

      /// <summary>
      /// Documents and Settings\username\SendTo
      /// </summary>
        CSIDL_SENDTO = 9,

        /// <summary>
        /// Recycle Bin. Values 12 to 15 have no member, so numbering jumps from CSIDL_STARTMENU
        /// (11) to 16.
        /// </summary>
        CSIDL_BITBUCKET = 10,

      /// <summary>
      /// Documents and Settings\username\Start Menu
      /// </summary>
        CSIDL_STARTMENU = 11,

        /// <summary>
        /// Value 16 is the per-user desktop folder, distinct from the virtual CSIDL_DESKTOP (0).
        /// </summary>
        CSIDL_DESKTOPDIRECTORY = 16,

      /// <summary>
      /// My Computer
      /// </summary>
        CSIDL_DRIVES = 17,

      /// <summary>
      /// Network Neighborhood (My Network Places)
      /// </summary>
        CSIDL_NETWORK = 18,

      /// <summary>
      /// %USERPROFILE%\NetHood
      /// </summary>
        CSIDL_NETHOOD = 19,

      /// <summary>
      /// Windows\fonts
      /// </summary>
        CSIDL_FONTS = 20,

        /// <summary>
        /// Per-user templates; the all-users counterpart is CSIDL_COMMON_TEMPLATES (45).
        /// </summary>
        CSIDL_TEMPLATES = 21,

      /// <summary>
      /// All Users\Start Menu
      /// </summary>
        CSIDL_COMMON_STARTMENU = 22,

      /// <summary>
      /// All Users\Programs
      /// </summary>
        CSIDL_COMMON_PROGRAMS = 23,

      /// <summary>
      /// All Users\Startup
      /// </summary>
        CSIDL_COMMON_STARTUP = 24,

      /// <summary>
      /// All Users\Desktop
      /// </summary>
        CSIDL_COMMON_DESKTOPDIRECTORY = 25,

      /// <summary>
      /// Application Data, new for NT4
      /// </summary>
        CSIDL_APPDATA = 26,

      /// <summary>
      /// %USERPROFILE%\PrintHood
      /// </summary>
        CSIDL_PRINTHOOD = 27,

      /// <summary>
      /// non roaming, user\Local Settings\Application Data
      /// </summary>
        CSIDL_LOCAL_APPDATA = 28,

      /// <summary>
      /// non localized startup
      /// </summary>
        CSIDL_ALTSTARTUP = 29,

      /// <summary>
      /// non localized common startup
      /// </summary>
        CSIDL_COMMON_ALTSTARTUP = 30,

      /// <summary>
      /// All Users\Favorites
      /// </summary>
        CSIDL_COMMON_FAVORITES = 31,

        /// <summary>
        /// Values 32 to 34 are per-user folders. They sit between CSIDL_COMMON_FAVORITES and
        /// CSIDL_COMMON_APPDATA, so the COMMON_ values are not one block.
        /// </summary>
        CSIDL_INTERNET_CACHE = 32,

        CSIDL_COOKIES = 33,

        CSIDL_HISTORY = 34,

      /// <summary>
      /// All Users\Application Data.
      /// This is equivalent to CSIDL_PROGRAMDATA in Vista onwards
      /// </summary>
        CSIDL_COMMON_APPDATA = 35,

      /// <summary>
      /// GetWindowsDirectory()
      /// </summary>
        CSIDL_WINDOWS = 36,

      /// <summary>
      /// GetSystemDirectory()
      /// </summary>
        CSIDL_SYSTEM = 37,

      /// <summary>
      /// C:\Program Files
      /// </summary>
        CSIDL_PROGRAM_FILES = 38,

        /// <summary>
        /// Value 39 is the per-user pictures folder. CSIDL_PROFILE follows as 40.
        /// </summary>
        CSIDL_MYPICTURES = 39,

      /// <summary>
      /// USERPROFILE
      /// </summary>
        CSIDL_PROFILE = 40,

      /// <summary>
      /// x86 system directory on RISC
      /// </summary>
        CSIDL_SYSTEMX86 = 41,

      /// <summary>
      /// x86 C:\Program Files on RISC
      /// </summary>
        CSIDL_PROGRAM_FILESX86 = 42,

      /// <summary>
      /// C:\Program Files\Common
      /// </summary>
        CSIDL_PROGRAM_FILES_COMMON = 43,

      /// <summary>
      /// x86 Program Files\Common on RISC
      /// </summary>
        CSIDL_PROGRAM_FILES_COMMONX86 = 44,

      /// <summary>
      /// All Users\Templates
      /// </summary>
        CSIDL_COMMON_TEMPLATES = 45,

      /// <summary>
      /// All Users\Documents
      /// </summary>
        CSIDL_COMMON_DOCUMENTS = 46,

      /// <summary>
      /// All Users\Start Menu\Programs\Administrative Tools
      /// </summary>
        CSIDL_COMMON_ADMINTOOLS = 47,

      /// <summary>
      /// Start Menu\Programs\Administrative Tools
      /// </summary>
        CSIDL_ADMINTOOLS = 48,

      /// <summary>
      /// Network and Dial-up Connections
      /// </summary>
        CSIDL_CONNECTIONS = 49,

      /// <summary>
      /// Combine with CSIDL_ value to force folder creation in SHGetFolderPath()
      /// </summary>
        CSIDL_FLAG_CREATE = 32768,

      /// <summary>
      /// Kludge for GetFolderPath(), ORed with other CSIDL_FLAG_* values
      /// </summary>
        CSIDL_FLAG_DONT_VERIFY = 16384,

      /// <summary>
      /// Mask for all possible Combine with CSIDL_ values to force folder creation in SHGetFolderPath()
      /// </summary>
        CSIDL_FLAG_MASK = 65280,
    }
}
