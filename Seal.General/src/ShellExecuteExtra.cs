/*
 * Declares the P/Invoke binding for shell32's ShellExecuteEx together with the SEE_MASK_ flag and
 * SW_ show-command constants that fill its info structure. A caller fills a ShellExecuteInfo, sets
 * Size to the structure's marshalled size, ORs the wanted mask flags into Mask and an SW_ value
 * into Show, and passes it by ref.
 */
using System;
using System.Runtime.InteropServices;

namespace Seal.General
{
    public class ShellExecuteExtra
    {
        public const uint SEE_MASK_DEFAULT = 0x00000000;
        public const uint SEE_MASK_CLASSNAME = 0x00000001;
        /// <summary>
        /// Some values overlap: CLASSKEY 0x3 contains the CLASSNAME bit and INVOKEIDLIST 0xC
        /// contains the IDLIST bit, so testing a mask for one may also match the other.
        /// </summary>
        public const uint SEE_MASK_CLASSKEY = 0x00000003;
        public const uint SEE_MASK_IDLIST = 0x00000004;
        public const uint SEE_MASK_INVOKEIDLIST = 0x0000000C;
        public const uint SEE_MASK_ICON = 0x00000010;
        public const uint SEE_MASK_HOTKEY = 0x00000020;
        public const uint SEE_MASK_NOCLOSEPROCESS = 0x00000040;
        public const uint SEE_MASK_CONNECTNETDRV = 0x00000080;
        public const uint SEE_MASK_NOASYNC = 0x00000100;
        public const uint SEE_MASK_FLAG_DDEWAIT = SEE_MASK_NOASYNC;
        public const uint SEE_MASK_DOENVSUBST = 0x00000200;
        public const uint SEE_MASK_FLAG_NO_UI = 0x00000400;
        public const uint SEE_MASK_UNICODE = 0x00004000;
        public const uint SEE_MASK_NO_CONSOLE = 0x00008000;
        public const uint SEE_MASK_ASYNCOK = 0x00100000;
        public const uint SEE_MASK_NOQUERYCLASSSTORE = 0x01000000;
        public const uint SEE_MASK_HMONITOR = 0x00200000;
        public const uint SEE_MASK_NOZONECHECKS = 0x00800000;
        public const uint SEE_MASK_WAITFORINPUTIDLE = 0x02000000;
        public const uint SEE_MASK_FLAG_LOG_USAGE = 0x04000000;
        public const uint SEE_MASK_FLAG_HINST_IS_SITE = 0x08000000;

        public const uint SW_HIDE = 0;
        public const uint SW_SHOWNORMAL = 1;
        public const uint SW_SHOWMINIMIZED = 2;
        public const uint SW_SHOWMAXIMIZED = 3;
        public const uint SW_SHOWNOACTIVATE = 4;
        public const uint SW_SHOW = 5;
        public const uint SW_SHOWMINIMIZE = 6;
        public const uint SW_SHOWMINNOACTIVE = 7;
        public const uint SW_SHOWNA = 8;
        public const uint SW_RESTORE = 9;
        public const uint SW_SHOWDEFAULT = 10;
        public const uint SW_FORCEMINIMIZE = 11;

        /// <summary>
        /// Fields are marshalled sequentially in declaration order with strings as UTF-16 pointers,
        /// so their order and types fix the native layout the call reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ShellExecuteInfo
        {
            public int Size;
            public uint Mask;
            public IntPtr hwnd;
            public string Verb;
            public string File;
            public string Parameters;
            public string Directory;
            public uint Show;
            public IntPtr InstApp;
            public IntPtr IDList;
            public string Class;
            public IntPtr hkeyClass;
            public uint HotKey;
            public IntPtr Icon;
            public IntPtr Monitor;
        }

        /// <summary>
        /// A false return means failure; with SetLastError set, Marshal.GetLastWin32Error gives the
        /// reason right after the call.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool ShellExecuteEx(ref ShellExecuteInfo lpExecInfo);

    }
}
