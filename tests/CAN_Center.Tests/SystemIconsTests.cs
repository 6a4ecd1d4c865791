using IxlaZo.Class;
using System;
using System.IO;
using Xunit;

namespace CAN_Center.Tests
{
    public class SystemIconsTests
    {
        /// <summary>
        /// As examples/SystemIcons asks (the shell32 stand-in answers): a missing file without
        /// extension gets the plain file entry, same-named programs in two folders an entry each,
        /// and a network drive's root one entry that is found again.
        /// </summary>
        [Fact]
        public void IconsAreCachedByFileTypeProgramAndDriveType()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            foreach (string sub in new[] { "a", "b" })
            {
                Directory.CreateDirectory(Path.Combine(dir, sub));
                File.WriteAllText(Path.Combine(dir, sub, "tool.exe"), "");
            }
            using (SystemIconsImageList icons = new SystemIconsImageList())
            {
                Assert.Equal(0, icons.GetIconIndex(Path.Combine(dir, "notes")));
                Assert.Equal(1, icons.GetIconIndex(Path.Combine(dir, "a", "tool.exe")));
                Assert.Equal(2, icons.GetIconIndex(Path.Combine(dir, "b", "tool.exe")));
                Assert.Equal(3, icons.GetIconIndex("/", DriveType.Network));
                Assert.Equal(3, icons.GetIconIndex("/", DriveType.Network));
                Assert.Equal(4, icons.LargeIconsImageList.Images.Count);
            }
            Directory.Delete(dir, true);
        }
    }
}
