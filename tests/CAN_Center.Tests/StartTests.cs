/*
 * Opens Main and clicks each drop-down item tagged "screen" in every top menu, checking after each
 * click that the MDI child count grew by one and the newest child belongs to Main. At least three
 * such items must exist. The assembly attribute runs all tests here one at a time, since they
 * share Application.OpenForms and the message loop.
 */
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CAN_Center.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Main opens and each screen item of its menu opens its screen as an MDI child.
        /// </summary>
        [Fact]
        public void EveryScreenMenuItemOpensItsScreen()
        {
            using (Main main = new Main())
            {
                main.Show();
                int opened = 0;
                foreach (ToolStripMenuItem menu in main.MainMenuStrip.Items)
                {
                    foreach (ToolStripItem item in menu.DropDownItems)
                    {
                        if (item.Tag as string != "screen") continue;
                        item.PerformClick();
                        // Lets the new child finish showing before the MDI children are counted.
                        Application.DoEvents();
                        opened++;
                        Assert.Equal(opened, main.MdiChildren.Length);
                        Assert.Same(main, main.MdiChildren[opened - 1].MdiParent);
                    }
                }
                Assert.True(opened >= 3);
                foreach (Form f in main.MdiChildren) f.Close();
            }
        }
    }
}
