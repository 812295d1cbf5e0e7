/*
 * Stores per-folder settings for one Outlook account in an XML file under the add-in's app data
 * folder, keyed by each folder's EntryID. The file path is fixed in the constructor from the
 * encoded SMTP address. The XDocument is loaded lazily by the first read, set or remove and kept
 * in Document until a successful set or remove saves it and drops it, so the next access reloads
 * from disk. Reads can walk up the folder tree to inherit an ancestor's entry, and the
 * folder-object overload always hands back a FolderProperty, either migrated to the current
 * version or built from defaults. The file has the shape XML/Folders/Folder[@EntryID]/Value, where
 * Value holds FolderProperty.ToString().
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;
using SsOutlook;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace EvriLio.Logic.Attacher
{
    public partial class FolderProperties
    {
        /// <summary>
        /// Used for logging and for the Outlook session, and, cast to BizLogic, as the source of
        /// defaults for new and migrated properties.
        /// </summary>
        internal AddinLogic Logic;
        private string FileName;
        /// <summary>
        /// Cached copy of the settings file. Null means it is loaded, or created in
        /// setFolderProperty, on next use.
        /// </summary>
        private XDocument Document;

        public FolderProperties(AddinLogic logic, AccountInformation acc_info)
        {
            Logic = logic;
            // Settings live in an ExSettings subfolder of the app data path, which is created on
            // first construction if absent.
            string path = logic.AppDataPath + Path.DirectorySeparatorChar + "ExSettings";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // The account's SMTP address is passed through the shared FolderProperty.Encoder to
            // form the file name. An empty result falls back to a fixed name, so every account
            // without a usable address shares _invalid_account_.xml.
            string encode = FolderProperty.Encoder.Encode(acc_info.SmtpAddress);
            if (String.IsNullOrEmpty(encode))
            {
                encode = "_invalid_account_";
            }
            FileName = path + Path.DirectorySeparatorChar + encode +".xml";
            // Nothing is read here; the file is loaded only when first needed.
            Document = null;
        }

        /// <summary>
        /// Saves the cached document back to FileName. Returns false when nothing has been loaded,
        /// since Document is null then, and also when saving throws, after logging the message.
        /// </summary>
        public bool Write()
        {
            bool ret = false;
            if (Document != null)
            {
                try
                {
                    Document.Save(FileName);
                    ret = true;
                }
                catch(Exception ex)
                {
                    Logic.ErrorLog(ex.Message);
                    ret = false;
                }
            }
            return ret;
        }


        /// <summary>
        /// Resolves the folder from its store and entry IDs through the Outlook session and
        /// delegates to the MAPIFolder overload. Unlike that overload, it returns null when the IDs
        /// do not resolve to a MAPIFolder. It has no catch, so an exception from GetFolderFromID
        /// reaches the caller.
        /// </summary>
        public FolderProperty getFolderProperty(string store_entry_id, string folder_entry_id, ref bool registered, bool recurcive)
        {
            object folder = null;
            FolderProperty folder_property = null;
            try
            {
                folder = Logic.OutlookSession.GetFolderFromID(folder_entry_id, store_entry_id);
                if (folder != null)
                {
                    var target_folder = folder as Outlook.MAPIFolder;
                    if (target_folder != null)
                    {
                        folder_property = this.getFolderProperty(target_folder, ref registered, recurcive);
                    }
                }
            }
            finally
            {
                if (folder != null)
                {
                    // The folder object obtained here is owned by this method, so it is released
                    // after the lookup whether or not the lookup succeeded.
                    Marshal.ReleaseComObject(folder);
                }
            }
            return folder_property;
        }

        /// <summary>
        /// Never returns null. A stored entry older than FOLDER_PROP_VERSION is migrated in memory
        /// only, not saved, and a missing, unreadable or unmatched entry is replaced by a new
        /// FolderProperty filled from the current settings. registered is only ever set to true,
        /// never reset, so callers must start it at false.
        /// </summary>
        public FolderProperty getFolderProperty(Outlook.MAPIFolder target_folder, ref bool registered, bool recurcive)
        {
            var folder_property = get_folder_property(target_folder, ref registered, recurcive);
            if(folder_property != null)
            {
                if(folder_property.IncVersion < FolderProperty.FOLDER_PROP_VERSION)
                {
                    folder_property.migrate(this.Logic as BizLogic, FolderProperty.FOLDER_PROP_VERSION);
                }
            }
            else
            {
                folder_property = new FolderProperty(this.Logic as BizLogic);
            }

            return folder_property;
        }

        /// <summary>
        /// Returns the stored property for target_folder or, when recurcive is true, for the
        /// nearest ancestor that has one. Returns null if the file is missing, fails to load or
        /// holds no match. registered becomes true only when the match is the folder itself.
        /// </summary>
        private FolderProperty get_folder_property(Outlook.MAPIFolder target_folder, ref bool registered, bool recurcive)
        {
            if (!System.IO.File.Exists(FileName))
            {
                return null;
            }

            try
            {
                if(Document == null)
                {
                    Document = XDocument.Load(FileName);
                }
            }
            catch (Exception ex)
            {
                Logic.ErrorLog(ex.Message);
                return null;
            }

            FolderProperty folder_property = null;
            try
            {
                var xml = Document.Element("XML");
                if(xml != null)
                {
                    var folders = xml.Element("Folders");
                    if (folders != null)
                    {
                        var ifolders = folders.Elements("Folder");
                        if(ifolders != null)
                        {
                            // nest counts how many levels above target_folder ifolder currently
                            // is. It decides both registered and which COM objects this method
                            // owns.
                            int nest = 0;
                            Outlook.MAPIFolder ifolder = target_folder;
                            string folder_entry_id = null;
                            do
                            {
                                folder_entry_id = ifolder.EntryID;
                                folder_property = find_folder_property(ifolders, folder_entry_id);
                                if(folder_property != null)
                                {
                                    if(nest == 0)
                                    {
                                        registered = true;
                                    }
                                }

                                // Without recurcive, only the folder itself is checked.
                                if (recurcive == false)
                                    break;

                                if (folder_property != null)
                                    break;

                                // Moves ifolder to its parent. Example: the target has no entry
                                // but its parent does. At nest 0 the lookup misses, upper_folder
                                // steps to the parent without releasing the caller's target, and
                                // nest becomes 1. The parent then matches, registered stays false,
                                // and the parent is released below.
                                folder_entry_id = upper_folder(ref ifolder, nest);
                                ++nest;
                            }while (folder_entry_id != null);
                            // Only ancestors fetched by upper_folder are released, because at nest
                            // 0 ifolder is still the caller's target_folder. When the walk ran
                            // past the top, upper_folder has already left ifolder null.
                            if (0 < nest && ifolder != null)
                            {
                                Marshal.ReleaseComObject(ifolder);
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Logic.ErrorLog("Failed to read folder propety! "+ex.Message);
                folder_property = null;
            }

            return folder_property;
        }

        /// <summary>
        /// Linear search for the first Folder element whose EntryID attribute equals
        /// folder_entry_id and that has a Value child; matches without Value are skipped. The Value
        /// text is applied over a fresh FolderProperty built from defaults, so fields missing from
        /// the text keep those defaults. FromString's result is not checked.
        /// </summary>
        private FolderProperty find_folder_property(IEnumerable<XElement> ifolders, string folder_entry_id)
        {
            FolderProperty folder_property = null;
            foreach (var ifolder in ifolders)
            {
                string ientry_id = null;
                {
                    var attribute = ifolder.Attribute("EntryID");
                    if(attribute != null)
                    {
                        ientry_id = attribute.Value;
                    }
                }
                if(folder_entry_id == ientry_id)
                {
                    var value = ifolder.Element("Value");
                    if(value != null)
                    {
                        folder_property = new FolderProperty(this.Logic as BizLogic);
                        folder_property.FromString(value.Value);
                        break;
                    }
                }
            }
            return folder_property;
        }

        /// <summary>
        /// Replaces folder with its parent and returns the parent's EntryID. Returns null when the
        /// parent is not a MAPIFolder or any COM call throws, which ends the walk in
        /// get_folder_property.
        /// </summary>
        private string upper_folder(ref Outlook.MAPIFolder folder, int nest)
        {
            try
            {
                object o = folder.Parent;
                // At nest 0, folder is the caller's object, so it is not released here.
                if (0 < nest)
                {
                    Marshal.ReleaseComObject(folder);
                }
                folder = o as Outlook.MAPIFolder;
                if (folder != null)
                {
                    return folder.EntryID;
                }
                // A parent that is not a MAPIFolder is released, and folder is left null.
                if (o != null)
                {
                    Marshal.ReleaseComObject(o);
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Creates or updates the entry for target_folder and saves the whole file at once. A
        /// missing file starts a new document with an XML declaration, and missing XML or Folders
        /// elements are added. Returns true only after a successful save, after which the cache is
        /// dropped so later reads reload the file.
        /// </summary>
        public bool setFolderProperty(Outlook.MAPIFolder target_folder, FolderProperty folder_property)
        {
            try
            {
                if (Document == null)
                {
                    if (System.IO.File.Exists(FileName))
                    {
                        Document = XDocument.Load(FileName);
                    }
                    else
                    {
                        Document = new XDocument(new XDeclaration("1.0", "utf-8", "true"));
                    }
                }
            }
            catch (Exception ex)
            {
                Logic.ErrorLog(ex.Message);
                return false;
            }

            bool ret = false;

            bool isWrite = true;
            bool isFloderFound = false;
            try
            {
                var xml = Document.Element("XML");
                if (xml == null)
                {
                    xml = new XElement("XML");
                    Document.Add(xml);
                }

                var folders = xml.Element("Folders");
                if (folders == null)
                {
                    folders = new XElement("Folders");
                    xml.Add(folders);
                }
                // Only the first matching Folder that has a Value is updated. A match without
                // Value is passed over, so a new Folder with the same EntryID is appended below.
                var ifolders = folders.Elements("Folder");
                if (ifolders != null)
                {
                    foreach (var ifolder in ifolders)
                    {
                        string ientry_id = null;
                        {
                            var attribute = ifolder.Attribute("EntryID");
                            if (attribute != null)
                            {
                                ientry_id = attribute.Value;
                            }
                        }
                        if (target_folder.EntryID == ientry_id)
                        {
                            var table = ifolder.Element("Value");
                            if (table != null)
                            {
                                table.Value = folder_property.ToString();
                                isFloderFound = true;
                                break;
                            }
                        }
                    }
                }

                if (!isFloderFound)
                {
                    var folder = new XElement("Folder");
                    {
                        var attribute = new XAttribute("EntryID", target_folder.EntryID);
                        folder.Add(attribute);
                    }
                    var table = new XElement("Value");
                    table.Value = folder_property.ToString();
                    folder.Add(table);
                    folders.Add(folder);
                    isFloderFound = true;
                }
            }
            catch (Exception ex)
            {
                Logic.ErrorLog("Failed to read folder propety! " + ex.Message);
                isFloderFound = false;
            }

            if (isFloderFound)
            {
                try
                {
                    if (isWrite)
                    {
                        Document.Save(FileName);
                        // Dropping the cache after saving means the next call loads the file
                        // afresh rather than reusing this document.
                        Document = null;
                    }
                    ret = true;
                }
                catch (Exception ex)
                {
                    Logic.ErrorLog("Failed to read folder propety! " + ex.Message);
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Deletes the first Folder entry for target_folder and saves immediately. Returns false
        /// when the file is missing, cannot be loaded, has no such entry, or saving throws. If
        /// nothing is removed, the loaded document stays cached.
        /// </summary>
        public bool removeFolderProperty(Outlook.MAPIFolder target_folder)
        {
            if (!System.IO.File.Exists(FileName))
            {
                return false;
            }

            try
            {
                if (Document == null)
                {
                    Document = XDocument.Load(FileName);
                }
            }
            catch (Exception ex)
            {
                Logic.ErrorLog(ex.Message);
                return false;
            }

            try
            {
                var xml = Document.Element("XML");
                if (xml != null)
                {
                    var folders = xml.Element("Folders");
                    if (folders != null)
                    {
                        var ifolders = folders.Elements("Folder");
                        if (ifolders != null)
                        {
                            if (remove_folder_property(ifolders, target_folder.EntryID))
                            {
                                Document.Save(FileName);
                                Document = null;
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logic.ErrorLog("Failed to remove folder propety! " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Returns straight after removing the element, so the enumeration does not continue over
        /// the changed sequence.
        /// </summary>
        private bool remove_folder_property(IEnumerable<XElement> ifolders, string folder_entry_id)
        {
            foreach (var ifolder in ifolders)
            {
                string ientry_id = null;
                {
                    var attribute = ifolder.Attribute("EntryID");
                    if (attribute != null)
                    {
                        ientry_id = attribute.Value;
                    }
                }
                if (folder_entry_id == ientry_id)
                {
                    ifolder.Remove();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses a recursive lookup, so a folder without its own entry gets the nearest ancestor's
        /// PreviousFolder, or the default from settings when no ancestor has an entry. The overload
        /// used always returns an object, but PreviousFolder itself may still be null.
        /// </summary>
        public string getPreviousFolder(Outlook.MAPIFolder target_folder)
        {
            bool registered = false;
            var property = this.getFolderProperty(target_folder, ref registered, true);
            if (property != null)
            {
                return property.PreviousFolder;
            }
            return null;
        }

        /// <summary>
        /// Uses a non-recursive lookup, so an ancestor's entry is not copied; the folder's own
        /// entry, or a fresh default one, is updated. A property with KeepFolder set is left alone
        /// unless force is true, and in that case false is returned without writing.
        /// </summary>
        public bool setPreviousFolder(Outlook.MAPIFolder target_folder, string set_folder, bool force)
        {
            bool registered = false;
            var property = this.getFolderProperty(target_folder, ref registered, false);
            if (property != null)
            {
                if (!property.KeepFolder || force)
                {
                    property.PreviousFolder = set_folder;
                    return this.setFolderProperty(target_folder, property);
                }
            }
            return false;
        }
    }
}
