/*
 * Settings objects for the updater: the abstract base builds the names and paths that every
 * product shares, and each derived constructor then adds its own executable names, processes to
 * close, registry key, local paths and remote folder. Because the base constructor runs first,
 * derived paths can build on the base folders and names, and each kill list starts with the four
 * shared entries. The version property reads the main program's file version each time it is
 * asked.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace DrareNex
{
    public abstract class Params
    {
        /// <summary>
        /// Derived constructors only set fields on these two objects, so they rely on the base
        /// constructor having created both.
        /// </summary>
        public Name Name ;
        public Path Path ;

        public string MainExeVersion
        {
            get
            {
                if (!File.Exists(Path.MainExe)) return "0.0.0.0";
                return FileVersionInfo.GetVersionInfo(Path.MainExe).FileVersion;
            }
        }

        protected Params()
        {
            Name = new Name
                       {
                           FileInfo = "FileInfo.xml",
                           ReleaseTxt = "Release.txt"
                       };

            Name.KillName.Add("UpdateUpdate");
            Name.KillName.Add("UpdateInfoCreator");
            Name.KillName.Add("AutoCreateFileInfo");
            Name.KillName.Add("AuthorizationOffline");
            
            // Built after Name, since these paths combine the file names set just above: FileInfo
            // sits in the application folder and ReleaseTxt in the roaming application-data
            // folder.
            Path = new Path
                       {
                           FileInfo = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Name.FileInfo),
                           ReleaseTxt = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Name.ReleaseTxt),
                           DownLoadFolder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DownLoad"),
                           OldUpdateExe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OldUpdate.exe"),
                           RemoteServer = @"http://updates.example",
                       };
        }
    }

    public class EasiMeetingParams : Params
    {
        public EasiMeetingParams()
        {
            //Name
            Name.UpdateExe = "DrareNex_EM2014.exe";
            Name.KillName.Add("EasiMeeting");
            Name.KillName.Add("gswin32c");

            //Path
            Path.ProductRegeditPath = @"SOFTWARE\Velsatec\EasiMeeting";
            Path.UpdateExe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Name.UpdateExe);
            Path.MainExe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Main\EasiMeeting.exe");
            Path.NewUpdateExe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"DownLoad", Name.UpdateExe);
            // The main program must exist when this constructor runs, because its file version
            // names the backup subfolder.
            Path.BackupFolder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Backup", FileVersionInfo.GetVersionInfo(Path.MainExe).FileVersion);
            Path.ConfigFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"EasiMeeting\UserData\MyFile.bin");
        }

    }

    public class EasiNoteParams : Params
    {
        public EasiNoteParams()
        {
            //Name
            Name.MainProcessName = "EasiNote";
            Name.UpdateExe = "DrareNex_EN3.exe";
            // These are added after the four shared entries, so this list ends up with seventeen
            // names.
            Name.KillName.Add("BriroNex");
            Name.KillName.Add("VelsatecClassServer");
            Name.KillName.Add("EasiNote");
            Name.KillName.Add("converter");
            Name.KillName.Add("ffmpeg");
            Name.KillName.Add("ffprobe");
            Name.KillName.Add("ffplay");
            Name.KillName.Add("Help");
            Name.KillName.Add("book");
            Name.KillName.Add("SaveFile");
            Name.KillName.Add("gswin32c");
            Name.KillName.Add("EasiNoteServer");
            Name.KillName.Add("CyriDex");

            //Path
            Path.ProductRegeditPath = @"SOFTWARE\Velsatec\EasiNote";
            Path.MainExe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Main", "EasiNote.exe");
            Path.UpdateExe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Name.UpdateExe);
            // The backup folder is not split by version here, so this constructor does not need
            // the main program to exist.
            Path.BackupFolder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Backup");
            Path.NewUpdateExe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"DownLoad", Name.UpdateExe);
            var isTestVersion = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateTest.txt");
            // A file named UpdateTest.txt in the application folder switches the remote folder to
            // the test subfolder; without it, the universal release subfolder is used.
            Path.RemoteFolder = @"/ValueAdded Application/EasiNote3/" +(File.Exists(isTestVersion) ?
                "EasiNote Test/" : "EasiNote Universal/Universal/");
            Path.AfterUpdateBatPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                @"Main\AfterUpdate.bat");
        }
    }
}
