// Stand-in for Windows' user32.dll (managed half): registers the handler that the native
// stand-in (user32.c, libuser32.dll.so) calls for PostMessageW, and posts the message to the
// Windows Forms window through Mono's own queue (System.Windows.Forms.XplatUI.PostMessage,
// internal, reached by reflection).
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace StandIn.User32
{
	public static class PostMessageBridge
	{
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		delegate int PostMessageHandler(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl)]
		static extern void StandInSetPostMessageHandler(PostMessageHandler handler);

		static PostMessageHandler _handler;   // kept alive while native code holds it
		static MethodInfo _postMessage;
		static Type _msgType;
		static readonly object _lock = new object();

		/// <summary>Sets the handler once; later calls do nothing.</summary>
		public static void Register()
		{
			lock (_lock)
			{
				if (_handler == null)
				{
					register();
				}
			}
		}

		static void register()
		{
			Assembly forms = typeof(Control).Assembly;
			_msgType = forms.GetType("System.Windows.Forms.Msg", true);
			_postMessage = forms.GetType("System.Windows.Forms.XplatUI", true).GetMethod("PostMessage",
				BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null,
				new[] { typeof(IntPtr), _msgType, typeof(IntPtr), typeof(IntPtr) }, null);
			PostMessageHandler handler = post_message;
			StandInSetPostMessageHandler(handler);
			_handler = handler;
		}

		static int post_message(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam)
		{
			try
			{
				object message = Enum.ToObject(_msgType, (int)msg);
				return (bool)_postMessage.Invoke(null, new object[] { hwnd, message, wParam, lParam }) ? 1 : 0;
			}
			catch (Exception e)
			{
				Console.WriteLine("user32 stand-in: PostMessageW failed: " + e.Message);
				return 0;
			}
		}
	}
}
