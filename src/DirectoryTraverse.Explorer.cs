using System;

namespace PickMe2021
{
    internal static partial class DirectoryTraverse
    {
        /// <summary>
        /// Opens the file explorer on the folder of the file at fullPath, with that file selected.
        /// </summary>
        private static void SelectInFileExplorer(string fullPath)
        {
            IntPtr pidlList = ILCreateFromPathW(fullPath);
            SHOpenFolderAndSelectItems(pidlList, 0, IntPtr.Zero, 0);
            ILFree(pidlList);
        }
    }
}
