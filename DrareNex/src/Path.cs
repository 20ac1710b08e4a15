/*
 * Holds the absolute file and folder locations, registry key and remote server address that a
 * settings object computes for one product; fields left unset stay null.
 */
namespace DrareNex
{
    public class Path
    {
        public string ConfigFile;
        public string NewUpdateExe;
        public string OldUpdateExe;
        public string ProductRegeditPath;
        public string FileInfo ;
        public string ReleaseTxt ;
        public string MainExe;
        public string UpdateExe;
        public string BackupFolder;
        public string DownLoadFolder ;
        public string RemoteServer;
        public string RemoteFolder;
        public string AfterUpdateBatPath;
    }
}
