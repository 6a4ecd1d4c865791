/*
 * Fills a read-only grid with the DBC_1939 signals, joined to their translations in the UI
 * language. On OK it appends each selected row's ID, translated name and signal name to the three
 * public lists, which the caller reads once the dialog has closed.
 */
using CAN_Center.Class;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CAN_Center.CH340_CAN
{
    /// <summary>
    /// Signal picker: lists the DBC_1939 signals with their CAN ID and message. OK returns the
    /// selected rows, index for index, as CANID, ChnName (translated name) and SignalName.
    /// </summary>
    public class DBCView_CANID_rows : Form
    {
        private DataGridView2 dataGridView21;
        private Button button1;
        public List<string> CANID = new List<string>();
        public List<string> ChnName = new List<string>();
        public List<string> SignalName = new List<string>();

        public DBCView_CANID_rows()
        {
            InitializeComponent();
            // The language code is Main.languageType up to its first '-', so "en-US" gives "en".
            // Where no translation exists, coalesce falls back to the signal's own name.
            dataGridView21.DataSource = new SQLite().GetData("SELECT ID,MessageName,a.Name,coalesce(TransName,a.Name) chn FROM DBC_1939 a left join DBC_1939_TransDesc b on a.Name=b.Name and b.language=@language order by ID",
                new Hashtable { { "@language", Main.languageType.Substring(0, Main.languageType.IndexOf("-")) } });
        }

        private void button1_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dataGridView21.Rows)
            {
                // Rows are taken in grid order, not in the order they were selected.
                if (!row.Selected) continue;
                CANID.Add(row.Cells["ID"].Value.ToString());
                ChnName.Add(row.Cells["chn"].Value.ToString());
                SignalName.Add(row.Cells["Name"].Value.ToString());
            }
        }

        private void InitializeComponent()
        {
            dataGridView21 = new DataGridView2();
            button1 = new Button();
            // 
            // dataGridView21
            // 
            dataGridView21.AllowUserToAddRows = false;
            dataGridView21.Dock = DockStyle.Fill;
            dataGridView21.ReadOnly = true;
            dataGridView21.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView21.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            // 
            // button1
            // 
            button1.DialogResult = DialogResult.OK;
            button1.Dock = DockStyle.Bottom;
            button1.Height = 30;
            button1.Text = "确定";
            button1.Click += new EventHandler(button1_Click);
            // 
            // DBCView_CANID_rows
            // 
            this.ClientSize = new System.Drawing.Size(640, 560);
            this.Controls.Add(dataGridView21);
            this.Controls.Add(button1);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "添加信号";
        }
    }
}
