/*
 * Runs the updater in two starts. The first start compares the version in the server's Release.txt
 * with the installed program and, when the server's is newer, starts the updater exe again
 * elevated with "Restart" added to its arguments. The second start downloads the FileInfo.xml
 * manifest, lists entries whose local file is missing or has another md5, backs them up, swaps in
 * a newer updater when one is listed, and downloads the rest. A BackgroundWorker runs these
 * checks; on completion the user is asked, and an STA thread then copies the downloads over the
 * program, writes the registry version and runs an after-update batch. Failures go through
 * ShowUpdateFailWindow, which logs, reports and closes the window; once files have been replaced,
 * StartRestore copies their backups back. With "AutoStart" as the first argument, progress and
 * result windows stay hidden until a named-pipe message or the install step turns that mode off.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using Microsoft.Win32;
using DrareNex.Params_;

namespace DrareNex
{
    public partial class MainWindow
    {
        /// <summary>
        /// True only when the first start argument is exactly "AutoStart"; while it is set,
        /// ShowUpdateInfoWindow and ShowUpdateProgressWindow show nothing.
        /// </summary>
        private bool _isAutoUpdate;

        /// <summary>
        /// The start arguments rejoined with ";" after each piece, e.g. "AutoStart;zh-CN;". They
        /// are passed on when the updater restarts itself, and the "Restart" they then carry tells
        /// DoWork that the elevated start is running.
        /// </summary>
        private readonly string _startArgs;

        private readonly Params _params;

        private readonly WebClient _webClient;

        /// <summary>
        /// Files already copied over the program. StartRestore restores only these, so it has
        /// nothing to do before ReplaceApplicationFile runs.
        /// </summary>
        private readonly List<UpdateFile> _updatedFiles;

        /// <summary>
        /// Manifest entries whose local file is missing or differs in md5. CreateNeedUpdateList
        /// fills it, and every later step reads it, including the progress count.
        /// </summary>
        private readonly List<UpdateFile> _needUpdateFiles;

        /// <summary>
        /// Built from the updater exe's name; a message on it brings the progress window into view
        /// and ends silent mode.
        /// </summary>
        private readonly NamedPipeServer _namedPipeServer;

        /// <summary>
        /// CloseBeingUpdateWindow sets this to null, after which progress calls and pipe messages
        /// are ignored until RunWorkerCompleted creates a new one.
        /// </summary>
        private UpdateInfoWindow _beingUpdateWin;

        /// <summary>
        /// The names match the files under Resource/Language, except zhCHS and zhCHT, which map to
        /// zh-CHS.xaml and zh-CHT.xaml.
        /// </summary>
        private enum LanguageType
        {
            ar,
            cs,
            en,
            es,
            et,
            fi,
            fr,
            hr,
            it,
            ko,
            nl,
            pl,
            pt,
            ru,
            sk,
            sr,
            tr,
            uk,
            zhCHS,
            zhCHT,
        }

        public MainWindow(IList<string> args)
        {
            InitializeComponent();
            _params = new CyriDexParams();
            /////////////////////////
            _startArgs = ApplyStartArgs(args);
            /////////////////////////
            _webClient = new WebClient();
            _updatedFiles = new List<UpdateFile>();
            _needUpdateFiles = new List<UpdateFile>();
            // Created here so StartUpdate can show it modally at once while the worker reports
            // progress into it.
            _beingUpdateWin = new UpdateInfoWindow(UpdateWindowType.BeingUpdate, "");
            /////////////////////////       
            _namedPipeServer = new NamedPipeServer(_params.Name.UpdateExe);
            /////////////////////////
            Loaded += MainWindow_Loaded;
            Closing += MainWindow_Closing;
            // The button runs the whole check again from the start.
            UpdateButton.Click += (s, e) => { StartUpdate(); };
            MouseLeftButtonDown += (s, e) => DragMove();
            // Copies back whatever this run has already replaced.
            RestoreButton.Click += (s, e) => { StartRestore(); };
            /////////////////////////
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (_namedPipeServer != null)
            {
                // Dispatcher.Invoke keeps the window work on the UI thread, whichever thread
                // raises the event.
                _namedPipeServer.MessageReceived += (s, args) => Dispatcher.Invoke(new Action(() =>
                {
                    _isAutoUpdate = false;
                    // Nothing is done once the progress window has been closed or is already on
                    // screen; ShowDialog blocks this handler until the window closes.
                    if ((_beingUpdateWin == null) || _beingUpdateWin.IsVisible) return;
                    _beingUpdateWin.Visibility = Visibility.Visible;
                    _beingUpdateWin.TaskbarIcon.Visible = false;
                    _beingUpdateWin.IsHide = false;
                    _beingUpdateWin.ShowDialog();
                }));
                _namedPipeServer.Run();
            }
            /////////////////////////
            StartUpdate();
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            if (_namedPipeServer != null) _namedPipeServer.Stop();
            // Closing the window ends the whole application, so every path that calls Close also
            // stops the pipe server and ends the process.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Only args[0] is read, split on ';', space, ',', '.' and '/'. Piece 0 sets silent mode
        /// and piece 1 picks the language. Example: "AutoStart;zh-CN" gives the pieces "AutoStart"
        /// and "zh-CN", turns silent mode on, loads the Simplified Chinese dictionary and returns
        /// "AutoStart;zh-CN;". With no arguments it returns "" and uses the UI culture.
        /// </summary>
        private string ApplyStartArgs(IList<string> args)
        {
            var totalArgs = "";
            string argLang = "";
            if ((args != null) && args.Any())
            {
                var arr = args[0].Split(new[] { ";", " ", ",", ".", "/" }, StringSplitOptions.None);
                for (int i = 0; i < arr.Count(); i++)
                {
                    totalArgs += arr[i] + ";";
                    switch (i)
                    {
                        case 0:
                            _isAutoUpdate = arr[i] == "AutoStart";
                            break;
                        case 1:
                            argLang=arr[i];
                            break;
                    }
                }
            }
            // Replaces the first merged dictionary, so the application's resources must already
            // hold at least one; any others are kept.
            Application.Current.Resources.MergedDictionaries[0] = GetDictionaryByKey(argLang);
            return totalArgs;
        }

        /// <summary>
        /// The worker starts before the modal window opens, because ShowDialog does not return
        /// until that window closes. In silent mode nothing is shown and the method returns at
        /// once.
        /// </summary>
        public void StartUpdate()
        {
            /////////////////////////
            var updateWorker = new BackgroundWorker();
            updateWorker.DoWork += updateWorker_DoWork;
            updateWorker.RunWorkerCompleted += updateWorker_RunWorkerCompleted;
            updateWorker.RunWorkerAsync();
            /////////////////////////
            if (!_isAutoUpdate) _beingUpdateWin.ShowDialog();
        }

        /// <summary>
        /// Each replaced file's backup is copied from BackupFolder back to the same relative place;
        /// a file with no backup, such as one new in this version, is left as it is. The first
        /// IOException stops the loop and reports the file it was on.
        /// </summary>
        private void StartRestore()
        {
            string fileName = "";
            try
            {
                foreach (UpdateFile updatedFile in _updatedFiles)
                {
                    fileName = updatedFile.Name;
                    var backupFullPath = _params.Path.BackupFolder + updatedFile.Locpath + updatedFile.Name;
                    var desktopFullPath = AppDomain.CurrentDomain.BaseDirectory + updatedFile.Locpath + updatedFile.Name;
                    if (File.Exists(backupFullPath)) File.Copy(backupFullPath, desktopFullPath, true);
                }
            }
            catch (IOException ex)
            {
                ShowUpdateFailWindow(string.Format(Update.GetLan("log_Restore"), fileName), ex);
            }
        }

        #region ShowWindow

        /// <summary>
        /// Invoke waits for the dialog, so a worker thread calling this stays blocked until the
        /// user closes it. The progress window is closed even in silent mode.
        /// </summary>
        private void ShowUpdateInfoWindow(UpdateWindowType windowType, string content)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                CloseBeingUpdateWindow();
                if (_isAutoUpdate) return;
                var win = new UpdateInfoWindow(windowType, content);
                win.ShowDialog();
            }));
        }

        /// <summary>
        /// Always returns false, so callers can end with return ShowUpdateFailWindow(...) to report
        /// failure. It logs, shows the failure (skipped in silent mode), then closes the window,
        /// which shuts the application down.
        /// </summary>
        private bool ShowUpdateFailWindow(string content, Exception ex, bool needWriteLog = true)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (needWriteLog) WriteLog(content, ex);
                ShowUpdateInfoWindow(UpdateWindowType.UpdateFailed, content);
                Close();
            }));
            return false;
        }

        /// <summary>
        /// progress is the index of the file about to be downloaded, out of _needUpdateFiles.Count.
        /// The window is opened modally only when it is not already visible, not marked IsHide and
        /// not in silent mode.
        /// </summary>
        private void ShowUpdateProgressWindow(int progress)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                if (_beingUpdateWin == null) return;
                _beingUpdateWin.SetProgress(progress, _needUpdateFiles.Count);
                if (_beingUpdateWin.IsVisible || _isAutoUpdate || _beingUpdateWin.IsHide) return;
                _beingUpdateWin.ShowDialog();
            }));
        }

        /// <summary>
        /// Setting the field to null makes later progress calls and pipe messages do nothing.
        /// </summary>
        private void CloseBeingUpdateWindow()
        {
            Dispatcher.Invoke((new Action(() =>
            {
                if (_beingUpdateWin == null) return;
                _beingUpdateWin.Close();
                _beingUpdateWin.TaskbarIcon.Visible = false;
                _beingUpdateWin = null;
            })));
        }

        #endregion

        /// <summary>
        /// Appends one entry (time, message, exception and a dash rule) to UpdateLog.txt beside the
        /// updater. A log whose creation day, cut to midnight by .Date, lies 30 or more days back
        /// is deleted first: one created at 15:00 thirty days ago gives Days = 30 and is removed. A
        /// failed delete is written into the entry instead of being thrown.
        /// </summary>
        private static void WriteLog(string content, Exception ex)
        {
            var sb = new StringBuilder();
            {
                sb.AppendLine();
                sb.AppendLine(DateTime.Now + "    " + content);
                if (ex != null) sb.AppendLine(ex.ToString());
                sb.AppendLine("----------------------------------------");
            }
            var logPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateLog.txt");
            if (File.Exists(logPath))
            {
                try
                {
                    var creationDate = File.GetCreationTime(logPath).Date;
                    if (DateTime.Now.Subtract(creationDate).Days >= 30) File.Delete(logPath);
                }
                catch (IOException ioException)
                {
                    sb.AppendLine(ioException.ToString());
                }
            }
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(logPath, true);
                sw.Write(sb);
            }
            finally
            {
                if (sw != null) sw.Close();
            }
        }

        /// <summary>
        /// Builds a dictionary for every LanguageType, then matches lan case-insensitively. An
        /// empty lan falls back to the UI culture's parent name, and zh-CN and zh-TW map to the
        /// Simplified and Traditional files. Example: "FR" gives fr.xaml, while "de" fails to parse
        /// and gives en.xaml.
        /// </summary>
        private static ResourceDictionary GetDictionaryByKey(string lan)
        {
            var dictionaryDic = new Dictionary<LanguageType, ResourceDictionary>();
            foreach (var languageType in (LanguageType[])Enum.GetValues(typeof(LanguageType)))
            {
                switch (languageType)
                {
                    case LanguageType.zhCHS:
                        dictionaryDic.Add(languageType, new ResourceDictionary { Source = new Uri("Resource/Language/zh-CHS.xaml", UriKind.RelativeOrAbsolute) });
                        break;
                    case LanguageType.zhCHT:
                        dictionaryDic.Add(languageType, new ResourceDictionary { Source = new Uri("Resource/Language/zh-CHT.xaml", UriKind.RelativeOrAbsolute) });
                        break;
                    default:
                        dictionaryDic.Add(languageType, new ResourceDictionary { Source = new Uri("Resource/Language/" + languageType + ".xaml", UriKind.RelativeOrAbsolute) });
                        break;
                }
            }
            if (string.IsNullOrEmpty(lan)) lan = System.Threading.Thread.CurrentThread.CurrentUICulture.Parent.Name;
            if (lan == "zh-CHS" || lan == "zh-CN")
                lan = LanguageType.zhCHS.ToString();
            if (lan == "zh-CHT" || lan == "zh-TW")
                lan = LanguageType.zhCHT.ToString();
            LanguageType matchedType;
            // Enum.TryParse also accepts numbers: "3" gives es, and "99" parses to a value with no
            // entry, which the ContainsKey check sends to en.
            if (!Enum.TryParse(lan, true, out matchedType)) matchedType = LanguageType.en;
            return !dictionaryDic.ContainsKey(matchedType) ? dictionaryDic[LanguageType.en] : dictionaryDic[matchedType];
        }


        #region updateWorker_DoWork

        /// <summary>
        /// Runs on the worker thread. On the first start it only checks the version; a newer
        /// release makes it restart elevated with "Restart" added, and then it ends. The elevated
        /// start checks disk space, creates the backup and download folders, downloads the manifest
        /// and runs ReadyForUpdate, whose result goes to RunWorkerCompleted.
        /// </summary>
        private void updateWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (_params is EasiNoteParams) Update.EasiNoteChineseWordUpdate();
                // No newer release, or a failed check, counts as up to date: the IsNewest window
                // is shown (skipped in silent mode) and the window closes.
                if (!NeedUpdate())
                {
                    ShowUpdateInfoWindow(UpdateWindowType.IsNewest, "");
                    Dispatcher.Invoke(new Action(Close));
                    return;
                }
                else if (!_startArgs.Contains("Restart"))
                {
                    // Ends this start's work; the elevated copy repeats the version check and then
                    // carries on below.
                    RestartSelfAsAdmin(_startArgs + "Restart");
                    return;
                }
                if (Update.GetFreeSpaceInKb() < Update.GetNeedSpaceInKb())
                {
                    ShowUpdateFailWindow(Update.GetLan("log_DiskSpace"), null, false);
                    return;
                }
                Update.CreateFolder(_params.Path.BackupFolder);
                Update.CreateFolder(_params.Path.DownLoadFolder);
                if (!Directory.Exists(_params.Path.BackupFolder) || !Directory.Exists(_params.Path.DownLoadFolder))
                {
                    ShowUpdateFailWindow(Update.GetLan("log_CreateFolder"), new DirectoryNotFoundException(), true);
                    return;
                }
                try
                {
                    var addr = _params.Path.RemoteServer + _params.Path.RemoteFolder + _params.Name.FileInfo;
                    _webClient.DownloadFile(addr, _params.Path.FileInfo);
                }
                catch (Exception ex)
                {
                    ShowUpdateFailWindow(string.Format(Update.GetLan("log_Download"), _params.Name.FileInfo), ex, true);
                    return;
                }
                // Exceptions from here, including those ReadyForUpdate raises for a failed step,
                // reach the outer catch, which restores and reports.
                e.Result = ReadyForUpdate();
            }
            catch (Exception ex)
            {
                // Files are replaced only in UpdateApplicationFiles, so at this stage
                // _updatedFiles is empty unless an earlier install ran in this process.
                StartRestore();
                ShowUpdateFailWindow("", ex, true);
            }
        }

        private bool NeedUpdate()
        {
            try
            {
                var allAddrRemote = _params.Path.RemoteServer + _params.Path.RemoteFolder + _params.Name.ReleaseTxt;
                _webClient.DownloadFile(allAddrRemote, _params.Path.ReleaseTxt);
                var arr = File.ReadAllLines(_params.Path.ReleaseTxt);
                if (string.IsNullOrEmpty(arr.Last())) return false;
                var remoteVersion = new Version(arr.Last());
                var localVersion = new Version(_params.MainExeVersion);
                return remoteVersion.CompareTo(localVersion) > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs on the UI thread after DoWork. Only a Result of boxed true, meaning all downloads
        /// were checked, goes on; false, null or a window already closed ends here.
        /// </summary>
        private void updateWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            CloseBeingUpdateWindow();
            if (!Equals(e.Result, true)) return;
            var exeName = _params.Name.MainProcessName;
            // Installing needs a running process named MainProcessName. Without one the window
            // closes and the downloads stay in DownLoadFolder, where the md5 check lets a later
            // run reuse them.
            if (!Process.GetProcesses().Any(proc => Equals(proc.ProcessName, exeName)))
            {
                Close();
                return;
            }
            var promptWin = new UpdatePrompt();
            promptWin.ShowDialog();
            // Only an explicit yes goes on; a prompt closed without an answer leaves DialogResult
            // null and ends the run.
            if (!(promptWin.DialogResult == true))
            {
                Close();
                return;
            }
            _beingUpdateWin = new UpdateInfoWindow(UpdateWindowType.BeingUpdate, "");
            _beingUpdateWin.Show();
            var updateWork = new Thread(UpdateApplicationFiles);
            updateWork.SetApartmentState(ApartmentState.STA);
            // A background thread, so closing the window does not wait for it.
            updateWork.IsBackground = true;
            updateWork.Start();
        }

        /// <summary>
        /// Each false from the list, backup or download step becomes an exception, so DoWork's
        /// catch restores and reports; those steps have already reported once. A false from
        /// UpdateUpdateSelf means the updater restarted itself or failed, and the run simply ends
        /// with no install.
        /// </summary>
        private bool ReadyForUpdate()
        {
            if (!CreateNeedUpdateList()) throw new Exception("CreateNeedUpdateList()");
            if (!BackupNeedUpdateList()) throw new Exception("BackupNeedUpdateList()");
            if (!UpdateUpdateSelf()) return false;
            if (!DownLoadFiles()) throw new Exception("DownLoadFiles()");
            return true;
        }

        /// <summary>
        /// The local path is BaseDirectory followed directly by locpath and name, e.g. "\plugins\"
        /// and "a.dll". The md5 text is compared exactly, so Update.GetFileMd5 must produce the
        /// manifest's form (uppercase hex, no dashes) or every file counts as changed. Only
        /// IOException is reported here; a missing element throws on to DoWork.
        /// </summary>
        private bool CreateNeedUpdateList()
        {
            try
            {
                var xElements = XElement.Load(_params.Path.FileInfo).Elements("file");
                var collections = from element in xElements select new { name = element.Element("name").Value, md5 = element.Element("md5").Value, uripath = element.Element("uripath").Value, locpath = element.Element("locpath").Value };
                _needUpdateFiles.AddRange(from file in collections
                                          let filename = AppDomain.CurrentDomain.BaseDirectory + file.locpath + file.name
                                          let newfile = new UpdateFile { Md5 = file.md5, Name = file.name, Uripath = file.uripath, Locpath = file.locpath }
                                          where !File.Exists(filename) || Update.GetFileMd5(filename) != file.md5
                                          select newfile);
            }
            catch (IOException exception)
            {
                return ShowUpdateFailWindow(String.Format(Update.GetLan("log_ReadFile"), _params.Name.FileInfo), exception, true);
            }
            return true;
        }

        private bool BackupNeedUpdateList()
        {
            try
            {
                // The backup folder is emptied first, so it holds only this run's copies, which
                // StartRestore later reads.
                if (Directory.Exists(_params.Path.BackupFolder)) Directory.Delete(_params.Path.BackupFolder, true);     // CreateFolderForce
                if (!Directory.Exists(Update.CreateFolder(_params.Path.BackupFolder)))
                    ShowUpdateFailWindow(Update.GetLan("log_CreateFolder"), new DirectoryNotFoundException(), true);
            }
            catch (Exception exception)
            {
                return ShowUpdateFailWindow(String.Format(Update.GetLan("log_BackupFile"), _params.Path.BackupFolder), exception, true);
            }
            var name = "";
            try
            {
                foreach (var needUpdateFile in _needUpdateFiles)
                {
                    name = needUpdateFile.Name;
                    var appPath = AppDomain.CurrentDomain.BaseDirectory + needUpdateFile.Locpath + needUpdateFile.Name;
                    var bakPath = Update.CreateFolder(_params.Path.BackupFolder + needUpdateFile.Locpath) + needUpdateFile.Name;
                    // A file not yet on disk has nothing to back up, and StartRestore skips it
                    // too.
                    if (File.Exists(appPath)) File.Copy(appPath, bakPath, true);
                }
            }
            catch (Exception exception)
            {
                return ShowUpdateFailWindow(String.Format(Update.GetLan("log_BackupFile"), name), exception, true);
            }
            return true;
        }

        /// <summary>
        /// Handles the updater's own exe before the other downloads. With no manifest entry for it,
        /// the default UpdateFile has empty fields and nothing happens. Otherwise the download is
        /// fetched until its md5 matches. If the new file version is higher, the running exe is
        /// renamed to OldUpdateExe, the new one takes its name, and the new updater starts with the
        /// same arguments while this one closes and returns false.
        /// </summary>
        private bool UpdateUpdateSelf()
        {
            UpdateFile updateUpdateFile = new UpdateFile();
            foreach (var needUpdateFile in _needUpdateFiles.Where(needUpdateFile => needUpdateFile.Name == _params.Name.UpdateExe))
            {
                updateUpdateFile = needUpdateFile;
                break;
            }
            if (string.IsNullOrEmpty(updateUpdateFile.Locpath) || string.IsNullOrEmpty(updateUpdateFile.Name) || string.IsNullOrEmpty(updateUpdateFile.Md5) || string.IsNullOrEmpty(updateUpdateFile.Uripath))
                return true;
            var downloadFullAddr = Update.CreateFolder(_params.Path.DownLoadFolder + updateUpdateFile.Locpath) + updateUpdateFile.Name;
            // 判断 Update 目录下是否存在文件，存在则判断 md5 是否合法，合法则直接用，不合法则删除重新下载。
            for (int i = 0; i <= 5; i++)
            {
                // Passes i = 0 to 5 allow at most six downloads; reaching i = 5 reports
                // log_MainMD5Compare right after that pass's download.
                if (Update.GetFileMd5(downloadFullAddr) == updateUpdateFile.Md5) break;
                _webClient.DownloadFile(_params.Path.RemoteServer + updateUpdateFile.Uripath + updateUpdateFile.Name, downloadFullAddr);
                if (i == 5) return ShowUpdateFailWindow(Update.GetLan("log_MainMD5Compare"), null, true);
            }

            {
                var newversion = new Version(FileVersionInfo.GetVersionInfo(_params.Path.NewUpdateExe).FileVersion);
                var version = new Version(FileVersionInfo.GetVersionInfo(_params.Path.UpdateExe).FileVersion);
                // A downloaded updater of equal or lower version is left unused and the run goes
                // on.
                if (newversion.CompareTo(version) <= 0) return true;
                try
                {
                    // OldUpdateExe is left over from an earlier swap and must be removed before
                    // the rename can use its name.
                    if (File.Exists(_params.Path.OldUpdateExe))
                        File.Delete(_params.Path.OldUpdateExe);
                    // Renaming the running exe frees its path; Windows allows renaming a running
                    // program but refuses to overwrite it.
                    Directory.Move(_params.Path.UpdateExe, _params.Path.OldUpdateExe);
                    Directory.Move(_params.Path.NewUpdateExe, _params.Path.UpdateExe);
                    RestartSelfAsAdmin(_startArgs);
                    return false;
                }
                catch (Exception ex)
                {
                    return ShowUpdateFailWindow(Update.GetLan("log_UpdateUpdate"), ex, true);
                }
            }

        }

        /// <summary>
        /// Starts the updater exe again with startArgs and closes this window whether or not the
        /// start succeeds. The runas verb asks for elevation except on XP. If Start throws, the
        /// window still closes, and the exception then goes on to the caller's catch.
        /// </summary>
        private void RestartSelfAsAdmin(string startArgs)
        {
            var p = new Process();
            p.StartInfo.FileName = _params.Path.UpdateExe;
            p.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            p.StartInfo.Arguments = startArgs;
            if (!IsWindowsXp) p.StartInfo.Verb = "runas";
            try
            {
                App.Reset();
                p.Start();
            }
            finally
            {
                Dispatcher.Invoke(new Action(Close));
            }
        }

        /// <summary>
        /// The first pass downloads every file whose copy in DownLoadFolder is missing or wrong,
        /// reporting progress by index. The second pass checks them all again and re-downloads each
        /// up to six times before reporting log_FileMD5Compare. The updater exe is downloaded too,
        /// but it is skipped when files are replaced.
        /// </summary>
        private bool DownLoadFiles()
        {
            var name = "";
            try
            {
                for (var i = 0; i < _needUpdateFiles.Count; i++)
                {
                    ShowUpdateProgressWindow(i);
                    var needUpdateFile = _needUpdateFiles[i];
                    name = needUpdateFile.Name;
                    var downloadFullAddr = Update.CreateFolder(_params.Path.DownLoadFolder + needUpdateFile.Locpath) + needUpdateFile.Name;
                    // 判断已下载文件列表中是否存在文件，存在则判断 md5 是否合法，合法则直接用，不合法则删除重新下载
                    if (Update.GetFileMd5(downloadFullAddr) == needUpdateFile.Md5) continue;
                    _webClient.DownloadFile(_params.Path.RemoteServer + needUpdateFile.Uripath + needUpdateFile.Name, downloadFullAddr);
                }
                foreach (var needUpdateFile in _needUpdateFiles)
                {
                    name = needUpdateFile.Name;
                    var downloadFullAddr = _params.Path.DownLoadFolder + needUpdateFile.Locpath + needUpdateFile.Name;
                    int i;
                    for (i = 0; i <= 5; i++)
                    {
                        if (Update.GetFileMd5(downloadFullAddr) == needUpdateFile.Md5) break;
                        _webClient.DownloadFile(_params.Path.RemoteServer + needUpdateFile.Uripath + needUpdateFile.Name, downloadFullAddr);
                    }
                    // i ends at 6 only when none of the checks broke out of the loop.
                    if (i > 5) return ShowUpdateFailWindow(String.Format(Update.GetLan("log_FileMD5Compare"), needUpdateFile.Name), null, true);
                }
            }
            catch (Exception exception)
            {
                return ShowUpdateFailWindow(String.Format(Update.GetLan("log_Download"), name), exception, true);
            }
            return true;
        }

        #endregion updateWorker_DoWork

        /// <summary>
        /// Runs on its own thread after the user agrees. Clearing silent mode means the outcome is
        /// always shown. The processes in KillName are ended and ConfigFile is deleted before any
        /// file is copied. A false from the replace or registry step has already been restored and
        /// reported; an exception is restored and reported here. On success the completion window
        /// blocks until it is closed, then the main exe starts and the updater closes.
        /// </summary>
        private void UpdateApplicationFiles()
        {
            var succeeded = false;
            try
            {
                _isAutoUpdate = false;
                foreach (var processName in _params.Name.KillName)
                    Update.KillProcess(processName);
                if (File.Exists(_params.Path.ConfigFile))
                    File.Delete(_params.Path.ConfigFile);
                if (!ReplaceApplicationFile() || !WriteRegeditProductInfo()) return;
                RunAfterUpdateBat();
                succeeded = true;
            }
            catch (Exception ex)
            {
                StartRestore();
                ShowUpdateFailWindow("UpdateApplicationFiles()", ex, true);
            }
            finally
            {
                if (succeeded)
                {
                    ShowUpdateInfoWindow(UpdateWindowType.UpdateComplete, "");
                    Process.Start(_params.Path.MainExe);
                    Dispatcher.Invoke(new Action(Close));
                }
            }
        }

        /// <summary>
        /// Runs AfterUpdateBatPath, if present, from the program folder with no window and without
        /// waiting.
        /// </summary>
        private void RunAfterUpdateBat()
        {
            if(!File.Exists(_params.Path.AfterUpdateBatPath))return;
            var process = new Process
            {
                StartInfo =
                {
                    FileName=_params.Path.AfterUpdateBatPath,
                    WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                    CreateNoWindow =true
                }
            };
            process.Start();
        }

        /// <summary>
        /// Copies each checked download over the program file at the same relative place, creating
        /// folders as needed, and records it for StartRestore. The updater exe is skipped because
        /// UpdateUpdateSelf handles it. An IOException restores what was already copied; other
        /// exceptions reach UpdateApplicationFiles, which restores too.
        /// </summary>
        private bool ReplaceApplicationFile()
        {
            var name = "";
            try
            {
                foreach (var needUpdateFile in _needUpdateFiles)
                {
                    name = needUpdateFile.Name;
                    if (needUpdateFile.Name == _params.Name.UpdateExe) continue;
                    var downloadFullAddr = _params.Path.DownLoadFolder + needUpdateFile.Locpath + needUpdateFile.Name;
                    var desktopFullAddr = Update.CreateFolder(AppDomain.CurrentDomain.BaseDirectory + needUpdateFile.Locpath) + needUpdateFile.Name;
                    File.Copy(downloadFullAddr, desktopFullAddr, true);
                    _updatedFiles.Add(needUpdateFile);
                }
            }
            catch (IOException exception)
            {
                StartRestore();
                return ShowUpdateFailWindow(
                    String.Format(Update.GetLan("log_ReplaceFiles"), name), exception, true);
            }
            return true;
        }

        /// <summary>
        /// Writes MainExeVersion as "version" under the product key in HKLM, opened for writing; a
        /// missing key counts as success.
        /// </summary>
        private bool WriteRegeditProductInfo()
        {
            try
            {
                var rkParent = Registry.LocalMachine.OpenSubKey(_params.Path.ProductRegeditPath, true);
                if (rkParent == null) return true;
                rkParent.SetValue("version", _params.MainExeVersion);
                rkParent.Close();
            }
            catch (Exception ex)
            {
                StartRestore();
                return ShowUpdateFailWindow(Update.GetLan("log_WriteRegist"), ex, true);
            }
            return true;
        }

        /// <summary>
        /// True for versions 5.1 and 5.2 (XP and Server 2003), which have no UAC, so
        /// RestartSelfAsAdmin does not use runas there.
        /// </summary>
        private static bool IsWindowsXp
        {
            get
            {
                return Environment.OSVersion.Platform == PlatformID.Win32NT &&
                       Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor >= 1;
            }
        }
    }
}
