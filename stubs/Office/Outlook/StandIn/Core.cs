// Stand-in for Outlook (in memory): what all of the stand-in's objects share — the marker that
// lets Marshal.ReleaseComObject accept them, the base of every object, the collection base, the
// way events are raised (an add-in handler's exception is caught and printed, as COM swallows
// it) and Outlook's errors (COMException).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using HarmonyLib;

namespace Microsoft.Office.Interop.Outlook.StandIn
{
	/// <summary>Marks the stand-in's own objects (the ones Outlook would hand out as COM objects).</summary>
	internal interface IStandInObject
	{
	}

	internal abstract class StandInObject : IStandInObject
	{
		internal readonly OutlookApplication App;

		protected StandInObject(OutlookApplication app)
		{
			App = app ?? (OutlookApplication)this;
		}

		public Application Application => App;
		public NameSpace Session => App.SessionObject;
		public abstract OlObjectClass Class { get; }
		public abstract object Parent { get; }
	}

	/// <summary>A 1-based collection, indexed by number or (where names are given) by name.</summary>
	internal class StandInCollection<T> : StandInObject, IEnumerable where T : class
	{
		internal readonly List<T> List = new List<T>();
		readonly object _parent;
		readonly OlObjectClass _class;
		readonly Func<T, string> _nameOf;

		internal StandInCollection(OutlookApplication app, object parent, OlObjectClass cls, Func<T, string> name_of = null)
			: base(app)
		{
			_parent = parent;
			_class = cls;
			_nameOf = name_of;
		}

		public override OlObjectClass Class => _class;
		public override object Parent => _parent;
		public int Count => List.Count;
		public T this[object Index] => item(Index);

		internal T item(object index)
		{
			if (index is string name)
			{
				if (_nameOf != null)
				{
					foreach (T t in List)
					{
						if (string.Equals(_nameOf(t), name, StringComparison.OrdinalIgnoreCase))
						{
							return t;
						}
					}
				}
				throw Errors.Fail("The object \"" + name + "\" could not be found.");
			}
			int i;
			try
			{
				i = Convert.ToInt32(index);
			}
			catch (Exception)
			{
				throw Errors.Fail("Array index out of bounds.");
			}
			if (i < 1 || List.Count < i)
			{
				throw Errors.Fail("Array index out of bounds.");
			}
			return List[i - 1];
		}

		public IEnumerator GetEnumerator()
		{
			return List.ToArray().GetEnumerator();
		}
	}

	internal static class ComEvents
	{
		/// <summary>Calls each handler in turn; an exception from one is printed and the others still run.</summary>
		internal static void Raise<T>(T handlers, Action<T> call) where T : Delegate
		{
			if (handlers == null)
			{
				return;
			}
			foreach (Delegate d in handlers.GetInvocationList())
			{
				try
				{
					call((T)d);
				}
				catch (Exception e)
				{
					Console.WriteLine("Outlook stand-in: an event handler (" + typeof(T).Name + ") threw: " + e);
				}
			}
		}
	}

	internal static class Errors
	{
		internal static COMException Fail(string message)
		{
			return new COMException(message, unchecked((int)0x80004005));
		}
	}

	/// <summary>
	/// Marshal.ReleaseComObject/FinalReleaseComObject throw for a managed object under Mono; the
	/// add-in releases Outlook's objects with them. Patched once so they return 0 for the
	/// stand-in's objects and leave every other object to the original method.
	/// </summary>
	internal static class ReleasePatch
	{
		static bool _applied;
		static readonly object _lock = new object();

		internal static void Apply()
		{
			lock (_lock)
			{
				if (!_applied)
				{
					patch();
					_applied = true;
				}
			}
		}

		static void patch()
		{
			var harmony = new Harmony("stand-in.outlook.release-com-object");
			var prefix = new HarmonyMethod(typeof(ReleasePatch).GetMethod(nameof(Prefix), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic));
			harmony.Patch(typeof(Marshal).GetMethod(nameof(Marshal.ReleaseComObject), new[] { typeof(object) }), prefix: prefix);
			harmony.Patch(typeof(Marshal).GetMethod(nameof(Marshal.FinalReleaseComObject), new[] { typeof(object) }), prefix: prefix);
		}

		static bool Prefix(object o, ref int __result)
		{
			if (o is IStandInObject)
			{
				__result = 0;
				return false;
			}
			return true;
		}
	}

	/// <summary>"Name &lt;address&gt;", "\"Name\" &lt;address&gt;" or a bare address.</summary>
	internal static class MailText
	{
		internal static void Split(string text, out string name, out string address)
		{
			text = (text ?? "").Trim();
			int lt = text.LastIndexOf('<');
			int gt = text.LastIndexOf('>');
			if (0 <= lt && lt < gt)
			{
				address = text.Substring(lt + 1, gt - lt - 1).Trim();
				name = text.Substring(0, lt).Trim().Trim('"').Trim();
				if (name.Length == 0)
				{
					name = address;
				}
			}
			else
			{
				address = text.Contains("@") ? text : "";
				name = text;
			}
		}

		internal static string Join(string name, string address)
		{
			if (string.IsNullOrEmpty(address) || name == address)
			{
				return string.IsNullOrEmpty(address) ? name : address;
			}
			return name + " <" + address + ">";
		}

		internal static string NewId()
		{
			return "00000000" + Guid.NewGuid().ToString("N").ToUpperInvariant();
		}
	}
}
