/*
 * Edits one named group of CAN signals in a grid bound to ls_dts and stores it in DBC_GROUP of
 * CanData.db. Load builds the table's columns and binds the grid. When the caller has set
 * Groupname, Load also copies that group's stored rows in and locks the name box. The add button
 * appends signals chosen in DBCView_CANID_rows, the context menu removes the current row, and save
 * replaces every stored row of the group with rows rebuilt from DBC_1939.
 */
using CAN_Center.CH340_CAN;
using CAN_Center.Class;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Drawing;

namespace CAN_Center.CAN_Group
{
    /// <summary>
    /// Editor for one signal group. The grid binds to ls_dts; a group is read from and saved to
    /// the CanData.db table DBC_GROUP.
    /// </summary>
    public class GroupeditCAN : Form
    {
        private TextBox tb_groupname;
        private Label label1;
        private Button button1;
        private DataGridView2 dataGridView21;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem 删除ToolStripMenuItem;
        private Button save;
        private IContainer components = null;

        /// <summary>
        /// Set by the caller before ShowDialog to open a stored group; left null, the dialog starts
        /// a new group.
        /// </summary>
        public string Groupname //获取分组名
        {
            get;
            set;
        }
        /// <summary>
        /// Holds the rows of the group being edited. The columns are positional: 0 is the signal
        /// name, 1 the CAN ID and 2 the Chinese name, and Load, the add button and save all rely on
        /// that order.
        /// </summary>
        DataTable ls_dts = new DataTable();
        Hashtable Select_MessageListData = new Hashtable();

        public GroupeditCAN()
        {
            InitializeComponent();
            
        }
        /// <summary>
        /// Adds columns by name, so it must run once per table; a second call would throw
        /// DuplicateNameException, and only Load calls it.
        /// </summary>
        void createtable()
        {
            ls_dts.TableName = "group";
            DataColumn dc = new DataColumn("CAN消息");//创建列
            ls_dts.Columns.Add(dc);//添加列
            dc = new DataColumn("CANID");//创建列
            ls_dts.Columns.Add(dc);//添加列
            dc = new DataColumn("中文名");//创建列
            ls_dts.Columns.Add(dc);//添加列
           

        }
     
        private void button1_Click(object sender, EventArgs e)
        {
            //打开dbc信号选择器
            DBCView_CANID_rows dcan = new DBCView_CANID_rows();
            // Only an OK result adds rows. They are appended without checking existing ones, so a
            // signal picked twice appears twice and is saved twice.
            if (dcan.ShowDialog() == DialogResult.OK)
            {
                // Indexes ChnName with the same i as CANID, so ChnName must hold at least as
                // many entries as CANID.
                for (int i = 0; i < dcan.CANID.Count; i++)
                {
                    DataRow dr = ls_dts.NewRow();
                    dr[0] = dcan.SignalName[i];
                    dr[1] = dcan.CANID[i];
                    dr[2] = dcan.ChnName[i];
                    ls_dts.Rows.Add(dr);
                }

            }
        }


        private void Addbuffer(string messgenames, string chinaname,string canname)
        {


            if (Select_MessageListData.ContainsKey(canname))
            {
                List < DBC_message > list = (List<DBC_message>)Select_MessageListData[canname]; //获取当前ID的信号信息
                bool found = false;  //是否找到
                foreach (DBC_message dm in list)
                {
                    if (dm.Message == messgenames) //如果已经选中信号
                    {
                        found = true;
                        break;
                    }
                }
                if(!found)
                {
                    DBC_message dbctemp = GetDBCInfos(canname, messgenames);
                        dbctemp.chnname = chinaname;
                     list.Add(dbctemp);
                }
            }
            else
            {
                //如果信号列表第一个是空的 开始第一次添加
                List<DBC_message> list = new List<DBC_message>();
                DBC_message dbctemp = GetDBCInfos(canname, messgenames);
                dbctemp.chnname = chinaname;
                list.Add(dbctemp);
                Select_MessageListData.Add(canname, list);
            }
        }



