/*
 * Static helpers for the updater: closing processes by name, hashing files, creating folders,
 * comparing disk space, looking up localized text and running a bundled word-pack updater, plus
 * types for window states and file records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Linq;

namespace DrareNex
{
    public class Update
    {
        public static void KillProcess(string processName)
        {
            // Names are compared exactly and case-sensitively, and a process name carries no .exe
            // extension; the loop ends only once no process of that name remains, checking again
            // every two seconds.
            while (Process.GetProcesses().Any(proc => Equals(proc.ProcessName, processName)))
            {
                var processes = Process.GetProcesses().Where(proc => Equals(proc.ProcessName, processName));
                foreach (var item in processes)
                {
                    try
                    {
                        item.Kill();
                    }
                    catch (InvalidOperationException)
                    {
                        // It exited on its own since the list was taken.
                    }
                }
                Thread.Sleep(2000);
            }
        }

        public static string GetFileMd5(string fileName)
        {
            // A missing file or any read failure yields an empty string instead of an exception.
            if (!File.Exists(fileName)) return "";
            FileStream fs = null;
            try
            {
                fs = new FileStream(fileName.Replace("\"", ""), FileMode.Open, FileAccess.Read);
                byte[] hash = new MD5CryptoServiceProvider().ComputeHash(fs);
                // BitConverter gives uppercase pairs such as "0A-FF", so removing the dashes
                // leaves a 32-character uppercase hex digest.
                return BitConverter.ToString(hash).Replace("-", "");
            }
            catch (Exception)
            {
                return "";
            }
            finally
            {
                if (fs != null) fs.Close();
            }
        }

        /// <summary>
        /// Returns the path whether it was just created or already existed, and an empty string if
        /// creating it fails.
        /// </summary>
        public static string CreateFolder(string folderPath)
        {
            try
            {
                if (!Directory.Exists(folderPath))  //创建文件夹
                {
                    Directory.CreateDirectory(folderPath);
                }
                return folderPath;
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }

        public static double GetNeedSpaceInKb()
        {
            var arrDirs = new List<string>();
            var arrFiles = new List<string>();

            GetFileList(AppDomain.CurrentDomain.BaseDirectory, arrDirs, arrFiles);
            // Sums every file under the application folder in kilobytes and then doubles the
            // total; for example, files totalling 5,120 bytes give 5 KB and a result of 10.
            var spaceInKb =
                arrFiles.Where(File.Exists).Aggregate(0.0, (current, file) => current + new FileInfo(file).Length/1024.0);

            return spaceInKb*2;
        }

        public static double GetFreeSpaceInKb()
        {
            var drive = new DriveInfo(AppDomain.CurrentDomain.BaseDirectory);
            // The free bytes available to the current user on that drive, divided by 1024.
            return (double) drive.AvailableFreeSpace/1024;
        }

        public static string GetLan(string key)
        {
            // The key must name an existing application resource, since the lookup result is
            // turned into text directly.
            return Application.Current.TryFindResource(key).ToString();
        }

        /// <summary>
        /// Walks the tree depth-first, adding each folder's files before descending into its
        /// subfolders; errors from the directory calls pass to the caller.
        /// </summary>
        private static void GetFileList(string filePath, IList arrDirs, IList arrFiles)
        {
            if (arrFiles == null)
                throw new ArgumentNullException("arrFiles");

            if (String.IsNullOrEmpty(filePath))
                return;

            var files = Directory.GetFiles(filePath);
            var dirs = Directory.GetDirectories(filePath);

            foreach (var file in files)
            {
                arrFiles.Add(file);
            }

            foreach (var dir in dirs)
            {
                arrDirs.Add(dir);
            }

            if (dirs.Length <= 0) return;

            foreach (var dir in dirs)
            {
                GetFileList(dir, arrDirs, arrFiles);
            }
        }

        public static void EasiNoteChineseWordUpdate()
        {
            var chineseWordPack = System.Windows.Forms.Application.StartupPath + @"\Main\ResourceBank\ChineseWords\ChineseWords.pack";
            var updater = System.Windows.Forms.Application.StartupPath + @"\Main\ResourceBank\ChineseWords\ChineseWordsUpdater.exe";
            // Runs only when both the word pack and its updater exist under the Main folder, and
            // blocks until the hidden updater exits.
            if (!File.Exists(chineseWordPack) || !File.Exists(updater)) return;

            using(var process = new Process())
            {
                process.StartInfo.FileName = updater;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.Start();
                process.WaitForExit();
            }
        }
    }

    public enum UpdateWindowType
    {
        IsNewest,
        BeingUpdate,
        UpdateComplete,
        UpdateFailed,
    }

    public struct UpdateFile
    {
        public string Name;
        public string Md5;
        public string Uripath;
        public string Locpath;
    }
}
