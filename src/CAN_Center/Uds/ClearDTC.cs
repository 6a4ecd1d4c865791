using CAN_Center.Class;
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace CAN_Center.Uds
{
    /// <summary>
    /// Clears the stored faults of one controller (UDS 14 FF FF FF) through the serial OBD
    /// adapter. The controllers are the DM1 sources of dm1_config: source address sa is asked on
    /// 18DA{sa}F1 and answers on 18DAF1{sa}.
    /// </summary>
    public class ClearDTC : Form
    {
        /// <summary>
        /// The main window, whose frame flow carries the adapter's replies.
        /// </summary>
        public Form Pareform;
        ComboBox cb_ecu = new ComboBox();
        Button bt_clear = new Button();
        Label lb_result = new Label();
        DataTable ecus;

        public ClearDTC()
        {
            Text = "清除故障码";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(380, 110);
            cb_ecu.DropDownStyle = ComboBoxStyle.DropDownList;
            cb_ecu.SetBounds(12, 14, 230, 24);
            bt_clear.Text = "清除故障";
            bt_clear.SetBounds(256, 12, 110, 28);
            bt_clear.Click += bt_clear_Click;
            lb_result.SetBounds(12, 56, 354, 44);
            Controls.AddRange(new Control[] { cb_ecu, bt_clear, lb_result });
            ecus = new SQLite().GetData("select CANID, ms from dm1_config where language=@language",
                new Hashtable { { "@language", Main.languageType.Split('-')[0] } });
            if (ecus != null)
                foreach (DataRow dataRow in ecus.Rows) cb_ecu.Items.Add(dataRow["ms"].ToString().Trim());
            if (cb_ecu.Items.Count > 0) cb_ecu.SelectedIndex = 0;
            Comm.TranslateForm(this, Main.languageType);
        }

        private void bt_clear_Click(object sender, EventArgs e)
        {
            if (cb_ecu.SelectedIndex < 0) return;
            uint sa = Convert.ToUInt32(ecus.Rows[cb_ecu.SelectedIndex]["CANID"].ToString().Trim(), 16) & 0xFF;
            lb_result.Text = Comm.TranslateAlterText("正在清除...", Main.languageType);
            lb_result.Refresh();
            Cursor = Cursors.WaitCursor;
            int ret = 1;
            UDS uds = new UDS(Pareform);
            try
            {
                uds.SendID = 0x18DA00F1 | sa << 8;
                uds.RecvID = 0x18DAF100 | sa;
                uds.chn = 1;
                ret = uds.ClearDTC();
            }
            catch (Exception ex)
            {
                Main.logSave.SaveLog("ClearDTC，" + ex.Message);
            }
            finally
            {
                uds.CloseReadData(Pareform);
                Cursor = Cursors.Default;
            }
            // 1: no reply within 3 s (or none could be sent); other values are the negative code.
            if (ret == 0)
                lb_result.Text = Comm.TranslateAlterText("清除完成", Main.languageType);
            else if (ret == 1)
                lb_result.Text = Comm.TranslateAlterText("无应答", Main.languageType);
            else
                lb_result.Text = Comm.TranslateAlterText("否定响应", Main.languageType) + ": 0x" + ret.ToString("X2");
        }
    }
}
