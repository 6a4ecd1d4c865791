/*
 * Tests signal groups stored in DBC_GROUP of the CanData database. Group_Manager, opened from
 * Main's menu, lists the groups. GroupeditCAN builds a group, with DBCView_CANID_rows picking
 * signals, and saves it; scale, offset, start, length and unit come from DBC_1939. Dialogs are
 * answered by handlers given to Ui.When before the click that opens them, and F finds controls by
 * name. Rows that the tests write to the shared databases are deleted at the end.
 */
using CAN_Center.CAN_Group;
using CAN_Center.Class;
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using Xunit;
using static CAN_Center.Tests.Ui;

namespace CAN_Center.Tests
{
    public class GroupTests
    {
        static DataTable Stored(string name)
        {
            return new SQLite().GetData("select CANName,CANID,Message,chnname,unit,b,c,start,len from DBC_GROUP where versname=@v order by Message",
                new Hashtable { { "@v", name } }, "CanData");
        }

        /// <summary>
        /// From Main's menu: a group of three picked signals is added and listed, reopens with
        /// them, loses one row on edit, is picked with OK, and is deleted.
        /// </summary>
        [Fact]
        public void GroupIsAddedListedEditedPickedAndDeleted()
        {
            using (Main main = new Main())
            {
                main.Show();
                // Clicks every item named 分组管理 in any menu; the foreach cast throws if a top-level
                // item is not a ToolStripMenuItem.
                foreach (ToolStripMenuItem menu in main.MainMenuStrip.Items)
                    foreach (ToolStripItem item in menu.DropDownItems)
                        if (item.Text == "分组管理") item.PerformClick();
                Group_Manager gm = (Group_Manager)main.ActiveMdiChild;
                ListView lv = F<ListView>(gm, "listView1");
                Assert.Equal("系统自带", lv.Items["发动机基本参数"].SubItems[1].Text);

                // This handler answers the GroupeditCAN that toolStripButton3 opens; inside it,
                // button1 opens the picker that the nested handler answers.
                When("GroupeditCAN", ed =>
                {
                    F<TextBox>(ed, "tb_groupname").Text = "t-job";
                    When("DBCView_CANID_rows", pick =>
                    {
                        DataGridView g = F<DataGridView>(pick, "dataGridView21");
                        g.ClearSelection();
                        // The first three grid rows become the group's signals.
                        for (int i = 0; i < 3; i++) g.Rows[i].Selected = true;
                        F<Button>(pick, "button1").PerformClick();
                    });
                    F<Button>(ed, "button1").PerformClick();
                    F<Button>(ed, "save").PerformClick();
                    ed.Close();
                });
                F<ToolStripButton>(gm, "toolStripButton3").PerformClick();
                Assert.Equal("CanData", lv.Items["t-job"].SubItems[1].Text);
                Assert.Equal(3, Stored("t-job").Rows.Count);

                // The selection tells toolStripButton2 which group to edit.
                lv.Items["t-job"].Selected = true;
                string reopened = "";
                When("GroupeditCAN", ed =>
                {
                    DataGridView g = F<DataGridView>(ed, "dataGridView21");
                    foreach (DataGridViewRow r in g.Rows) reopened += r.Cells[0].Value + ",";
                    // Row 1 (EngPercentLoadAtCurrentSpeed) is deleted, so two stored rows must
                    // remain.
                    g.CurrentCell = g.Rows[1].Cells[0];
                    F<ToolStripMenuItem>(ed, "删除ToolStripMenuItem").PerformClick();
                    F<Button>(ed, "save").PerformClick();
                    ed.Close();
                });
                F<ToolStripButton>(gm, "toolStripButton2").PerformClick();
                Assert.Equal("AccelPedalPos1,EngPercentLoadAtCurrentSpeed,EngTorqueMode,", reopened);
                Assert.Equal(2, Stored("t-job").Rows.Count);

                using (Group_Manager pickForm = new Group_Manager())
                {
                    When("Group_Manager", f =>
                    {
                        F<ListView>(f, "listView1").Items["t-job"].Selected = true;
                        // The double-click handler is called directly with null sender and args;
                        // it must close the dialog with OK and set CANname and Database.
                        Call(f, "listView1_MouseDoubleClick", null, null);
                    });
                    Assert.Equal(DialogResult.OK, pickForm.ShowDialog());
                    Assert.Equal("t-job", pickForm.CANname);
                    Assert.Equal("CanData", pickForm.Database);
                }

                lv.Items["t-job"].Selected = true;
                // Answers the delete confirmation with Yes; both the list entry and the stored
                // rows must be gone.
                When("MessageBoxForm", f => f.DialogResult = DialogResult.Yes);
                F<ToolStripButton>(gm, "toolStripButton1").PerformClick();
                Assert.Null(lv.Items["t-job"]);
                Assert.Equal(0, Stored("t-job").Rows.Count);
            }
        }

