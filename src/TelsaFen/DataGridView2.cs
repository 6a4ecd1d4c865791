/*
 * Extends DataGridView with double buffering, a row number drawn in each row header, and two
 * context menu items. One copies the selected cells to the clipboard and the other exports the
 * bound table. The items are appended to an existing ContextMenuStrip, or put into a new one if
 * the grid has none.
 */
using CAN_Center;
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace TelsaFen
{
    class DataGridView2:DataGridView
    {
    public DataGridView2()
        {

            // Painting into an off-screen buffer and skipping background erase reduces flicker
            // while the grid scrolls.
            this.SetStyle(
          ControlStyles.AllPaintingInWmPaint |
          ControlStyles.DoubleBuffer |
          ControlStyles.OptimizedDoubleBuffer,
          true);
            this.UpdateStyles();

            // 48 px leaves room for row numbers a few digits long, drawn 2 px from the row's left
            // edge.
            this.RowHeadersWidth = 48;


            ToolStripMenuItem menuCopy=new ToolStripMenuItem();
            // Each item's caption is passed through Comm.TranslateAlterText with Main.languageType
            // once, when the grid is constructed.
            menuCopy.Text = Comm.TranslateAlterText("复制(&C)",Main.languageType);
            menuCopy.Click += new System.EventHandler(复制ToolStripMenuItem_Click);

            ToolStripMenuItem menuExport=new ToolStripMenuItem();
            menuExport.Text =Comm.TranslateAlterText("导出(&O)",Main.languageType);
            menuExport.Click += new System.EventHandler(导出ToolStripMenuItem_Click);

            // Reusing an existing strip keeps its items, and the two new items are added after
            // them.
            if (this.ContextMenuStrip==null)
            {
                ContextMenuStrip menu = new ContextMenuStrip();
                menu.Items.Add(menuCopy);
                menu.Items.Add(menuExport);

                this.ContextMenuStrip = menu;
            }
            else
            {
                this.ContextMenuStrip.Items.Add(menuCopy);
                this.ContextMenuStrip.Items.Add(menuExport);
            }



       }

        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            base.OnRowPostPaint(e);
            using (SolidBrush drwBrush = new SolidBrush(Color.Black))
            {
                // RowIndex is zero-based, so the first row shows 1.
                string rowNumber = (e.RowIndex + 1).ToString();


                // Drawn after the base paint so the number sits on top of the header, 2 px right
                // and 5 px down from the row's top-left corner.
                // Mono leaves the inherited row font null.
                e.Graphics.DrawString(rowNumber, e.InheritedRowStyle.Font ?? Font,
                    drwBrush, e.RowBounds.Location.X + 2  ,

                    e.RowBounds.Location.Y + 5);
            }
        }

        private void 复制ToolStripMenuItem_Click(object sender, EventArgs e)
        {

            // With no selected cells there is nothing to copy, so the clipboard is left untouched.
            if (this.GetCellCount(DataGridViewElementStates.Selected) > 0)
            {
                // Clipboard.SetDataObject throws ExternalException when the clipboard cannot be
                // opened, for example while another program holds it. The copy is then dropped
                // without notice.
                try
                {
                    // Add the selection to the clipboard.
                    Clipboard.SetDataObject(this.GetClipboardContent());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    // Ignore the exception since the operation did not succeed.
                }
            }
        }


        private void 导出ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Comm comm = new Comm();
            // The cast expects DataSource to be a DataTable. Any other source throws
            // InvalidCastException here, and a null source passes null to ExportExcel.
            comm.ExportExcel((DataTable)this.DataSource);


        }


    }
}
