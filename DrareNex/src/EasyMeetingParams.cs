/*
 * Fills in one product's names and paths on top of the shared defaults that the base constructor
 * has already set.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace DrareNex
{
    public class EasyMeetingParams : Params
    {
        public EasyMeetingParams()
        {
            //Name
            Name.UpdateExe = "DrareNex_EM.exe";
            Name.KillName.Add("EasyMeeting");

            //Path
            Path.ProductRegeditPath = @"SOFTWARE\Velsatec\EasyMeeting";
            // Name.UpdateExe must be set first, because this path and the download path below are
            // built from it.
            Path.UpdateExe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Name.UpdateExe);
            Path.MainExe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Main\EasyMeeting.exe");
            Path.NewUpdateExe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"DownLoad", Name.UpdateExe);
            Path.BackupFolder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Backup", FileVersionInfo.GetVersionInfo(Path.MainExe).FileVersion);
            Path.ConfigFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"EasyMeeting\UserData\MyFile.bin");

        }

    }
}
