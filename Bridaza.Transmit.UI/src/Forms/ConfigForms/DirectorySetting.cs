/*
 * Edits per-system custom message folders in a grid and saves them. On load, one row is made per
 * configured message type, filled from the saved folder list by sysId and tagged with that sysId.
 * On save, the rows are read back and blank rows dropped. The rest are checked by
 * CheckDirectories, written to the settings file as JSON, and only then put into the in-memory
 * configuration.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Bridaza.Transmit.Configuration;
using Bridaza.Transmit.Model;
using Bridaza.Transmit.Utils;

namespace Bridaza.Transmit.UI.Forms.ConfigForms
{
    /// <summary>
    /// The user's own five message folders per system. They are kept in Settings.xml and stand in
    /// the configuration's LIST_CUSTOM_DIRECTORY, so the monitors use them from their next start.
    /// </summary>
    public partial class DirectorySetting : BaseForm
    {
        public DirectorySetting()
        {
            InitializeComponent();
        }

        private void DirectorySetting_Load(object sender, EventArgs e)
        {
            Dictionary<ConfigNames, object> config = ConfigHelper.getConfig();
            if (config == null)
            {
                return;
            }
            dgvDirectories.Rows.Clear();
            // Both keys are cast directly, so the configuration must hold them with these list
            // types.
            List<CustomDirectionItem> saved = (List<CustomDirectionItem>)config[ConfigNames.LIST_CUSTOM_DIRECTORY];
            foreach (MessageInfo mi in (List<MessageInfo>)config[ConfigNames.LIST_MESSAGE_TYPE_INFO])
            {
                // A system without saved folders gets a blank item, so every message type still
                // shows a row.
                CustomDirectionItem item = saved.Find(d => d.sysId == mi.sysId) ?? new CustomDirectionItem();
                int row = dgvDirectories.Rows.Add(mi.ShowName, item.inBoxPath, item.outBoxPath, item.failBoxPath, item.tempBoxPath, item.sentBoxPath);
                // The Tag carries sysId to btnSave_Click, since the first column holds only the
                // display name.
                dgvDirectories.Rows[row].Tag = mi.sysId;
            }
        }

        /// <summary>
        /// Null when the folders can be saved; otherwise why not: a system's five folders must all
        /// be set and differ, and no two systems may share or nest a folder.
        /// </summary>
        public static string CheckDirectories(List<CustomDirectionItem> items)
        {
            foreach (CustomDirectionItem item in items)
            {
                if (!item.IsComplete)
                {
                    return string.Format("[{0}]的五个目录都必须填写。", item.sysTitle);
                }
                if (item.IsCross)
                {
                    return string.Format("[{0}]的五个目录不能相同。", item.sysTitle);
                }
            }
            // Compares every ordered pair by reference, so each pair is checked twice and the
            // first crossing found is reported; an empty list returns null.
            foreach (CustomDirectionItem item in items)
            {
                foreach (CustomDirectionItem other in items)
                {
                    if (item != other && item.IsCrossWith(other))
                    {
                        return string.Format("[{0}]与[{1}]的目录交叉。", item.sysTitle, other.sysTitle);
                    }
                }
            }
            return null;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Commits a cell still being edited, so the last typed value is read.
            dgvDirectories.EndEdit();
            List<CustomDirectionItem> items = new List<CustomDirectionItem>();
            foreach (DataGridViewRow row in dgvDirectories.Rows)
            {
                string[] paths = new string[5];
                for (int i = 0; i < paths.Length; i++)
                {
                    // Cells 1 to 5 follow the column order in, out, fail, temp, sent;
                    // Convert.ToString turns an empty cell's null into an empty string before
                    // Trim.
                    paths[i] = Convert.ToString(row.Cells[i + 1].Value).Trim();
                }
                // A system left entirely blank keeps the folders under the root directory.
                if (string.Join("", paths) == "")
                {
                    continue;
                }
                items.Add(new CustomDirectionItem()
                {
                    sysId = (string)row.Tag,
                    sysTitle = Convert.ToString(row.Cells[0].Value),
                    inBoxPath = paths[0],
                    outBoxPath = paths[1],
                    failBoxPath = paths[2],
                    tempBoxPath = paths[3],
                    sentBoxPath = paths[4]
                });
            }

            string error = CheckDirectories(items);
            if (error != null)
            {
                ShowResult(lblMessage, false, error);
                return;
            }
            Dictionary<ConfigNames, object> config = ConfigHelper.getConfig();
            // The file is updated first; if that fails, the in-memory configuration stays
            // unchanged.
            if (config == null || !ConfigureHelper.UpdateSettingValue("/Settings/CustomDirectory", JsonHelper.SerializeObject(items)))
            {
                ShowResult(lblMessage, false, "报文目录保存失败。");
                return;
            }
            // Replaces the whole list, so systems dropped as blank lose any earlier custom
            // folders.
            config[ConfigNames.LIST_CUSTOM_DIRECTORY] = items;
            ConfigHelper.SetConfigDictionary(config);
            ShowResult(lblMessage, true, "报文目录已保存，传输任务下次启动时使用。");
        }
    }
}
