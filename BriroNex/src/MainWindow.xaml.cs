/*
 * Builds an update manifest for the application folder when the create button is clicked. The
 * click handler reads the selected update address and project into path fields on the UI thread. A
 * background thread then writes Release.txt, then FileInfo.xml, both in the base directory.
 * Progress and status changes go back through the dispatcher because the worker thread cannot
 * touch controls directly.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace BriroNex;

/// <summary>
///     MainWindow.xaml 的交互逻辑
/// </summary>
public partial class MainWindow
{
    private string _fileInfoPath;
    private string _mainExePath;
    private string _releaseTxtPath;
    private string _remoteFolder;

    public MainWindow()
    {
        InitializeComponent();
    }


    /// <summary>
    /// Must run on the UI thread before the worker starts, since it reads the combo boxes' selected
    /// labels; the worker only uses these fields.
    /// </summary>
    private void InitializeParams()
    {
        _remoteFolder = "/ValueAdded Application" + ((Label)CbUpdateAddress.SelectedItem).Content;
        _fileInfoPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileInfo.xml");
        _mainExePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ((Label)CbProjects.SelectedItem).Content.ToString());
        _releaseTxtPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Release.txt");
    }

    private void CreateButton_OnClick(object sender, RoutedEventArgs e)
    {
        InitializeParams();
        // The worker's final dispatcher callback re-enables it, which blocks a second concurrent
        // run.
        CreateButton.IsEnabled = false;
        ProgressBar.Value = 0;
        Statelabel.Content = "正在生成文件信息表……";
        var myThread = new Thread(() =>
        {
            Thread.Sleep(1000);
            // Release.txt is written first, so the manifest lists the new one with its md5.
            CreateReleaseFile();
            CreateFileInfoFile();
            Application.Current.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    CreateButton.IsEnabled = true;
                    Statelabel.Content = "Success！";
                }));
        });

        myThread.IsBackground = true;
        myThread.Start();
    }

    private void CreateFileInfoFile()
    {
        // Deleting before the file scan keeps the manifest from listing itself.
        File.Delete(_fileInfoPath);
        var arrFile = new ArrayList();
        var arrFolder = new ArrayList();
        XmlHelper.GetFileList(AppDomain.CurrentDomain.BaseDirectory, arrFolder, arrFile);
        XmlHelper.CreateXmlDocument(_fileInfoPath);
        var mainProcessName = Process.GetCurrentProcess().ProcessName;
        var root = XmlHelper.GetRoot(_fileInfoPath);

        // The maximum counts every file, skipped ones included, so the loop can stop short of it;
        // the last step fills the bar.
        Application.Current.Dispatcher.BeginInvoke(new Action(() => { ProgressBar.Maximum = arrFile.Count; }));

        foreach (var obj in arrFile)
        {
            var filepath = obj.ToString();
            // This is a substring match, so any path containing the running process name, such as
            // its own executable, is left out.
            if (!filepath.Contains(mainProcessName))
            {
                var md5 = XmlHelper.GetFileMd5(filepath);
                var name = XmlHelper.GetFileName(filepath);
                var locPath = XmlHelper.GetFileLocPath(filepath);

                // Collapses any doubled slash, such as one formed where the folder and relative
                // path meet.
                var remotePath = (_remoteFolder + XmlHelper.GetFileUriPath(filepath)).Replace("//", "/");

                root.Add(XmlHelper.CreateNode(name, md5, remotePath, locPath));

                Application.Current.Dispatcher.BeginInvoke(new Action(() => { ProgressBar.Value += 1; }));
            }
        }

        root.Save(_fileInfoPath);

        Application.Current.Dispatcher.BeginInvoke(new Action(() => { ProgressBar.Value = ProgressBar.Maximum; }));
    }

    private void CreateReleaseFile()
    {
        File.Delete(_releaseTxtPath);
        // The selected project executable's FileVersion becomes the single line of Release.txt.
        var version = FileVersionInfo.GetVersionInfo(_mainExePath).FileVersion;
        File.WriteAllLines(_releaseTxtPath, new[] { version }, Encoding.GetEncoding("gb2312"));
    }
}
