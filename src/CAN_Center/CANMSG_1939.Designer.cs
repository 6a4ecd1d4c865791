using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using CAN_Center.Properties;
using CAN_Center.Class;

namespace CAN_Center
{
    partial class CANMSG_1939 :Form
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CANMSG_1939));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton3 = new System.Windows.Forms.ToolStripButton();
            this.tl_clearList = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton6 = new System.Windows.Forms.ToolStripButton();
            this.tls_zanting = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tbs_showChart = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton5 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tls_left = new System.Windows.Forms.ToolStripButton();
            this.tls_right = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton11 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton7 = new System.Windows.Forms.ToolStripButton();
            this.toolStripButton10 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton4 = new System.Windows.Forms.ToolStripButton();
            this.tl_times = new System.Windows.Forms.ToolStripLabel();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.dgv_showdata = new System.Windows.Forms.DataGridView();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_showdata)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButton1,
            this.toolStripButton3,
            this.tl_clearList,
            this.toolStripSeparator1,
            this.toolStripButton6,
            this.tls_zanting,
            this.toolStripSeparator2,
            this.tbs_showChart,
            this.toolStripButton5,
            this.toolStripSeparator4,
            this.tls_left,
            this.tls_right,
            this.toolStripSeparator5,
            this.toolStripButton11,
            this.toolStripButton1,
            this.toolStripButton7,
            this.toolStripButton10,
            this.toolStripSeparator6,
            this.toolStripButton4,
            this.tl_times});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.toolStrip1.Size = new System.Drawing.Size(2294, 41);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.Image = global::CAN_Center.Properties.Resources.dev;
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(118, 36);
            this.toolStripDropDownButton1.Text = "建立分组";
            this.toolStripDropDownButton1.Click += new System.EventHandler(this.选择分组ToolStripMenuItem_Click);
            // 
            // toolStripButton3
            // 
            this.toolStripButton3.Image = global::CAN_Center.Properties.Resources.candata;
            this.toolStripButton3.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton3.Name = "toolStripButton3";
            this.toolStripButton3.Size = new System.Drawing.Size(118, 36);
            this.toolStripButton3.Text = "选择分组";
            this.toolStripButton3.Click += new System.EventHandler(this.选择分组ToolStripMenuItem1_Click);
            // 
            // tl_clearList
            // 
            this.tl_clearList.Image = global::CAN_Center.Properties.Resources.清空;
            this.tl_clearList.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tl_clearList.Name = "tl_clearList";
            this.tl_clearList.Size = new System.Drawing.Size(82, 36);
            this.tl_clearList.Text = "清除";
            this.tl_clearList.Click += new System.EventHandler(this.tl_clearList_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 41);
            // 
            // toolStripButton6
            // 
            this.toolStripButton6.Image = global::CAN_Center.Properties.Resources.OK;
            this.toolStripButton6.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton6.Name = "toolStripButton6";
            this.toolStripButton6.Size = new System.Drawing.Size(82, 36);
            this.toolStripButton6.Text = "开始";
            this.toolStripButton6.Click += new System.EventHandler(this.toolStripButton6_Click);
            // 
            // tls_zanting
            // 
            this.tls_zanting.Image = global::CAN_Center.Properties.Resources.暂停;
            this.tls_zanting.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tls_zanting.Name = "tls_zanting";
            this.tls_zanting.Size = new System.Drawing.Size(82, 36);
            this.tls_zanting.Text = "暂停";
            this.tls_zanting.Click += new System.EventHandler(this.tls_zanting_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 41);
            // 
            // tbs_showChart
            // 
            this.tbs_showChart.CheckOnClick = true;
            this.tbs_showChart.Image = global::CAN_Center.Properties.Resources.jiankongchart2;
            this.tbs_showChart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbs_showChart.Name = "tbs_showChart";
            this.tbs_showChart.Size = new System.Drawing.Size(82, 36);
            this.tbs_showChart.Text = "图形";
            this.tbs_showChart.Visible = false;
            this.tbs_showChart.Click += new System.EventHandler(this.tbs_showChart_Click);
            // 
            // toolStripButton5
            // 
            this.toolStripButton5.Image = global::CAN_Center.Properties.Resources.reflash;
            this.toolStripButton5.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton5.Name = "toolStripButton5";
            this.toolStripButton5.Size = new System.Drawing.Size(82, 36);
            this.toolStripButton5.Text = "刷新";
            this.toolStripButton5.Click += new System.EventHandler(this.toolStripButton5_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 41);
            // 
            // tls_left
            // 
            this.tls_left.Enabled = false;
            this.tls_left.Image = global::CAN_Center.Properties.Resources.左02;
            this.tls_left.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tls_left.Name = "tls_left";
            this.tls_left.Size = new System.Drawing.Size(82, 36);
            this.tls_left.Text = "右移";
            this.tls_left.Click += new System.EventHandler(this.tls_left_Click);
            // 
            // tls_right
            // 
            this.tls_right.Enabled = false;
            this.tls_right.Image = global::CAN_Center.Properties.Resources.右01;
            this.tls_right.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tls_right.Name = "tls_right";
            this.tls_right.Size = new System.Drawing.Size(82, 36);
            this.tls_right.Text = "左移";
            this.tls_right.Click += new System.EventHandler(this.tls_right_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(6, 41);
            // 
            // toolStripButton11
            // 
            this.toolStripButton11.Image = global::CAN_Center.Properties.Resources.默认;
            this.toolStripButton11.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton11.Name = "toolStripButton11";
            this.toolStripButton11.Size = new System.Drawing.Size(82, 36);
            this.toolStripButton11.Text = "默认";
            this.toolStripButton11.Click += new System.EventHandler(this.toolStripButton11_Click);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Image = global::CAN_Center.Properties.Resources.满屏;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(82, 36);
            this.toolStripButton1.Text = "全局";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripButton7
            // 
            this.toolStripButton7.Image = global::CAN_Center.Properties.Resources.放大__1_;
            this.toolStripButton7.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton7.Name = "toolStripButton7";
            this.toolStripButton7.Size = new System.Drawing.Size(82, 36);
            this.toolStripButton7.Text = "更细";
            this.toolStripButton7.Click += new System.EventHandler(this.toolStripButton7_Click);
            // 
            // toolStripButton10
            // 
            this.toolStripButton10.Image = global::CAN_Center.Properties.Resources.缩小1;
            this.toolStripButton10.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton10.Name = "toolStripButton10";
            this.toolStripButton10.Size = new System.Drawing.Size(82, 36);
            this.toolStripButton10.Text = "更多";
            this.toolStripButton10.Click += new System.EventHandler(this.toolStripButton10_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(6, 41);
            // 
            // toolStripButton4
            // 
            this.toolStripButton4.Image = global::CAN_Center.Properties.Resources.log__1_;
            this.toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton4.Name = "toolStripButton4";
            this.toolStripButton4.Size = new System.Drawing.Size(82, 36);
            this.toolStripButton4.Text = "保存";
            this.toolStripButton4.Click += new System.EventHandler(this.toolStripButton4_Click);
            // 
            // tl_times
            // 
            this.tl_times.Image = global::CAN_Center.Properties.Resources.jiankong;
            this.tl_times.Name = "tl_times";
            this.tl_times.Size = new System.Drawing.Size(116, 36);
            this.tl_times.Text = "00:00:00";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "singal.png");
            this.imageList1.Images.SetKeyName(1, "email_16px_1096798_easyicon.net.png");
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 41);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(4);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this.splitContainer1.Size = new System.Drawing.Size(2294, 1307);
            this.splitContainer1.SplitterDistance = 498;
            this.splitContainer1.SplitterWidth = 6;
            this.splitContainer1.TabIndex = 6;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.dgv_showdata, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(498, 1307);
            this.tableLayoutPanel1.TabIndex = 6;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(4, 1);
            this.label1.Name = "label1";
            this.label1.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.label1.Size = new System.Drawing.Size(490, 28);
            this.label1.TabIndex = 6;
            this.label1.Text = "数据列表，双击可添加、取消 绘制曲线";
            // 
            // dgv_showdata
            // 
            this.dgv_showdata.AllowUserToAddRows = false;
            this.dgv_showdata.AllowUserToDeleteRows = false;
            this.dgv_showdata.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dgv_showdata.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgv_showdata.DefaultCellStyle = dataGridViewCellStyle1;
            this.dgv_showdata.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgv_showdata.Location = new System.Drawing.Point(4, 33);
            this.dgv_showdata.Name = "dgv_showdata";
            this.dgv_showdata.ReadOnly = true;
            this.dgv_showdata.RowHeadersWidth = 62;
            this.dgv_showdata.RowTemplate.Height = 26;
            this.dgv_showdata.Size = new System.Drawing.Size(490, 1270);
            this.dgv_showdata.TabIndex = 7;
            this.dgv_showdata.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_showdata_CellClick);
            this.dgv_showdata.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_showdata_CellMouseDoubleClick);
            this.dgv_showdata.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgv_showdata_CellPainting);
            this.dgv_showdata.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.dgv_showdata_RowPostPaint);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.pictureBox1);
            this.groupBox2.Controls.Add(this.trackBar1);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox2.Size = new System.Drawing.Size(1790, 1307);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(4, 25);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(1782, 1209);
            this.pictureBox1.TabIndex = 11;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseClick);
            // 
            // trackBar1
            // 
            this.trackBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.trackBar1.Location = new System.Drawing.Point(4, 1234);
            this.trackBar1.Margin = new System.Windows.Forms.Padding(4);
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(1782, 69);
            this.trackBar1.TabIndex = 10;
            this.trackBar1.TickFrequency = 100;
            this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.Both;
            this.trackBar1.Scroll += new System.EventHandler(this.trackBar1_Scroll);
            // 
            // CANMSG_1939
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(2294, 1348);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "CANMSG_1939";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "运行数据监控";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CANMSG_1939_FormClosed);
            this.Load += new System.EventHandler(this.CANMSG_1939_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv_showdata)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private ToolStrip toolStrip1;
        private ToolStripButton tl_clearList;
        private ToolStripButton tls_zanting;
        private ToolStripSeparator toolStripSeparator1;
        private ImageList imageList1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripLabel tl_times;
        private ToolStripButton toolStripButton4;
        private ToolStripButton toolStripButton3;
        private ToolStripButton toolStripDropDownButton1;
        private SplitContainer splitContainer1;
        private ToolStripButton toolStripButton5;
        private ToolStripButton toolStripButton6;
        private ToolStripButton tbs_showChart;
        private GroupBox groupBox2;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton toolStripButton1;
        private ToolStripButton tls_left;
        private ToolStripButton tls_right;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripButton toolStripButton7;
        private ToolStripButton toolStripButton10;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripButton toolStripButton11;
        private PictureBox pictureBox1;
        private TrackBar trackBar1;
        private TableLayoutPanel tableLayoutPanel1;
        private Label label1;
        private DataGridView dgv_showdata;
    }
}