        private void GroupeditCAN_Load(object sender, EventArgs e)
        {
            createtable();
            dataGridView21.DataSource = ls_dts;
            dataGridView21.Columns[0].Width = 190;
            dataGridView21.Columns[1].Width = 120;
            dataGridView21.Columns[2].Width = 240;
            // Column 0 is locked, while column 2, the Chinese name, stays editable and is tinted
            // AliceBlue.
            dataGridView21.Columns[0].ReadOnly=true;
            dataGridView21.Columns[2].DefaultCellStyle.BackColor = Color.AliceBlue;
            if (Groupname!=null)
            {
                //查看该CAN信号分组是否已经存储，并填写在当前
                foreach (DataRow row in new SQLite().GetData("select Message,CANID,chnname from DBC_GROUP where versname=@versname", new Hashtable { { "@versname", Groupname } }, "CanData").Rows)
                    ls_dts.Rows.Add(row.ItemArray);
                tb_groupname.Text = Groupname;
                // With the name box locked, save writes back under the same versname and replaces
                // this group's stored rows.
                tb_groupname.Enabled = false;
            }
            else
            {
                // The text box is still empty here, so Groupname becomes an empty string until
                // save reads the box again.
                Groupname = tb_groupname.Text;
            }
        }
        void AddinfotoDatatable(Hashtable dbc_ms)
        {
            foreach (DictionaryEntry dtea in dbc_ms)
            {
                List<DBC_message> list = (List<DBC_message>)dtea.Value;
                foreach (DBC_message dtm in list)
                {
                    DataRow dr = ls_dts.NewRow();
                    
                    dr[0] = dtm.Message;
                    dr[1] = dtm.CANName;
                    dr[2] = dtm.chnname;

                    ls_dts.Rows.Add(dr);
                }
            }
        }


        private void 删除ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This form never calls AcceptChanges on ls_dts, so each row is in the Added state and
            // Delete removes it from the table at once. Save's loop then no longer sees it.
            if (dataGridView21.CurrentRow != null)
                ((DataRowView)dataGridView21.CurrentRow.DataBoundItem).Delete();
        }

       

        private void save_Click(object sender, EventArgs e)
        {
            // The check is for an exactly empty string, so a name of only spaces is accepted.
            if (tb_groupname.Text == "")
            {
                MessageBox.Show( Comm.TranslateAlterText("输入分组名", Main.languageType), "");
            }
            else
            {
                //存储该CAN分组名信息
               Groupname = tb_groupname.Text;
               // An existing group of that name is overwritten. Each row takes its message, scale,
               // offset, start, length and unit from DBC_1939 by CAN ID and signal name.
               SQLite sq = new SQLite();
               // Deleting first means rows removed in the grid also vanish from the database, and
               // saving twice does not double the rows.
               sq.ExecuteSql("delete from DBC_GROUP where versname=@versname", new Hashtable { { "@versname", Groupname } }, "CanData");
               // Each grid row inserts one stored row per DBC_1939 row whose ID and Name equal its
               // CAN ID and signal name. No match inserts nothing, and two matches insert two.
               foreach (DataRow row in ls_dts.Rows)
                   sq.ExecuteSql("insert into DBC_GROUP select @versname,MessageName,ID,Name,@chnname,unit,b,c,start,end from DBC_1939 where ID=@CANID and Name=@Message",
                       new Hashtable { { "@versname", Groupname }, { "@CANID", row[1] }, { "@Message", row[0] }, { "@chnname", row[2] } }, "CanData");
            }
        }
        DBC_message GetDBCInfos(string CANName, string MessageName)
        {
            DBC_message dbcTemp = null;
            foreach (DataRow row in CAN_DataJianKong.DBC_Datalist.Rows)
            {
                
                if (row["Name"].ToString() == MessageName)//判断是否为指定报文中的指定信号
                {
                    int start = int.Parse(row["start"].ToString());
                    int end = int.Parse(row["end"].ToString());

                    if(start<0)
                    {
                        continue;
                    }
                    double b = double.Parse(row["b"].ToString(), new CultureInfo("en-US"));
                    double c = double.Parse(row["c"].ToString(), new CultureInfo("en-US"));
                    dbcTemp = new DBC_message();
                    dbcTemp.CANName = CANName;
                    dbcTemp.Message = MessageName;
                    dbcTemp.b = b;
                    dbcTemp.c = c;
                    dbcTemp.start = start;
                    dbcTemp.unit = row["unit"].ToString();
                    dbcTemp.len = end;
                    break;

                }
            }
            return dbcTemp;
        }