        /// <summary>
        /// Saving takes scale, offset, start, length, unit and message from DBC_1939 and the name
        /// from the grid; saving again replaces the group; names with quotes stay whole.
        /// </summary>
        [Theory]
        [InlineData("rt")]
        [InlineData("o'k 组")]
        public void SavedGroupReadsBackAndResavingReplacesIt(string name)
        {
            // Pass 0 creates the group with two rows; pass 1 opens it by name, finds both rows
            // loaded, and saves again, which must leave 2 rows, not 4.
            for (int n = 0; n < 2; n++)
            {
                using (GroupeditCAN ed = new GroupeditCAN { Groupname = n == 0 ? null : name })
                {
                    ed.Show();
                    F<TextBox>(ed, "tb_groupname").Text = name;
                    DataTable ls = F<DataTable>(ed, "ls_dts");
                    if (n == 0)
                    {
                        ls.Rows.Add("EngSpeed", "0CF00400", "转速");
                        ls.Rows.Add("EngCoolantTemp", "18FEEE00", "水温");
                    }
                    Assert.Equal(2, ls.Rows.Count);
                    F<Button>(ed, "save").PerformClick();
                }
            }
            DataTable dt = Stored(name);
            Assert.Equal(2, dt.Rows.Count);
            // The unit, scale, offset, start and length come from DBC_1939, for example EngSpeed
            // is 0.125, 0, 24, 16, while 转速 comes from the grid.
            Assert.Equal(new object[] { "ET1", "18FEEE00", "EngCoolantTemp", "水温", "°C", 1.0, -40.0, 0L, 8L }, dt.Rows[0].ItemArray);
            Assert.Equal(new object[] { "EEC1", "0CF00400", "EngSpeed", "转速", "rpm", 0.125, 0.0, 24L, 16L }, dt.Rows[1].ItemArray);
            new SQLite().ExecuteSql("delete from DBC_GROUP where versname=@v", new Hashtable { { "@v", name } }, "CanData");
        }

        /// <summary>
        /// A signal that dbc.db gains after CanData.db was made is saved into a group with its values.
        /// </summary>
        [Fact]
        public void ASignalNewInDbcIsSavedIntoAGroup()
        {
            // Adds a signal to dbc's DBC_1939 only, so the save must look it up there.
            new SQLite().ExecuteSql("insert into DBC_1939(vers,ID,MessageName,Name,start,end,b,c,unit,SPN,chn) values('默认版本','18FFAA00','T1','TSig',8,8,0.5,-10,'x',0,'')", new Hashtable(), "dbc");
            try
            {
                using (GroupeditCAN ed = new GroupeditCAN())
                {
                    ed.Show();
                    F<TextBox>(ed, "tb_groupname").Text = "t-new";
                    F<DataTable>(ed, "ls_dts").Rows.Add("TSig", "18FFAA00", "新");
                    F<Button>(ed, "save").PerformClick();
                }
                Assert.Equal(new object[] { "T1", "18FFAA00", "TSig", "新", "x", 0.5, -10.0, 8L, 8L }, Stored("t-new").Rows[0].ItemArray);
            }
            finally
            {
                // Both inserts are undone even if an assertion fails.
                new SQLite().ExecuteSql("delete from DBC_1939 where Name='TSig'", new Hashtable(), "dbc");
                new SQLite().ExecuteSql("delete from DBC_GROUP where versname='t-new'", new Hashtable(), "CanData");
            }
        }
    }
}
