/*
 * Handles the ribbon buttons that act on one mail's attachments: showing the password of its
 * archive, saving the attachments (and, if set, extracting and opening them), and listing which
 * ones were saved before. Every action starts from mail_accessor, which picks the inline reply for
 * the explorer's compose-tools buttons and otherwise the inspector's or the selected mail; when
 * there is none, it shows a message and the action stops. Attachment positions are Outlook's
 * 1-based indexes. The same index links an attachment to its password and to its SavedInfo record
 * in the item's SavedInfoHeader. Saving merges the records into that header and remembers the
 * chosen folder on the accessor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Outlook = Microsoft.Office.Interop.Outlook;
using SevenZip;
using Seal.General;
using EvriLio.Accessor;
using EvriLio.Logic.Attacher;
using EvriLio.Ribbons;

namespace EvriLio
{
    /// <summary>
    /// The ribbon's mail actions, for the mail open in the inspector or the one selected in the explorer.
    /// </summary>
    public partial class BizLogic
    {
        /// <summary>
        /// The mail of the window whose ribbon holds the control; for the explorer's compose-tools
        /// buttons, the reply written inside that explorer.
        /// </summary>
        private ItemInterfaceAccessor mail_accessor(IRibbonControl control)
        {
            // Control ids of the compose-tools group select the explorer wrapper whose Explorer is
            // the ribbon's context and take its inline response. A missing wrapper gives null, and
            // so does a response that is not an ItemInterfaceAccessor. Every other control, and a
            // null control, goes through CurrentItemAccessor.
            ItemInterfaceAccessor accessor = control != null && TagDefinitions.AttacherExplorerComposeToolsGroup.Buttons.ContainsKey(control.Id)
                ? ExplorerWrappers.FirstOrDefault(w => w.Explorer == control.Context)?.InlineResponseAccessor as ItemInterfaceAccessor
                : CurrentItemAccessor(control?.Context);
            // The user is told here, so callers only need to return when the result is null.
            if (accessor == null)
            {
                MessageBox.Show(tr("Select a mail first."), Title, MessageBoxButtons.OK);
            }
            return accessor;
        }

        /// <summary>
        /// Index of the mail's first archive attachment, else of its first attachment (0 when none).
        /// </summary>
        private static int archive_index(Outlook.Attachments attachments)
        {
            // Outlook's collection is 1-based, so i runs from 1 to Count inclusive.
            for (int i = 1; i <= attachments.Count; i++)
            {
                if (is_archive(attachments[i].FileName))
                {
                    return i;
                }
            }
            // When no attachment is a .zip, the first one is used. Example: a.txt, b.ZIP gives 2;
            // a.txt alone gives 1; no attachments gives 0.
            return attachments.Count == 0 ? 0 : 1;
        }

        private static bool is_archive(string file_name)
        {
            // Only the .zip extension counts, in any letter case. A name without an extension
            // gives an empty extension and so false.
            return string.Equals(Path.GetExtension(file_name), ".zip", StringComparison.OrdinalIgnoreCase);
        }

        public void actionShowPassword(IRibbonControl control)
        {
            ItemInterfaceAccessor accessor = mail_accessor(control);
            if (accessor == null)
            {
                return;
            }
            // The password is asked for by the archive's attachment index. A null or empty result
            // is reported as no password.
            string password = accessor.MeltPassword(archive_index(accessor.getAttachments()));
            MessageBox.Show(string.IsNullOrEmpty(password) ? tr("This mail has no password.") : tr("Password") + " : " + password,
                Title, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Saves the attachments to a folder the user chooses, extracts an archive whose password is
        /// known when the open settings say so, records each saved file on the item and opens it.
        /// </summary>
        public void actionSaveOpen(IRibbonControl control)
        {
            ItemInterfaceAccessor accessor = mail_accessor(control);
            if (accessor == null)
            {
                return;
            }
            Outlook.Attachments attachments = accessor.getAttachments();
            if (attachments.Count == 0)
            {
                MessageBox.Show(tr("This mail has no attachment."), Title, MessageBoxButtons.OK);
                return;
            }
            // The header read now is also handed to the accessor through _savedInfoHeader before
            // the records below are merged into it.
            var header = new SavedInfoHeader();
            header.Load(accessor);
            accessor._savedInfoHeader = header;
            string folder;
            // The dialog starts in the folder derived from the record of attachment 1, if that
            // attachment has one.
            using (var dialog = new FolderBrowserDialog() { SelectedPath = accessor.getPreviosFolder(header.Find(1, false), false) })
            {
                // Cancel or an empty choice ends the action before anything is saved or
                // remembered.
                if (dialog.ShowDialog() != DialogResult.OK || string.IsNullOrEmpty(dialog.SelectedPath))
                {
                    return;
                }
                folder = dialog.SelectedPath;
            }
            // The folder is remembered before saving starts, so it is kept even if every save
            // below fails.
            accessor.setPreviosFolder(folder);

            var option = localSettings.Data.AttacherOption;
            for (int i = 1; i <= attachments.Count; i++)
            {
                Outlook.Attachment attachment = attachments[i];
                // Each attachment keeps its own file name in the chosen folder. open tracks what
                // will be opened: the saved file, unless extraction yields a single file.
                string saved = Path.Combine(folder, attachment.FileName);
                string open = saved;
                // Stays 1 when no extraction happens or when extraction throws, so the record then
                // points at the saved file.
                int file_count = 1;
                string password = null;
                try
                {
                    attachment.SaveAsFile(saved);
                    if (is_archive(saved) && option.ExtractArchiveOnSave)
                    {
                        // The password recorded for attachment i, which may be null; the archive
                        // is still tried without one.
                        password = accessor.MeltPassword(i);
                        try
                        {
                            using (var extractor = new SevenZipExtractor(saved, password))
                            {
                                extractor.ExtractArchive(folder);
                                // Example: an archive holding only report.pdf gives 1, and open
                                // becomes folder\report.pdf. An archive holding three files gives
                                // 3, and open stays at the archive.
                                file_count = (int)extractor.FilesCount;
                                if (file_count == 1)
                                {
                                    open = Path.Combine(folder, extractor.ArchiveFileNames[0]);
                                }
                            }
                        }
                        catch (SevenZipException e)
                        {
                            // The password is unknown or wrong: the archive stays as it was saved.
                            WarningLog("Not extracted " + saved + " : " + e.Message);
                            // Clearing it keeps a password that failed out of the record merged
                            // below.
                            password = null;
                        }
                    }
                    // For a single file the record holds that file; otherwise it holds the
                    // archive. It also stores the file count and the password that worked.
                    header.Marge(accessor, new SavedInfo(i, file_count == 1 ? open : saved, file_count, password));
                }
                catch (Exception e)
                {
                    // Any other failure (saving, an extraction error that is not a
                    // SevenZipException, or merging) gets its own message. That attachment is
                    // skipped, nothing is opened for it, and the loop goes on with the next one.
                    ErrorLog("Failed to save the attachment : " + e.Message);
                    MessageBox.Show(tr("Failed to save the attachment.") + Environment.NewLine + e.Message, Title, MessageBoxButtons.OK);
                    continue;
                }
                // Quick open shows the single extracted or saved file, or the folder when the
                // archive held several files.
                if (option.QuickOpen)
                {
                    open_file(file_count == 1 ? open : folder);
                }
            }
        }

        /// <summary>
        /// Opens a file or folder with the system; an executable only after the user's OK.
        /// </summary>
        private void open_file(string path)
        {
            // Only an existing file is tested for being executable; folders and URLs go straight
            // to Process.Start. Any answer but Yes stops here.
            if (File.Exists(path) && Common.CheckFileExecutable(path)
                && MessageBox.Show(tr("The file is executable. Are you sure to open it?") + Environment.NewLine + path,
                    Title, MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }
            try
            {
                // A failure to start is logged and shown rather than thrown back to the ribbon.
                Process.Start(path);
            }
            catch (Exception e)
            {
                ErrorLog("Failed to open " + path + " : " + e.Message);
                MessageBox.Show(tr("Failed to open the file.") + Environment.NewLine + path + Environment.NewLine + e.Message,
                    Title, MessageBoxButtons.OK);
            }
        }

        public void actionShowSavedInfo(IRibbonControl control)
        {
            ItemInterfaceAccessor accessor = mail_accessor(control);
            if (accessor == null)
            {
                return;
            }
            // The header is read fresh and only read; this action writes nothing back.
            var header = new SavedInfoHeader();
            header.Load(accessor);
            var text = new StringBuilder();
            Outlook.Attachments attachments = accessor.getAttachments();
            for (int i = 1; i <= attachments.Count; i++)
            {
                // Attachments without a record are left out of the list.
                SavedInfo info = header.Find(i, false);
                if (info != null)
                {
                    // Each line gives the recorded file name, its recorded write time, and whether
                    // CheckFileTime still matches the file.
                    text.AppendLine(string.Format("{0}  {1}  {2}", info.FileName, info.LastWriteTime,
                        tr(info.CheckFileTime() ? "on disk" : "changed or removed")));
                }
            }
            // An empty text means no attachment had a record.
            MessageBox.Show(text.Length == 0 ? tr("No attachment of this mail has been saved.") : text.ToString(),
                Title, MessageBoxButtons.OK);
        }
    }
}
