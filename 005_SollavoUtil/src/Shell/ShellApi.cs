using System;
using System.Runtime.InteropServices;

namespace Sollavo.Util.Shell
{
    /// <summary>
    /// Bindings for the shell file operation call. The struct layout and the Unicode charset must
    /// match the native SHFILEOPSTRUCT, so its fields must not be reordered or retyped.
    /// </summary>
    public class ShellApi
    {
        // This is the API that lets us make the file operations
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern int SHFileOperation(ref SHFILEOPSTRUCT lpFileOp);

        // Here are all the structs
        #region Structs
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHFILEOPSTRUCT
        {
            public IntPtr hwnd;
            /// <summary>
            /// Takes one of the FileOperations values, cast to UInt32.
            /// </summary>
            public UInt32 wFunc;
            /// <summary>
            /// pFrom and pTo point to unmanaged Unicode path lists that the caller allocates and
            /// frees; the shell expects each list to end with a double null.
            /// </summary>
            public IntPtr pFrom;
            public IntPtr pTo;
            /// <summary>
            /// Takes ShellFileOperationFlags values combined; every defined flag fits in these 16
            /// bits.
            /// </summary>
            public UInt16 fFlags;
            public Int32 fAnyOperationsAborted;
            public IntPtr hNameMappings;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String lpszProgressTitle;
        }
        #endregion
        #region Enumerations
        public enum FileOperations : int
        {
            FO_MOVE = 0x0001,
            FO_COPY = 0x002,
            FO_DELETE = 0x003,
            FO_RENAME = 0x0004,
        }

        [Flags]
        public enum ShellFileOperationFlags : int
        {
            FOF_MULTIDESTFILES = 0x0001,
            FOF_CONFIRMMOUSE = 0x0002,
            FOF_SILENT = 0x0004,  // don't create progress/report
            FOF_RENAMEONCOLLISION = 0x0008,
            FOF_NOCONFIRMATION = 0x0010,  // Don't prompt the user.
            FOF_WANTMAPPINGHANDLE = 0x0020,  // Fill in SHFILEOPSTRUCT.hNameMappings
                                             // Must be freed using SHFreeNameMappings
            FOF_ALLOWUNDO = 0x0040,
            FOF_FILESONLY = 0x0080,  // on *.*, do only files
            FOF_SIMPLEPROGRESS = 0x0100,  // means don't show names of files
            FOF_NOCONFIRMMKDIR = 0x0200,  // don't confirm making any needed dirs
            FOF_NOERRORUI = 0x0400,  // don't put up error UI
            FOF_NOCOPYSECURITYATTRIBS = 0x0800,  // dont copy NT file Security Attributes
            FOF_NORECURSION = 0x1000,  // don't recurse into directories.
            FOF_NO_CONNECTED_ELEMENTS = 0x2000,  // don't operate on connected elements.
            FOF_WANTNUKEWARNING = 0x4000,  // during delete operation, warn if nuking instead of recycling (partially overrides FOF_NOCONFIRMATION)
            FOF_NORECURSEREPARSE = 0x8000,  // treat reparse points as objects, not containers
        }
        #endregion
    }
}
