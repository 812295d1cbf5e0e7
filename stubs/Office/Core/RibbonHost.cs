// Stand-in for Office's ribbon host (the part of Office that loads an add-in's ribbon). Not part
// of Office's object model: it reads the customUI XML from IRibbonExtensibility.GetCustomUI and
// calls the callbacks the XML names by reflection, as Office does — onLoad once per ribbon with an
// IRibbonUI; getLabel, getVisible, getEnabled, getImage, getScreentip, getSupertip for each
// control (static label/visible/enabled/screentip/supertip attributes otherwise), again after
// Invalidate/InvalidateControl; onAction when a control is clicked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Microsoft.Office.Core
{
	/// <summary>A control of a loaded ribbon as the user would see it.</summary>
	public class RibbonControlState
	{
		public string Id { get; internal set; }
		/// <summary>The XML element: tab, group, button, menu, contextMenu, tabSet...</summary>
		public string Kind { get; internal set; }
		public string ParentId { get; internal set; }
		public string Label { get; internal set; }
		public bool Visible { get; internal set; }
		public bool Enabled { get; internal set; }
		public bool HasImage { get; internal set; }
		public string Screentip { get; internal set; }
		public string Supertip { get; internal set; }

		public override string ToString()
		{
			return Kind + " " + Id + (Label == null ? "" : " \"" + Label + "\"") + (Visible ? "" : " hidden") + (Enabled ? "" : " disabled");
		}
	}

	public class RibbonHost
	{
		readonly IRibbonExtensibility _extensibility;
		readonly Dictionary<string, LoadedRibbon> _ribbons = new Dictionary<string, LoadedRibbon>();

		public RibbonHost(IRibbonExtensibility extensibility)
		{
			_extensibility = extensibility ?? throw new ArgumentNullException(nameof(extensibility));
		}

		/// <summary>What IRibbonControl.Context gives the callbacks (Outlook: the Explorer or Inspector of the ribbon).</summary>
		public object Context { get; set; }

		/// <summary>The ids of the loaded ribbons, in the order Click searches them.</summary>
		public IEnumerable<string> Loaded => _ribbons.Keys.ToList();

		/// <summary>
		/// Loads the ribbon the first time (GetCustomUI, then onLoad) and gives the state of each
		/// control with an id, in document order. States are asked for again only after Invalidate
		/// (all) or InvalidateControl (that one).
		/// </summary>
		public List<RibbonControlState> Load(string ribbonId)
		{
			if (!_ribbons.TryGetValue(ribbonId, out LoadedRibbon ribbon))
			{
				ribbon = new LoadedRibbon(ribbonId, _extensibility.GetCustomUI(ribbonId), this);
				_ribbons[ribbonId] = ribbon;
				string on_load = ribbon.Root?.Attribute("onLoad")?.Value;
				if (!string.IsNullOrEmpty(on_load))
				{
					call(on_load, ribbon.UI);
				}
			}
			refresh(ribbon);
			return ribbon.Controls.Select(c => ribbon.States[id_of(c)]).ToList();
		}

		/// <summary>
		/// Clicks a control: calls its onAction with the control. False when no loaded ribbon (or
		/// not the one named) has the control, it has no onAction, or it or a parent is hidden or
		/// disabled.
		/// </summary>
		public bool Click(string controlId, string ribbonId = null)
		{
			if (ribbonId != null)
			{
				Load(ribbonId);
			}
			IEnumerable<LoadedRibbon> ribbons = ribbonId != null ? new[] { _ribbons[ribbonId] } : _ribbons.Values.ToArray();
			foreach (LoadedRibbon ribbon in ribbons)
			{
				XElement control = ribbon.Controls.FirstOrDefault(c => id_of(c) == controlId);
				if (control == null)
				{
					continue;
				}
				refresh(ribbon);
				for (XElement e = control; e != null; e = e.Parent)
				{
					if (id_of(e) != null && (!ribbon.States[id_of(e)].Visible || !ribbon.States[id_of(e)].Enabled))
					{
						return false;
					}
				}
				string on_action = control.Attribute("onAction")?.Value;
				if (string.IsNullOrEmpty(on_action))
				{
					return false;
				}
				call(on_action, control_of(control));
				return true;
			}
			return false;
		}

		void refresh(LoadedRibbon ribbon)
		{
			foreach (XElement c in ribbon.Controls)
			{
				string id = id_of(c);
				if (ribbon.AllStale || ribbon.Stale.Contains(id) || !ribbon.States.ContainsKey(id))
				{
					ribbon.States[id] = state_of(c);
				}
			}
			ribbon.AllStale = false;
			ribbon.Stale.Clear();
		}

		RibbonControlState state_of(XElement c)
		{
			IRibbonControl control = control_of(c);
			object image = callback(c, "getImage", control);
			XElement parent = c.Ancestors().FirstOrDefault(a => id_of(a) != null);
			return new RibbonControlState
			{
				Id = control.Id,
				Kind = c.Name.LocalName,
				ParentId = parent == null ? null : id_of(parent),
				Label = (string)(callback(c, "getLabel", control) ?? c.Attribute("label")?.Value),
				Visible = (bool)(callback(c, "getVisible", control) ?? c.Attribute("visible")?.Value != "false"),
				Enabled = (bool)(callback(c, "getEnabled", control) ?? c.Attribute("enabled")?.Value != "false"),
				HasImage = image != null || c.Attribute("image") != null || c.Attribute("imageMso") != null,
				Screentip = (string)(callback(c, "getScreentip", control) ?? c.Attribute("screentip")?.Value),
				Supertip = (string)(callback(c, "getSupertip", control) ?? c.Attribute("supertip")?.Value),
			};
		}

		/// <summary>The value of the callback the attribute names; null when there is none or it failed.</summary>
		object callback(XElement c, string attribute, IRibbonControl control)
		{
			string name = c.Attribute(attribute)?.Value;
			return string.IsNullOrEmpty(name) ? null : call(name, control);
		}

		object call(string method_name, object argument)
		{
			MethodInfo method = _extensibility.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(m => m.Name == method_name && m.GetParameters().Length == 1);
			if (method == null)
			{
				Console.WriteLine("Ribbon stand-in: the add-in has no callback " + method_name);
				return null;
			}
			try
			{
				return method.Invoke(_extensibility, new[] { argument });
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine("Ribbon stand-in: callback " + method_name + " threw: " + e.InnerException);
				return null;
			}
		}

		IRibbonControl control_of(XElement c)
		{
			return new RibbonControl(id_of(c), c.Attribute("tag")?.Value, Context);
		}

		static string id_of(XElement e)
		{
			return e.Attribute("id")?.Value ?? e.Attribute("idMso")?.Value ?? e.Attribute("idQ")?.Value;
		}

		sealed class LoadedRibbon
		{
			internal readonly XElement Root;
			internal readonly List<XElement> Controls;
			internal readonly Dictionary<string, RibbonControlState> States = new Dictionary<string, RibbonControlState>();
			internal readonly HashSet<string> Stale = new HashSet<string>();
			internal bool AllStale = true;
			internal readonly RibbonUI UI;

			internal LoadedRibbon(string ribbon_id, string xml, RibbonHost host)
			{
				Root = string.IsNullOrEmpty(xml) ? null : XDocument.Parse(xml).Root;
				Controls = Root == null ? new List<XElement>() : Root.Descendants().Where(e => id_of(e) != null).ToList();
				UI = new RibbonUI(host);
			}
		}

		/// <summary>As in Office, one add-in's IRibbonUI refreshes all of that add-in's loaded ribbons.</summary>
		sealed class RibbonUI : IRibbonUI
		{
			readonly RibbonHost _host;

			internal RibbonUI(RibbonHost host)
			{
				_host = host;
			}

			public void Invalidate()
			{
				foreach (LoadedRibbon ribbon in _host._ribbons.Values)
				{
					ribbon.AllStale = true;
				}
			}

			public void InvalidateControl(string ControlID)
			{
				foreach (LoadedRibbon ribbon in _host._ribbons.Values)
				{
					ribbon.Stale.Add(ControlID);
				}
			}
		}

		sealed class RibbonControl : IRibbonControl
		{
			internal RibbonControl(string id, string tag, object context)
			{
				Id = id;
				Tag = tag;
				Context = context;
			}

			public string Id { get; }
			public string Tag { get; }
			public object Context { get; }
		}
	}
}
