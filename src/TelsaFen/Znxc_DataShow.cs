/*
 * Loads every analysis table of the project once, on Load, through ZNXCDataAlyzer, and lists the
 * ones that exist in a fixed order. A selection shows either the grid or the heat-map picture in
 * the same panel. The picture box's Resize runs the same handler, so the heat map is redrawn at
 * the new size.
 */
using CAN_Center;
using CAN_Center.ZNXC;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using TelsaFen.Nox;

namespace TelsaFen
{
    /// <summary>
    /// The analysis of project ProjectID (ZNXCDataAlyzer): the summary, each pivot table (a table
    /// with a 合计 column) drawn as a heat map by TelsaFen.ZNXC.Chart, and the distributions,
    /// chosen from the list on the left.
    /// </summary>
    public class Znxc_DataShow : Form
    {
        private SplitContainer splitContainer1;
        private ListBox listBox1;
        private Pictrue2 pictrue21;
        private DataGridView dataGridView1;

        public Znxc_DataShow()
        {
            InitializeComponent();
        }

        public string ProjectID { get; set; }

        ZNXCDataAlyzer alyzer = new ZNXCDataAlyzer();

        /// <summary>
        /// Axis titles of the pivots: Y (rows), X (columns).
        /// </summary>
        static readonly Dictionary<string, string[]> Titles = new Dictionary<string, string[]>
        {
            { "转速扭矩", new[] { "扭矩(%)", "转速(rpm)" } },
            { "转速扭矩无怠速", new[] { "扭矩(%)", "转速(rpm)" } },
            { "转速扭矩无倒拖", new[] { "扭矩(%)", "转速(rpm)" } },
            { "转速车速", new[] { "车速(km/h)", "转速(rpm)" } },
            { "转速车速无怠速", new[] { "车速(km/h)", "转速(rpm)" } },
            { "转速车速无倒拖", new[] { "车速(km/h)", "转速(rpm)" } },
            { "扭矩档位", new[] { "扭矩(%)", "档位" } },
            { "转速进气压力", new[] { "进气压力(kPa)", "转速(rpm)" } },
            { "转速功率", new[] { "功率(PS)", "转速(rpm)" } },
            { "油门扭矩", new[] { "扭矩(%)", "油门(%)" } },
        };

        /// <summary>
        /// These names are listed after the pivot names; their tables have no 合计 column and are
        /// shown in the grid.
        /// </summary>
        static readonly string[] Distributions = { "转速分布", "车速分布", "油门分布", "档位分布", "转速瞬时油耗", "AMT模式", "缓速器扭矩", "制动踏板行程", "风扇转速分布" };

        private void Znxc_DataShow_Load(object sender, EventArgs e)
        {
            // ProjectID must already be set by the opener; the analysis tables are built here once
            // and reused for every selection.
            alyzer.ProjectID = ProjectID;
            alyzer.GetChartDataTable();
            List<string> names = new List<string> { "汇总数据" };
            names.AddRange(Titles.Keys);
            names.AddRange(Distributions);
            foreach (string n in names)
                if (alyzer.HT_Datatable.ContainsKey(n)) listBox1.Items.Add(n);
            // Setting the index raises SelectedIndexChanged, which shows the first table.
            if (listBox1.Items.Count > 0) listBox1.SelectedIndex = 0;
        }

        private void ShowSelected(object sender, EventArgs e)
        {
            // Resize can fire before anything is selected.
            if (listBox1.SelectedItem == null) return;
            string name = listBox1.SelectedItem.ToString();
            DataTable dt = alyzer.HT_Datatable[name];
            // A 合计 column marks a pivot table, which is drawn as a heat map; any other table is
            // bound to the grid.
            bool pivot = dt.Columns.Contains("合计");
            pictrue21.Visible = pivot;
            dataGridView1.Visible = !pivot;
            if (!pivot)
            {
                dataGridView1.DataSource = dt;
                return;
            }
            // A new chart is built for each draw, with the titles of the selected pivot.
            TelsaFen.ZNXC.Chart chart = new TelsaFen.ZNXC.Chart(null);
            chart.YTitle = Comm.TranslateAlterText(Titles[name][0], Main.languageType);
            chart.XTitle = Comm.TranslateAlterText(Titles[name][1], Main.languageType);
            chart.DrawAllChart(pictrue21, dt);
        }

        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.pictrue21 = new TelsaFen.Nox.Pictrue2();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictrue21)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.listBox1);
            this.splitContainer1.Panel2.Controls.Add(this.pictrue21);
            this.splitContainer1.Panel2.Controls.Add(this.dataGridView1);
            this.splitContainer1.Size = new System.Drawing.Size(1000, 640);
            this.splitContainer1.SplitterDistance = 160;
            // 
            // listBox1
            // 
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox1.Name = "listBox1";
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.ShowSelected);
            // 
            // pictrue21
            // 
            this.pictrue21.BackColor = System.Drawing.Color.White;
            this.pictrue21.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictrue21.Name = "pictrue21";
            this.pictrue21.Resize += new System.EventHandler(this.ShowSelected);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            // 
            // Znxc_DataShow
            // 
            this.ClientSize = new System.Drawing.Size(1000, 640);
            this.Controls.Add(this.splitContainer1);
            this.Name = "Znxc_DataShow";
            this.Text = "工程数据分析";
            this.Load += new System.EventHandler(this.Znxc_DataShow_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictrue21)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
