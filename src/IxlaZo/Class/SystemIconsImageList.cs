/*
 * Maps file system paths to indexes in two Windows Forms image lists that hold the shell's small
 * and large icons, so a list or tree view can show them by index. GetIconIndex works out a cache
 * key from the path. If the small list already has that key, it returns the existing index.
 * Otherwise it asks the shell through SHGetFileInfo for a small icon and then a large icon and
 * adds both under the same key. A call that completes adds one icon to each list, so the two lists
 * keep equal counts and matching indexes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
namespace IxlaZo.Class
{
    public class SystemIconsImageList : IDisposable
    {
        private const uint SHGFI_ICON = 0x100;
        /// <summary>
        /// Zero, so adding it to a flag set changes nothing; the shell returns the large size
        /// whenever SHGFI_SMALLICON is absent.
        /// </summary>
        private const uint SHGFI_LARGEICON = 0x0 ;     // 'Large icon
        private const uint SHGFI_SMALLICON = 0x1 ;     // 'Small icon
        public const uint SHGFI_USEFILEATTRIBUTES = 0x10;    // 'use passed dwFileAttribute

        // ------------------------------------------------------------
        #region "structures"
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SHFILEINFO
        {
            /// <summary>
            /// Field order and the fixed string lengths follow the native SHFILEINFO, because the
            /// shell writes into this memory and the size sent as cbSizeFileInfo comes from
            /// Marshal.SizeOf of this layout.
            /// </summary>
            public IntPtr hIcon;
            public IntPtr iIcon;
            public uint dwAttributes;
            /// <summary>
            /// The 260 and 80 here are character counts; CharSet.Auto on the struct decides how
            /// many bytes each character takes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }
        #endregion

        /// <summary>
        /// CharSet.Auto here and on SHFILEINFO makes the marshaller choose one character set for
        /// both the path argument and the struct's strings.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfo", CharSet = CharSet.Auto)]
        public static extern IntPtr SHGetFileInfo(
        string pszPath,
        uint dwFileAttributes,
        ref SHFILEINFO psfi, //SHFILEINFO
        uint cbSizeFileInfo,
        uint uFlags
     );

        #region "Code"
        // ------------------------------------------------------------
        /// <summary>
        /// Gets the Handle to the small windows system icons ImageList.
        /// </summary>
        public System.Windows.Forms.ImageList SmallIconsImageList
        {
            get
            {
                return _smallImageList;
            }
        }
        /// <summary>
        /// Gets the Handle to the large windows system icons ImageList.
        /// </summary>
        public System.Windows.Forms.ImageList LargeIconsImageList
        {
            get
            {
                return _largeImageList;
            }
        }
        public System.Windows.Forms.ImageList NormalIconsImageList
        {
            get
            {
                return _NormalImageList;
            }
        }
        /// <summary>
        /// Reads only the small list; completed GetIconIndex calls add to both lists together, so
        /// the large list has the same count.
        /// </summary>
        public int Count
        {
            get
            {
                return (_smallImageList.Images.Count);
            }
        }
        #endregion
        #region "Fields / Constructor / Destructor"
        ImageList _smallImageList = new ImageList();
        ImageList _largeImageList = new ImageList();
        ImageList _NormalImageList = new ImageList();
        /// <summary>
        /// Set by CleanUp so a second Dispose call does not dispose the lists again.
        /// </summary>
        private bool _disposed = false;
        public SystemIconsImageList()
        {
            // ImageList scales each added icon to ImageSize, so the small list holds the system
            // small-icon size and the large list the standard icon size, both at 32-bit depth.
            this._smallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this._smallImageList.ImageSize = System.Windows.Forms.SystemInformation.SmallIconSize;
            this._largeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this._largeImageList.ImageSize = System.Windows.Forms.SystemInformation.IconSize;
        }
        /// <summary>
        /// The lists are disposed only when called from Dispose; from the finalizer other managed
        /// objects may already be finalized, so they are left alone.
        /// </summary>
        private void CleanUp(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    this._smallImageList.Dispose();
                    this._largeImageList.Dispose();
                }
            }
            this._disposed = true;
        }
        public void Dispose()
        {
            CleanUp(true);
            // The lists are already released, so the finalizer does not need to run.
            GC.SuppressFinalize(this);
        }
        ~SystemIconsImageList()
        {
            CleanUp(false);
        }
        #endregion
        #region "GetIconIndex - Public Methods"
        /// <summary>
        /// Returns the icon index for a path and fetches both sizes the first time a key is seen.
        /// Ordinary files are keyed by extension, so all ".txt" files share one entry. .exe and
        /// .lnk files are keyed by full path because each can carry its own icon. Subfolders, drive
        /// roots and paths with no extension or an empty path each share one fixed key.
        /// </summary>
        public int GetIconIndex(string FileName)
        {
            try
            {
                // Both SHGetFileInfo calls fill this one struct; the second call overwrites hIcon
                // after the small icon has been read.
                SHFILEINFO _SHFILEINFO = new SHFILEINFO();
                FileInfo _FileInfo;
                // Despite its name this is the cache key. It ends up as an extension, a full path
                // or one of the fixed key strings.
                string _FileExt = "";
                if (FileName != "")
                {
                    _FileInfo = new FileInfo(FileName);
                    // Extension is the text from the last dot, including the dot, so "C:\a\b.TXT"
                    // gives ".TXT". ImageList keys compare without regard to case, so that file
                    // shares the ".txt" entry.
                    _FileExt = _FileInfo.Extension;

                    // No extension means an existing folder, a drive root, or a name without a dot
                    // such as "C:\README". A folder whose name has a dot never reaches this test
                    // and is keyed by that extension, like a file.
                    if (_FileExt == "")
                    {
                        if (Directory.Exists(FileName))
                        {
                            DirectoryInfo _DirInfo = new DirectoryInfo(FileName);
                            // A directory with a null Parent is a drive root such as "C:\". Every
                            // other folder shares the first key.
                            if (_DirInfo.Parent != null)
                                _FileExt = "5EEB255733234c4dBECF9A128E896A1E";
                            //参数SHGFI_USEFILEATTRIBUTES的作用:不检查指定的文件是否存在，根据文件名及附加属性(dwFileAttributes)返回文件信息。
                            //此标志不能与SHGFI_ATTRIBUTES标志一起使用
                            else
                                _FileExt = "45EB255733234c4dBECF9A128E896A1E";
                        }
                        else
                            _FileExt = "F9EB930C78D2477c80A51945D505E9C4";
                    }
                    else if (_FileExt.Equals(".exe", StringComparison.InvariantCultureIgnoreCase) |
                             _FileExt.Equals(".lnk", StringComparison.InvariantCultureIgnoreCase))
                        _FileExt = _FileInfo.FullName;
                }
                else
                    _FileExt = "F9EB930C78D2477c80A51945D505E9C4";
                // On a hit the shell is not called, so each key costs two shell calls only the
                // first time it is seen.
                if (_smallImageList.Images.ContainsKey(_FileExt))
                {
                    return (_smallImageList.Images.IndexOfKey(_FileExt));
                }

                //---
                if (_FileExt == "5EEB255733234c4dBECF9A128E896A1E" || Path.IsPathRooted(_FileExt) && File.Exists(_FileExt))
                    SHGetFileInfo(FileName, 0, ref _SHFILEINFO, (uint)Marshal.SizeOf(_SHFILEINFO), (SHGFI_ICON | SHGFI_SMALLICON));
                else
                    SHGetFileInfo(FileName, 0, ref _SHFILEINFO, (uint)Marshal.SizeOf(_SHFILEINFO), (SHGFI_ICON | SHGFI_SMALLICON | SHGFI_USEFILEATTRIBUTES));
                // Subfolders and existing .exe and .lnk files are queried without
                // SHGFI_USEFILEATTRIBUTES so the shell reads the real folder or file. Every other
                // key is answered from the name alone, whether or not the file exists.
                Icon _SmallIcon = Icon.FromHandle(_SHFILEINFO.hIcon);
                // Stored under the key, so later calls find it through ContainsKey.
                _smallImageList.Images.Add(_FileExt, _SmallIcon);
                //---
                if (_FileExt == "5EEB255733234c4dBECF9A128E896A1E" || Path.IsPathRooted(_FileExt) && File.Exists(_FileExt))
                    SHGetFileInfo(FileName, 0, ref _SHFILEINFO, (uint)Marshal.SizeOf(_SHFILEINFO), SHGFI_ICON);
                else
                    SHGetFileInfo(FileName, 0, ref _SHFILEINFO, (uint)Marshal.SizeOf(_SHFILEINFO), SHGFI_ICON | SHGFI_LARGEICON | SHGFI_USEFILEATTRIBUTES);
                Icon _LargeIcon = Icon.FromHandle(_SHFILEINFO.hIcon);
                // The new pair is last in both lists, so Count - 1 below is its index.
                _largeImageList.Images.Add(_FileExt, _LargeIcon);
                //----
                return (_smallImageList.Images.Count - 1);
            }
            catch (StackOverflowException ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Same keying as the single-argument overload, except that drive roots get a separate key
        /// for each drive type, so each drive type keeps its own icon.
        /// </summary>
        public int GetIconIndex(string FileName, System.IO.DriveType driveType)
        {
            SHFILEINFO _SHFILEINFO = new SHFILEINFO();
            FileInfo _FileInfo;
            string _FileExt = "";
            if (FileName != "")
            {
                _FileInfo = new FileInfo(FileName);
                _FileExt = _FileInfo.Extension;
                if (_FileExt == "")
                {
                    //Directory.Exists判断是否为现有目录
                    if (Directory.Exists(FileName))
                    {
                        DirectoryInfo _DirInfo = new DirectoryInfo(FileName);
                        // Drive roots are split by type. Fixed, removable and CD-ROM drives have
                        // fixed keys. Any other type gets the enum name followed by the suffix the
                        // other drive keys use, so a network drive's key starts with "Network".
                        if (_DirInfo.Parent != null)
                            _FileExt = "5EEB255733234c4dBECF9A128E896A1E";
                        else if (driveType == System.IO.DriveType.Fixed)
                            _FileExt = "45EB255733234c4dBECF9A128E896A1E";
                        else if (driveType == System.IO.DriveType.Removable)
                            _FileExt = "46EB255733234c4dBECF9A128E896A1E";
                        else if (driveType == System.IO.DriveType.CDRom)
                            _FileExt = "47EB255733234c4dBECF9A128E896A1E";
                        else
                            _FileExt = driveType + "EB255733234c4dBECF9A128E896A1E";
                    }
                    else
                        _FileExt = "F9EB930C78D2477c80A51945D505E9C4";
                }
                else if (_FileExt.Equals(".exe", StringComparison.InvariantCultureIgnoreCase) |
                         _FileExt.Equals(".lnk", StringComparison.InvariantCultureIgnoreCase))
                    _FileExt = _FileInfo.FullName;
            }
            else
                _FileExt = "F9EB930C78D2477c80A51945D505E9C4";
            if (_smallImageList.Images.ContainsKey(_FileExt))
            {
                return (_smallImageList.Images.IndexOfKey(_FileExt));
            }
            //---
            if (_FileExt == "5EEB255733234c4dBECF9A128E896A1E" || Path.IsPathRooted(_FileExt) && File.Exists(_FileExt))
                SHGetFileInfo(FileName, 0, ref _SHFILEINFO, (uint)Marshal.SizeOf(_SHFILEINFO), (SHGFI_ICON | SHGFI_SMALLICON));
            else
                SHGetFileInfo(FileName, 0, ref _SHFILEINFO, (uint)Marshal.SizeOf(_SHFILEINFO), (SHGFI_ICON | SHGFI_SMALLICON | SHGFI_USEFILEATTRIBUTES));
            Icon _SmallIcon;
            // Icon.FromHandle throws ArgumentException when hIcon is zero, which is what the shell
            // returns when it finds no icon. That exception is rethrown with the path and keeps
            // the original as its inner exception.
            try
            {
                _SmallIcon = Icon.FromHandle(_SHFILEINFO.hIcon);//<=======异常
            }
            catch (System.ArgumentException ex)
            {
                throw new System.ArgumentException(String.Format("File \"{0}\" doesn not exist!", FileName), ex);
            }

            // This runs only after the small icon converted, so a path with no icon leaves both
            // lists unchanged.
            _smallImageList.Images.Add(_FileExt, _SmallIcon);
            //---
            if (_FileExt == "5EEB255733234c4dBECF9A128E896A1E" || Path.IsPathRooted(_FileExt) && File.Exists(_FileExt))
                SHGetFileInfo(FileName, 0, ref _SHFILEINFO, (uint)Marshal.SizeOf(_SHFILEINFO), SHGFI_ICON);
            else
                SHGetFileInfo(FileName, 0, ref _SHFILEINFO, (uint)Marshal.SizeOf(_SHFILEINFO), SHGFI_ICON | SHGFI_LARGEICON | SHGFI_USEFILEATTRIBUTES);
            Icon _LargeIcon = Icon.FromHandle(_SHFILEINFO.hIcon);
            // Both lists have now grown by one, and the new pair's index is Count - 1.
            _largeImageList.Images.Add(_FileExt, _LargeIcon);
            //----
            return (_smallImageList.Images.Count - 1);
        }
        #endregion
    }
}
