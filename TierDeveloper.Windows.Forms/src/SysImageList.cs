// TierDeveloper
namespace TierDeveloper.Windows.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Image list of file and folder icons at one size. IconIndex adds the icon a file shows in the
    /// shell the first time its kind is asked for (one icon per extension, one for folders) and
    /// returns its index.
    /// </summary>
    public class SysImageList : IDisposable
    {
        private readonly ImageList _imageList = new ImageList();
        private readonly Dictionary<string, int> _indexes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private readonly SysImageListSize _size;

        public SysImageList(SysImageListSize size)
        {
            _size = size;
            int side = size == SysImageListSize.smallIcons ? 16 : size == SysImageListSize.largeIcons ? 32 : 48;
            _imageList.ImageSize = new Size(side, side);
            _imageList.ColorDepth = ColorDepth.Depth32Bit;
        }

        public SysImageListSize ImageListSize
        {
            get { return _size; }
        }

        public ImageList ImageList
        {
            get { return _imageList; }
        }

        /// <summary>
        /// Index of the icon for the file or folder; forceLoadFromDisk reads the file's own
        /// associated icon rather than one cached for its extension.
        /// </summary>
        public int IconIndex(string fileName, bool forceLoadFromDisk)
        {
            bool isFolder = Directory.Exists(fileName);
            string key = isFolder ? "<folder>" : forceLoadFromDisk ? fileName : Path.GetExtension(fileName);
            int index;
            if (_indexes.TryGetValue(key, out index))
                return index;

            Icon icon = null;
            try
            {
                icon = isFolder ? IconReader.GetFolderIcon(IconReader.IconSize.Large, IconReader.FolderType.Closed)
                                : Icon.ExtractAssociatedIcon(fileName);
            }
            catch
            {
            }
            if (icon == null)
                icon = SystemIcons.Application;
            _imageList.Images.Add(icon);
            index = _imageList.Images.Count - 1;
            _indexes.Add(key, index);
            return index;
        }

        public void Dispose()
        {
            _imageList.Dispose();
        }
    }

    /// <summary>
    /// Hands a SysImageList to a list view.
    /// </summary>
    public static class SysImageListHelper
    {
        /// <summary>
        /// Makes the list view show the icons: as state images when forStateImages, otherwise as
        /// its small or large images by the list's size.
        /// </summary>
        public static void SetListViewImageList(ListView listView, SysImageList sysImageList, bool forStateImages)
        {
            if (forStateImages)
                listView.StateImageList = sysImageList.ImageList;
            else if (sysImageList.ImageListSize == SysImageListSize.smallIcons)
                listView.SmallImageList = sysImageList.ImageList;
            else
                listView.LargeImageList = sysImageList.ImageList;
        }
    }

    /// <summary>
    /// Folder icons, closed or open, at small (16) or large (32) size.
    /// </summary>
    public static class IconReader
    {
        public enum IconSize
        {
            Large = 0,
            Small = 1
        }

        public enum FolderType
        {
            Open = 0,
            Closed = 1
        }

        public static Icon GetFolderIcon(IconSize size, FolderType folderType)
        {
            int side = size == IconSize.Small ? 16 : 32;
            using (Bitmap bmp = new Bitmap(side, side))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.Transparent);
                    int h = side * 3 / 4, top = side - h - 1;
                    g.FillRectangle(Brushes.Goldenrod, 1, top, side / 2, 3);
                    if (folderType == FolderType.Open)
                        g.FillPolygon(Brushes.Gold, new Point[] { new Point(1, side - 2), new Point(side / 4, top + 3), new Point(side - 1, top + 3), new Point(side - side / 4, side - 2) });
                    else
                        g.FillRectangle(Brushes.Gold, 1, top + 2, side - 3, h - 1);
                    g.DrawRectangle(Pens.DarkGoldenrod, 1, top + 2, side - 3, h - 1);
                }
                return Icon.FromHandle(bmp.GetHicon());
            }
        }
    }
}
