/*
 * Shows CAN signal groups from two SQLite databases in one list and opens GroupeditCAN dialogs to
 * add or edit them. Group_Manager_Load rebuilds the list from scratch, and the add and delete
 * handlers call it again so the list matches the databases after a change. A double-click stores
 * the selected group's name and database column in CANname and Database, then clicks button1.
 * Because button1's DialogResult is OK, a caller that used ShowDialog gets OK and can read both
 * properties.
 */
using CAN_Center.Class;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DoubleBufferListView = TelsaFen.DoubleBufferListView;

namespace CAN_Center.CAN_Group
{
    /// <summary>
    /// Lists the built-in groups (dbc.db) and the user's groups (CanData.db) and opens the editor
    /// to add or change them. A double-click reports the chosen name through CANname and its
    /// database through Database.
    /// </summary>
    public class Group_Manager : Form
    {
        private ToolStrip toolStrip1;
        private ToolStripButton toolStripButton1;
        private ToolStripButton toolStripButton2;
        private ToolStripButton toolStripButton3;
        private DoubleBufferListView listView1;
        private ColumnHeader item;
        private ImageList imageList1;
        private Button button1;
        private ColumnHeader time;
        private ColumnHeader groupName;
        private ColumnHeader groupDatabase;
        private IContainer components = null;

        public Group_Manager()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Both stay null until a double-click on a row sets them.
        /// </summary>
        public string CANname { get; set; }
        public string Database { get; set; }
        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            //打开编辑窗体
            if (listView1.SelectedItems.Count == 0)
                return;
            GroupeditCAN ed = new GroupeditCAN();
            // The first column holds the group name, which the editor reads from DBC_GROUP.
            ed.Groupname = this.listView1.SelectedItems[0].SubItems[0].Text;
            ed.ShowDialog();
        }

        /// <summary>
        /// The built-in groups come from DBC_GROUP plus the language code in dbc.db, marked with
        /// the translated 系统自带; the user's come from DBC_GROUP in CanData.db.
        /// </summary>
        private void Group_Manager_Load(object sender, EventArgs e)
        {
            //绘制已经存储的分组信息
            listView1.Items.Clear();
            SQLite sq = new SQLite();
            // The built-in table name is DBC_GROUP followed by the language code up to its first
            // hyphen, so a code such as zh-CN reads DBC_GROUPzh. A code without a hyphen makes
            // IndexOf return -1 and Substring throw. The @db parameter is selected as a constant
            // and becomes the second column.
            DataTable[] groups = { sq.GetData("select distinct versname,@db from DBC_GROUP" + Main.languageType.Substring(0, Main.languageType.IndexOf("-")), new Hashtable { { "@db", Comm.TranslateAlterText("系统自带", Main.languageType) } }),
                sq.GetData("select distinct versname,@db from DBC_GROUP", new Hashtable { { "@db", "CanData" } }, "CanData") };
            foreach (DataTable dt in groups)
                foreach (DataRow row in dt.Rows)
                {
                    // Every group uses image index 0 of imageList1; Name holds the group name so
                    // items can be found by key.
                    ListViewItem item = new ListViewItem(row[0].ToString(), 0);
                    item.Name = row[0].ToString();
                    item.SubItems.Add(row[1].ToString());
                    listView1.Items.Add(item);
                }
            
        }

        private void toolStripButton3_Click(object sender, EventArgs e)
        {
          //打开DBC选择窗体
          GroupeditCAN gr=new GroupeditCAN ();
            gr.ShowDialog();
            // Runs after the modal editor closes, so a group saved there appears in the list.
            Group_Manager_Load(null, null);
        }

