/*
 * MDI container with a tab strip and a toolbar for the analysis screens. On load and from 工程数据查询
 * it opens a ProjectList child at (20, 30) through Comm.OpenChild. Alog分析 asks for a project in a
 * modal ZNXCAlog dialog and, on OK, opens a Znxc_DataShow child for that ProjectID. 数据维护 opens
 * DataDCMob as a separate window, and the exit button closes the form.
 */
using MdiTabStrip;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CAN_Center.ZNXC
{
    public class ZNXCMain : Form
    {
        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButton3;
        private ToolStripButton toolStripButton8;
        private MdiTabStrip.MdiTabStrip mdiTabStrip1;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton toolStripButton1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton toolStripButton2;
        private ToolStripButton toolStripButton4;
        private IContainer components = null;

        public ZNXCMain()
        {
            this.InitializeComponent();

        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {

            ZNXC.ZNXCAlog dlg = new ZNXC.ZNXCAlog();
            Comm.TranslateForm(dlg, Main.languageType);
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                TelsaFen.Znxc_DataShow frm = new TelsaFen.Znxc_DataShow();
                frm.ProjectID = dlg.ProjectID;
                frm.Tag = frm.Name;
                frm.MdiParent = this;
                frm.Show();
            }
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here
            // whether or not OK was chosen.
            dlg.Dispose();
        }

        private void toolStripButton8_Click(object sender, EventArgs e)
        {
            // Opens a Znxc_DataShow with no ProjectID; its button is created hidden.
            TelsaFen.Znxc_DataShow frm = new TelsaFen.Znxc_DataShow();
            frm.Tag = frm.Name;
            frm.MdiParent = this;
            Comm.TranslateForm(frm, Main.languageType);
            frm.Show();
        }

        private void ZNXCMain_Load(object sender, EventArgs e)
        {
            ProjectList rpt = new ProjectList();
            rpt.Tag = rpt.Name;
            Comm.OpenChild(rpt, this.MdiChildren, this, new Point(20, 30));
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            ProjectList rpt = new ProjectList();
            rpt.Tag = rpt.Name;
            Comm.OpenChild(rpt, this.MdiChildren, this, new Point(20, 30));
        }

        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            DataDCMob dlg = new DataDCMob();
            Comm.TranslateForm(dlg, Main.languageType);
            // No MdiParent and not modal, so it opens as its own top-level window.
            dlg.Show();
        }

        private void toolStripButton4_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZNXCMain));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton8 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
            this.mdiTabStrip1 = new MdiTabStrip.MdiTabStrip();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mdiTabStrip1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButton3,
            this.toolStripButton8,
            this.toolStripSeparator1,
            this.toolStripButton1,
            this.toolStripSeparator2,
            this.toolStripButton2,
            this.toolStripButton4});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.toolStrip1.Size = new System.Drawing.Size(2388, 38);
            this.toolStrip1.TabIndex = 4;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButton3
            // 
            toolStripButton3.Image = CAN_Center.Properties.Resources.闪电__1_;
            toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton3.Name = "toolStripButton3";
            toolStripButton3.Size = new System.Drawing.Size(115, 33);
            toolStripButton3.Text = "Alog分析";
            toolStripButton3.Click += new System.EventHandler(this.toolStripButton3_Click);
            toolStripButton8.Image = CAN_Center.Properties.Resources.db;
            toolStripButton8.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton8.Name = "toolStripButton8";
            toolStripButton8.Size = new System.Drawing.Size(146, 28);
            toolStripButton8.Text = "打开工程文件";
            toolStripButton8.Visible = false;
            toolStripButton8.Click += new System.EventHandler(this.toolStripButton8_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 38);
            // 
            // toolStripButton1
            // 
            toolStripButton1.Image = CAN_Center.Properties.Resources.db;
            toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton1.Name = "toolStripButton1";
            toolStripButton1.Size = new System.Drawing.Size(146, 33);
            toolStripButton1.Text = "工程数据查询";
            toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(6, 38);
            toolStripButton2.Image = CAN_Center.Properties.Resources.datav3;
            toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton2.Name = "toolStripButton2";
            toolStripButton2.Size = new System.Drawing.Size(110, 33);
            toolStripButton2.Text = "数据维护";
            toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click);
            toolStripButton4.AutoSize = false;
            toolStripButton4.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolStripButton4.Image = CAN_Center.Properties.Resources.DORNEDEX_退出;
            toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButton4.Name = "toolStripButton4";
            toolStripButton4.Size = new System.Drawing.Size(40, 28);
            toolStripButton4.Click += new System.EventHandler(this.toolStripButton4_Click);
            // 
            // mdiTabStrip1
            // 
            this.mdiTabStrip1.ActiveTabFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.mdiTabStrip1.AllowDrop = true;
            this.mdiTabStrip1.Dock = System.Windows.Forms.DockStyle.Top;
            this.mdiTabStrip1.InactiveTabFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.mdiTabStrip1.Location = new System.Drawing.Point(0, 38);
            this.mdiTabStrip1.Margin = new System.Windows.Forms.Padding(4);
            this.mdiTabStrip1.MdiNewTabImage = null;
            this.mdiTabStrip1.MdiWindowState = MdiTabStrip.MdiChildWindowState.Maximized;
            this.mdiTabStrip1.MinimumSize = new System.Drawing.Size(75, 50);
            this.mdiTabStrip1.MouseOverTabFont = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.mdiTabStrip1.Name = "mdiTabStrip1";
            this.mdiTabStrip1.NewTabToolTipText = "New Tab";
            this.mdiTabStrip1.Padding = new System.Windows.Forms.Padding(8, 4, 30, 8);
            this.mdiTabStrip1.Size = new System.Drawing.Size(2388, 52);
            this.mdiTabStrip1.TabIndex = 10;
            this.mdiTabStrip1.Text = "mdiTabStrip1";
            // 
            // ZNXCMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(2388, 1420);
            this.Controls.Add(this.mdiTabStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ZNXCMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "智能行车系统";
            this.Load += new System.EventHandler(this.ZNXCMain_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mdiTabStrip1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
