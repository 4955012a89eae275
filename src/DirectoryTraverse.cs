/*
 * Collects files from a directory tree and opens File Explorer at a chosen file. TraverseDirectory
 * reads every folder level eagerly by recursing into each subfolder before it returns, while its
 * extension filter runs lazily. OpenExplorerToFile resolves the absolute path and passes it on to
 * SelectInFileExplorer.
 */
using System;
using System.IO;

using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;

namespace PickMe2021
{
    internal static partial class DirectoryTraverse
    {
        [DllImport("shell32.dll", ExactSpelling = true)]
        public static extern void ILFree(IntPtr pidlList);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        public static extern IntPtr ILCreateFromPathW(string pszPath);

        [DllImport("shell32.dll", ExactSpelling = true)]
        public static extern int SHOpenFolderAndSelectItems(IntPtr pidlList, uint cild, IntPtr children, uint dwFlags);


        public static IEnumerable<FileInfo> TraverseDirectory(DirectoryInfo dir, IEnumerable<string> allowedExtensions = null)
        {
            IEnumerable<FileInfo> fileInfos = dir.GetFiles();
            var folders = dir.GetDirectories();

            if(allowedExtensions != null)
                fileInfos = fileInfos.Where(x => allowedExtensions.Contains(x.Extension.ToLower()));

            foreach (var folder in folders)
            { 
                // Each subfolder's files come after this folder's own files, so the result is
                // depth-first.
                fileInfos = fileInfos.Concat(TraverseDirectory(folder, allowedExtensions));
            }
            return fileInfos;
        }

        public static void OpenExplorerToFile(FileInfo fileToOpen)
        {
            SelectInFileExplorer(Path.GetFullPath(fileToOpen.FullName));
        }
    }
}