        private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            
            // Nothing happens if the double-click leaves no row selected.
            if(listView1.SelectedItems.Count>0)
            {
                //因为双击无法执行确认
                CANname = listView1.SelectedItems[0].Text;
                Database = listView1.SelectedItems[0].SubItems[1].Text;
                button1.PerformClick();
            }
        }

        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count == 0)
                return;
            // Only a Yes answer deletes; the prompt text goes through Comm.TranslateAlterText for
            // the current language.
            if(MessageBox.Show(Comm.TranslateAlterText("您确定删除该分组吗？", Main.languageType), "CAN", MessageBoxButtons.YesNo, MessageBoxIcon.Question)== DialogResult.Yes)
            {
                // Only the user's groups (CanData.db) are deleted; the list is then rebuilt.
                new SQLite().ExecuteSql("delete from DBC_GROUP where versname=@versname", new Hashtable { { "@versname", listView1.SelectedItems[0].Text } }, "CanData");
                Group_Manager_Load(null, null);
            }
        }

        /// <summary>
        /// components owns imageList1, so disposing it releases the image list with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The list fills the area below the toolbar in details view. Its two columns, group name
        /// and database, match the two texts Load puts in each item, and Load is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Group_Manager));
            toolStrip1 = new ToolStrip();
            toolStripButton3 = new ToolStripButton();
            toolStripButton2 = new ToolStripButton();
            toolStripButton1 = new ToolStripButton();
            imageList1 = new ImageList(components);
            button1 = new Button();
            listView1 = new DoubleBufferListView();
            groupName = new ColumnHeader();
            groupDatabase = new ColumnHeader();
            toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            toolStrip1.ImageScalingSize = new Size(26, 26);
            toolStrip1.Items.AddRange(new ToolStripItem[] { toolStripButton3, toolStripButton2, toolStripButton1 });
            toolStrip1.Location = new Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Padding = new Padding(0, 0, 3, 0);
            toolStrip1.Size = new Size(1116, 38);
            toolStrip1.TabIndex = 2;
            toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButton3
            // 
            toolStripButton3.Image = CAN_Center.Properties.Resources.@add;
            toolStripButton3.ImageTransparentColor = Color.Magenta;
            toolStripButton3.Name = "toolStripButton3";
            toolStripButton3.Size = new Size(112, 33);
            toolStripButton3.Text = "添加分组";
            toolStripButton3.Click += new EventHandler(toolStripButton3_Click);
            // 
            // toolStripButton2
            // 
            toolStripButton2.Image = CAN_Center.Properties.Resources.edit;
            toolStripButton2.ImageTransparentColor = Color.Magenta;
            toolStripButton2.Name = "toolStripButton2";
            toolStripButton2.Size = new Size(112, 33);
            toolStripButton2.Text = "编辑分组";
            toolStripButton2.Click += new EventHandler(toolStripButton2_Click);
            // 
            // toolStripButton1
            // 
            toolStripButton1.Image = CAN_Center.Properties.Resources.清空;
            toolStripButton1.ImageTransparentColor = Color.Magenta;
            toolStripButton1.Name = "toolStripButton1";
            toolStripButton1.Size = new Size(112, 33);
            toolStripButton1.Text = "删除分组";
            toolStripButton1.Click += new EventHandler(toolStripButton1_Click);
            // 
            // imageList1
            // 
            imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            imageList1.TransparentColor = Color.Transparent;
            imageList1.Images.SetKeyName(0, "email_16px_1096798_easyicon.net.png");
            imageList1.Images.SetKeyName(1, "singal.png");
            // 
            // button1
            // 
            button1.DialogResult = DialogResult.OK;
            button1.Location = new Point(642, 288);
            button1.Margin = new Padding(4, 4, 4, 4);
            button1.Name = "button1";
            button1.Size = new Size(112, 34);
            button1.TabIndex = 6;
            button1.Text = "button1";
            button1.UseVisualStyleBackColor = true;
            // 
            // listView1
            // 
            listView1.AllowDrop = true;
            listView1.Columns.AddRange(new ColumnHeader[] { groupName, groupDatabase });
            listView1.Dock = DockStyle.Fill;
            listView1.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            listView1.FullRowSelect = true;
            listView1.HideSelection = false;
            listView1.LargeImageList = imageList1;
            listView1.Location = new Point(0, 38);
            listView1.Margin = new Padding(4, 4, 4, 4);
            listView1.Name = "listView1";
            listView1.Size = new Size(1116, 920);
            listView1.SmallImageList = imageList1;
            listView1.TabIndex = 5;
            listView1.UseCompatibleStateImageBehavior = false;
            listView1.View = View.Details;
            listView1.MouseDoubleClick += new MouseEventHandler(listView1_MouseDoubleClick);
            // 
            // groupName
            // 
            groupName.Name = "groupName";
            groupName.Text = "分组名";
            groupName.Width = 323;
            // 
            // groupDatabase
            // 
            groupDatabase.Name = "groupDatabase";
            groupDatabase.Text = "数据库";
            groupDatabase.Width = 230;
            // 
            // Group_Manager
            // 
            this.AutoScaleDimensions = new SizeF(9F, 18F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1116, 958);
            this.Controls.Add(listView1);
            this.Controls.Add(toolStrip1);
            this.Controls.Add(button1);
            this.Margin = new Padding(4, 4, 4, 4);
            this.Name = "Group_Manager";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "CAN报文列表分组管理";
            this.Load += new EventHandler(Group_Manager_Load);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
