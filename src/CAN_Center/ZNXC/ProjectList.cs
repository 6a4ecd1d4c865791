/*
 * Reads the project list fresh from ZNXC_Project in CanData on every activation, so a project
 * imported while this window was open shows up once it regains focus. The 打开 button and a
 * double-click on a row share one handler, which passes the hidden ProjectID of the current row to
 * a new Znxc_DataShow window.
 */
using CAN_Center.Class;
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

namespace CAN_Center.ZNXC
{
    /// <summary>
    /// Lists the imported projects (ZNXC_Project in CanData.db), newest first, each time it is
    /// activated; 打开 or a double-click opens the analysis of the chosen one in the same MDI
    /// parent.
    /// </summary>
    public class ProjectList : Form
    {
        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButton1;
        private DataGridView dataGridView1;

        public ProjectList()
        {
            InitializeComponent();
        }

        private void ProjectList_Activated(object sender, EventArgs e)
        {
            // CreateTime is stored to the second, so two projects imported in the same second are
            // ordered by ProjectID, which embeds milliseconds. The aliases in the query become the
            // grid's column headers.
            dataGridView1.DataSource = new SQLite().GetData("select ProjectID,ProjectName 工程名称,FileName 文件,CreateTime 导入时间 from ZNXC_Project order by CreateTime desc,ProjectID desc", new Hashtable(), "CanData");
            // ProjectID stays in the bound table but is hidden, because the open handler reads it
            // from the current row.
            if (dataGridView1.Columns.Contains("ProjectID")) dataGridView1.Columns["ProjectID"].Visible = false;
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentRow == null) return;
            TelsaFen.Znxc_DataShow frm = new TelsaFen.Znxc_DataShow();
            // ProjectID must be set before Show, because the new form reads it in its Load
            // handler.
            frm.ProjectID = dataGridView1.CurrentRow.Cells["ProjectID"].Value.ToString();
            frm.Tag = frm.Name;
            frm.MdiParent = this.MdiParent;
            Comm.TranslateForm(frm, Main.languageType);
            frm.Show();
        }

        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex is -1 for the header row, so a double-click there opens nothing.
            if (e.RowIndex >= 0) toolStripButton1_Click(sender, e);
        }

        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton1});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Image = CAN_Center.Properties.Resources.db;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Text = "打开";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
            // 
            // ProjectList
            // 
            this.ClientSize = new System.Drawing.Size(800, 500);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "ProjectList";
            this.Text = "工程数据查询";
            this.Activated += new System.EventHandler(this.ProjectList_Activated);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
