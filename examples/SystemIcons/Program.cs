using System;
using System.IO;
using IxlaZo.Class;

// Asks SystemIconsImageList for the icons of a few paths and prints each index and the lists'
// counts: files share an entry by extension, .exe files get one each by name.
class Program
{
    static void Main()
    {
        string[] paths = { "a.txt", "b.txt", "c.log", "tool.exe", "other.exe", "tool.exe", "d.LOG", Path.GetTempPath(), "/" };
        using (SystemIconsImageList icons = new SystemIconsImageList())
            foreach (string path in paths)
            {
                int index = icons.GetIconIndex(path);
                Console.WriteLine("{0,-12} index {1}  small {2}  large {3}", path, index,
                    icons.SmallIconsImageList.Images.Count, icons.LargeIconsImageList.Images.Count);
            }
    }
}
