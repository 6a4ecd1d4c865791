using CAN_Center.Class;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace CAN_Center.Jiankong
{
    /// <summary>
    /// Chooses the controller (zongcheng) of DM1 sources (dalei, the DM1 CAN ID) from ecu_dtc,
    /// one per source, so that DM1解析 shows only that controller's fault texts for it.
    /// </summary>
    public class SelectECU : Form
    {
        /// <summary>
        /// Each chosen dalei and its zongcheng, filled when OK is pressed.
        /// </summary>
        public ConcurrentDictionary<string, string> ECUlist = new ConcurrentDictionary<string, string>();
        CheckedListBox lb_ecu = new CheckedListBox();
        DataTable ecus;

        public SelectECU()
        {
            Text = "选择控制器";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(380, 300);
            lb_ecu.CheckOnClick = true;
            lb_ecu.SetBounds(12, 12, 356, 240);
            lb_ecu.ItemCheck += lb_ecu_ItemCheck;
            Button ok = new Button { Text = "确定", DialogResult = DialogResult.OK };
            ok.SetBounds(176, 262, 90, 28);
            ok.Click += ok_Click;
            Button cancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(278, 262, 90, 28);
            Controls.AddRange(new Control[] { lb_ecu, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            ecus = new SQLite().GetData("select distinct dalei, zongcheng from ecu_dtc order by dalei, zongcheng").Tables[0];
            foreach (DataRow dataRow in ecus.Rows)
                lb_ecu.Items.Add(dataRow["dalei"].ToString().Trim() + "  " + dataRow["zongcheng"].ToString().Trim());
        }

        /// <summary>
        /// Checking a controller unchecks the others of its source.
        /// </summary>
        private void lb_ecu_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (e.NewValue != CheckState.Checked) return;
            for (int i = 0; i < ecus.Rows.Count; i++)
                if (i != e.Index && lb_ecu.GetItemChecked(i) && ecus.Rows[i]["dalei"].ToString() == ecus.Rows[e.Index]["dalei"].ToString())
                    lb_ecu.SetItemChecked(i, false);
        }

        private void ok_Click(object sender, EventArgs e)
        {
            ECUlist.Clear();
            foreach (int i in lb_ecu.CheckedIndices)
                ECUlist[ecus.Rows[i]["dalei"].ToString().Trim()] = ecus.Rows[i]["zongcheng"].ToString().Trim();
        }
    }
}
