/*
 * Holds the column layouts of the confirm window's two lists, the main confirm columns and the
 * attachment columns. Copying and resetting create new ColumnLayout objects, taken either from the
 * source or from the BizLogic originals, so later edits do not change those originals.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace EvriLio.Settings.Checker.Local
{
    [Serializable]
    public class SecConfirmWindow
    {
        public List<ColumnLayout> ConfirmColumns { get; set; } = new List<ColumnLayout>();
        public List<ColumnLayout> AttachFileColumns { get; set; } = new List<ColumnLayout>();

        public SecConfirmWindow()
        {
        }

        public SecConfirmWindow(SecConfirmWindow src)
        {
            if (src != null)
            {
                ConfirmColumns.Clear();
                List<ColumnLayout> src_columns = src.ConfirmColumns;
                // Confirm columns fall back to the originals when the source list is null or
                // empty. Attachment columns fall back only when it is null, so an empty attachment
                // list is copied as empty.
                if (src_columns == null || src_columns.Count == 0)
                {
                    src_columns = BizLogic.CheckerColumnsOriginal;
                }

                foreach (ColumnLayout c in src_columns)
                {
                    ConfirmColumns.Add(new ColumnLayout(c));
                }

                AttachFileColumns = new List<ColumnLayout>();
                src_columns = src.AttachFileColumns;
                if (src_columns == null)
                {
                    src_columns = BizLogic.AttachColumnsOriginal;
                }
                foreach (ColumnLayout c in src_columns)
                {
                    AttachFileColumns.Add(new ColumnLayout(c));
                }
            }
        }

        /// <summary>
        /// Assigns a new list rather than clearing the old one, so a list previously read from this
        /// property is left unchanged.
        /// </summary>
        public void SetDefaultConfirmColumns()
        {
            ConfirmColumns = new List<ColumnLayout>();
            foreach (ColumnLayout c in BizLogic.CheckerColumnsOriginal)
            {
                ConfirmColumns.Add(new ColumnLayout(c));
            }
        }

        public void SetDefaultAttachFileColumns()
        {
            AttachFileColumns = new List<ColumnLayout>();
            foreach (ColumnLayout c in BizLogic.AttachColumnsOriginal)
            {
                AttachFileColumns.Add(new ColumnLayout(c));
            }
        }

    }
}
