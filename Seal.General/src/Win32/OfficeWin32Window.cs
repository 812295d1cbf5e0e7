/*
 * Wraps any window-like object as an IWin32Window so it can own WinForms dialogs. The handle is
 * resolved once in the constructor and never refreshed. find_handle tries three routes in order:
 * an object that already is an IWin32Window, then the COM IOleWindow interface, then a public
 * Handle, HWND or Hwnd property read by reflection. Null input, no match, or any exception along
 * the way yields IntPtr.Zero.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Seal.Win32
{
    /// <summary>
    /// IWin32Window for an Office window object (e.g. Outlook's Application.ActiveWindow()), to own dialogs.
    /// Handle is IntPtr.Zero where the object has no window.
    /// </summary>
    public class OfficeWin32Window : IWin32Window
    {
        /// <summary>
        /// COM import of IOleWindow; because it is declared IUnknown-based, its method order must
        /// match the native vtable, so GetWindow has to stay first.
        /// </summary>
        [ComImport]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [Guid("00000114-0000-0000-C000-000000000046")]
        interface IOleWindow
        {
            void GetWindow(out IntPtr phwnd);
            void ContextSensitiveHelp([In, MarshalAs(UnmanagedType.Bool)] bool fEnterMode);
        }

        IntPtr _handle = IntPtr.Zero;

        public IntPtr Handle => _handle;

        public OfficeWin32Window(object window)
        {
            _handle = find_handle(window);
        }

        static IntPtr find_handle(object window)
        {
            if (window == null)
            {
                return IntPtr.Zero;
            }

            try
            {
                if (window is IWin32Window win32)
                {
                    return win32.Handle;
                }

                if (Marshal.IsComObject(window) && window is IOleWindow ole)
                {
                    ole.GetWindow(out IntPtr hwnd);
                    return hwnd;
                }

                foreach (string name in new[] { "Handle", "HWND", "Hwnd" })
                {
                    PropertyInfo prop = window.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                    // Indexed properties are skipped, since calling GetValue without index
                    // arguments would throw.
                    if (prop == null || prop.GetIndexParameters().Length != 0)
                    {
                        continue;
                    }
                    object value = prop.GetValue(window);
                    if (value is IntPtr ptr)
                    {
                        return ptr;
                    }
                    // An int or long value is converted to IntPtr. In a 32-bit process, new
                    // IntPtr(long) throws for values out of range, and the catch turns that into
                    // IntPtr.Zero.
                    if (value is int i)
                    {
                        return new IntPtr(i);
                    }
                    if (value is long l)
                    {
                        return new IntPtr(l);
                    }
                }
            }
            catch (Exception)
            {
            }

            return IntPtr.Zero;
        }
    }
}
