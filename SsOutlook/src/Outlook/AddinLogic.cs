using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Seal.General;
using Seal.Slogger;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace SsOutlook
{
	/// <summary>
	/// Core of an Outlook add-in: product data, paths, log, translator, the add-in's own settings,
	/// and the wrappers of Outlook's application, explorers, inspectors and items. The add-in
	/// derives from it and supplies the wrappers through the factory members.
	/// </summary>
	public abstract class AddinLogic
	{
		public static ProductDetail ProductInformation { get; protected set; }
		/// <summary>Where migration steps write their report; null writes nothing.</summary>
		public static TextWriter LocalLog { get; set; }

		public string AddinCompany { get; }
		public string AddinFileName { get; }
		public string AddinFileNode { get; }
		public string AddinVersion { get; }
		public string Title { get; }
		public string AppDataPath { get; }
		public string AppWorkPath { get; }
		public SscLogger Logger { get; }
		public AddinLocalSettings addinLocalSettings { get; }
		public LanguageTranslator LanguageTranslator { get; set; }

		public Outlook.Application OutlookApplication { get; }
		public Outlook.NameSpace OutlookSession => OutlookApplication?.Session;

		public List<InspectorWrapper> InspectorWrappers { get; } = new List<InspectorWrapper>();
		public List<ExplorerWrapper> ExplorerWrappers { get; } = new List<ExplorerWrapper>();
		public IEnumerable<ItemEventAccessor> ManagedAccessors => _managedAccessors;

		private readonly List<ItemEventAccessor> _managedAccessors = new List<ItemEventAccessor>();
		private ApplicationWrapper _applicationWrapper;
		private InspectorsWrapper _inspectorsWrapper;
		private AccountInformationList _accountList;

		protected AddinLogic(ProductDetail product, string company, Outlook.Application application)
		{
			ProductInformation = product;
			AddinCompany = company;
			OutlookApplication = application;

			Assembly addin = GetType().Assembly;
			AddinFileName = Path.GetFileName(addin.Location);
			AddinFileNode = Path.GetFileNameWithoutExtension(AddinFileName);
			AddinVersion = addin.GetName().Version.ToString();
			string title = null;
			try
			{
				title = product?.ProductTitle;
			}
			catch (Exception)
			{
			}
			Title = string.IsNullOrEmpty(title) ? AddinFileNode : title;

			AppDataPath = Common.GetProfilePath(company, AddinFileNode);
			AppWorkPath = Path.Combine(AppDataPath, "Work");
			Directory.CreateDirectory(AppWorkPath);

			addinLocalSettings = new AddinLocalSettings(Path.Combine(AppDataPath, AddinFileNode + ".addin"));
			Logger = new SscLogger(Path.Combine(AppDataPath, AddinFileNode + ".log"), addinLocalSettings.Data.Option.LogLevel);

			string locale = addinLocalSettings.Data.Option.Locale;
			if (string.IsNullOrEmpty(locale))
			{
				locale = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			}
			LanguageTranslator = CreateTranslator(locale);
		}

		/// <summary>Tables are the add-in assembly's resources "&lt;namespace&gt;.Languages.&lt;locale&gt;.xml".</summary>
		protected virtual LanguageTranslator CreateTranslator(string locale)
		{
			return new LanguageTranslator(GetType().Assembly, GetType().Namespace, locale);
		}

		/// <summary>The folder of a product's settings, e.g. a predecessor product's (not created).</summary>
		public static string getApplicationDataPath(string company, string product)
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + company + "\\" + product;
		}

		/// <summary>The maker's server: the add-in setting, else the company's address.</summary>
		public string ServerUrl
		{
			get
			{
				string url = addinLocalSettings.Data.Option.ServerUrl;
				return string.IsNullOrEmpty(url) ? ProductInformation?.getCompanyUrl() : url;
			}
		}

		public void DebugLog(string msg) => Logger?.debugLog(msg);
		public void TraceLog(string msg) => Logger?.traceLog(msg);
		public void WarningLog(string msg) => Logger?.warningLog(msg);
		public void ErrorLog(string msg) => Logger?.errorLog(msg);

		public string tr(string text)
		{
			return LanguageTranslator == null ? text : LanguageTranslator.tr(text);
		}

		/// <summary>The domains of the user's own group (mail inside them is not "outside"); none by default.</summary>
		public virtual List<string> GetGroupDomains()
		{
			return new List<string>();
		}

		/// <summary>The wrapper of Outlook's active explorer (or of the first one).</summary>
		public ExplorerWrapper CurrentExplorer
		{
			get
			{
				Outlook.Explorer active = null;
				try
				{
					active = OutlookApplication?.ActiveExplorer();
				}
				catch (Exception e)
				{
					ErrorLog("AddinLogic::CurrentExplorer " + e.Message);
				}
				return ExplorerWrappers.FirstOrDefault(w => w.Explorer == active) ?? ExplorerWrappers.FirstOrDefault();
			}
		}

		public AccountInformationList AccountList
		{
			get
			{
				if (_accountList == null)
				{
					_accountList = new AccountInformationList(OutlookSession);
				}
				return _accountList;
			}
		}

		/// <summary>Wraps Outlook's application, its explorers and inspectors (hooking their events).</summary>
		public virtual void Startup()
		{
			DebugLog("AddinLogic::Startup");
			_applicationWrapper = NewApplicationWrapper(OutlookApplication);
			foreach (Outlook.Explorer explorer in OutlookApplication.Explorers)
			{
				ExplorerWrapper w = NewExplorerWrapper(explorer);
				if (w != null)
				{
					ExplorerWrappers.Add(w);
				}
			}
			Outlook.Inspectors inspectors = OutlookApplication.Inspectors;
			_inspectorsWrapper = NewInspectorsWrapper(inspectors);
			foreach (Outlook.Inspector inspector in inspectors)
			{
				InspectorWrapper w = NewInspectorWrapper(inspector);
				if (w != null)
				{
					InspectorWrappers.Add(w);
				}
			}
		}

		/// <summary>Unhooks every wrapper and accessor.</summary>
		public virtual void Shutdown()
		{
			DebugLog("AddinLogic::Shutdown");
			foreach (ItemEventAccessor accessor in _managedAccessors.ToArray())
			{
				accessor.Release();
			}
			foreach (InspectorWrapper w in InspectorWrappers.ToArray())
			{
				w.Release();
			}
			InspectorWrappers.Clear();
			foreach (ExplorerWrapper w in ExplorerWrappers.ToArray())
			{
				w.Release();
			}
			ExplorerWrappers.Clear();
			_inspectorsWrapper?.Release();
			_inspectorsWrapper = null;
			_applicationWrapper?.Release();
			_applicationWrapper = null;
		}

		protected abstract ApplicationWrapper NewApplicationWrapper(Outlook.Application app);
		protected abstract ExplorerWrapper NewExplorerWrapper(Outlook.Explorer explorer);
		protected abstract InspectorsWrapper NewInspectorsWrapper(Outlook.Inspectors inspectors);
		protected internal abstract InspectorWrapper NewInspectorWrapper(Outlook.Inspector inspector);
		/// <summary>The add-in's accessor of an item (not yet hooked to the item's events).</summary>
		protected abstract ItemEventAccessor NewItemAccessor(object item);

		/// <summary>
		/// An accessor of the item hooked to the item's events as asked. A managed accessor is kept
		/// in ManagedAccessors until the item closes; asking again for an item that has one gives
		/// that one.
		/// </summary>
		public ItemEventAccessor CreateManagingAccessor(object item, bool inline_response = false, bool item_events = true,
			bool attachment_events = true, bool recipient_events = true, bool managed = true)
		{
			if (item == null)
			{
				return null;
			}
			ItemEventAccessor accessor = managed ? _managedAccessors.FirstOrDefault(a => a.Item == item) : null;
			bool known = accessor != null;
			if (!known)
			{
				accessor = NewItemAccessor(item);
				if (accessor == null)
				{
					return null;
				}
				accessor.InlineResponse = inline_response;
			}
			if (item_events)
			{
				accessor.setItemDelegates();
			}
			if (attachment_events)
			{
				accessor.setAttachmentDelegates();
			}
			if (recipient_events)
			{
				accessor.setRecipientDelegates();
			}
			if (known)
			{
				return accessor;
			}
			if (managed)
			{
				_managedAccessors.Add(accessor);
			}
			return accessor;
		}

		internal void forget(ItemEventAccessor accessor)
		{
			_managedAccessors.Remove(accessor);
		}

		/// <summary>
		/// Called by each form's Load: texts of the form and its controls through tr (the form's
		/// name as the group); top_most keeps it above Outlook's windows.
		/// </summary>
		public void OnFormLoad(Form form, bool top_most)
		{
			DebugLog("AddinLogic::OnFormLoad " + form?.Name);
			if (form == null)
			{
				return;
			}
			LanguageTranslator?.beginGroup(form.Name);
			try
			{
				form.Text = tr(form.Text);
				translate(form.Controls);
			}
			finally
			{
				LanguageTranslator?.endGroup();
			}
			if (top_most)
			{
				form.TopMost = true;
			}
		}

		private void translate(Control.ControlCollection controls)
		{
			foreach (Control c in controls)
			{
				if (!string.IsNullOrEmpty(c.Text) && !(c is TextBoxBase) && !(c is ComboBox) && !(c is NumericUpDown))
				{
					c.Text = tr(c.Text);
				}
				if (c is ToolStrip strip)
				{
					foreach (ToolStripItem item in strip.Items)
					{
						item.Text = tr(item.Text);
					}
				}
				translate(c.Controls);
			}
		}

		public void OnFormClosed(Form form, bool top_most)
		{
			DebugLog("AddinLogic::OnFormClosed " + form?.Name);
		}

		/// <summary>Releases an Outlook object; anything that is not one is left alone.</summary>
		public void ReleaseComObject(object o, bool final)
		{
			if (o == null)
			{
				return;
			}
			try
			{
				if (final)
				{
					Marshal.FinalReleaseComObject(o);
				}
				else
				{
					Marshal.ReleaseComObject(o);
				}
			}
			catch (ArgumentException)
			{
			}
		}
	}
}