        /// <summary>
        /// components owns contextMenuStrip1, so disposing it releases the menu with the form.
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
        /// Wires Load, the add and save buttons and the delete menu item to their handlers, and
        /// places that item in the grid's own context menu.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            tb_groupname = new TextBox();
            label1 = new Label();
            button1 = new Button();
            contextMenuStrip1 = new ContextMenuStrip(components);
            删除ToolStripMenuItem = new ToolStripMenuItem();
            save = new Button();
            dataGridView21 = new DataGridView2();
            contextMenuStrip1.SuspendLayout();
            ((ISupportInitialize)dataGridView21).BeginInit();
            this.SuspendLayout();
            // 
            // tb_groupname
            // 
            tb_groupname.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tb_groupname.Location = new Point(8, 30);
            tb_groupname.Name = "tb_groupname";
            tb_groupname.Size = new Size(535, 21);
            tb_groupname.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(10, 12);
            label1.Name = "label1";
            label1.Size = new Size(41, 12);
            label1.TabIndex = 1;
            label1.Text = "分组名";
            // 
            // button1
            // 
            button1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button1.Location = new Point(549, 29);
            button1.Name = "button1";
            button1.Size = new Size(108, 23);
            button1.TabIndex = 2;
            button1.Text = "添加信号";
            button1.UseVisualStyleBackColor = true;
            button1.Click += new EventHandler(button1_Click);
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { 删除ToolStripMenuItem });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new Size(101, 26);
            // 
            // 删除ToolStripMenuItem
            // 
            删除ToolStripMenuItem.Name = "删除ToolStripMenuItem";
            删除ToolStripMenuItem.Size = new Size(100, 22);
            删除ToolStripMenuItem.Text = "删除";
            删除ToolStripMenuItem.Click += new EventHandler(删除ToolStripMenuItem_Click);
            // 
            // save
            // 
            save.Location = new Point(472, 620);
            save.Name = "save";
            save.Size = new Size(171, 34);
            save.TabIndex = 5;
            save.Text = "保存";
            save.UseVisualStyleBackColor = true;
            save.Click += new EventHandler(save_Click);
            // 
            // dataGridView21
            // 
            dataGridView21.AllowUserToAddRows = false;
            dataGridView21.AllowUserToDeleteRows = false;
            dataGridView21.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            dataGridView21.BackgroundColor = SystemColors.ButtonFace;
            dataGridView21.BorderStyle = BorderStyle.Fixed3D;
            dataGridView21.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView21.ContextMenuStrip.Items.Add(删除ToolStripMenuItem);
            dataGridView21.Location = new Point(6, 57);
            dataGridView21.Name = "dataGridView21";
            dataGridView21.RowHeadersWidth = 48;
            dataGridView21.RowTemplate.Height = 23;
            dataGridView21.Size = new Size(651, 557);
            dataGridView21.TabIndex = 3;
            // 
            // GroupeditCAN
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(662, 660);
            this.Controls.Add(save);
            this.Controls.Add(dataGridView21);
            this.Controls.Add(button1);
            this.Controls.Add(label1);
            this.Controls.Add(tb_groupname);
            this.Name = "GroupeditCAN";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "分组编辑";
            this.Load += new EventHandler(GroupeditCAN_Load);
            contextMenuStrip1.ResumeLayout(false);
            ((ISupportInitialize)dataGridView21).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
