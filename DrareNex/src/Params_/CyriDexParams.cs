/*
 * Sets one product's process names, local paths and remote update folder on top of the base
 * defaults, choosing a test or a regular remote folder by whether a marker file exists.
 */
using System;
using System.IO;

namespace DrareNex.Params_
{
    /// <summary>
    /// CyriDex settings. Unlike the other products, the main program and AfterUpdate.bat sit
    /// directly in the application folder rather than under Main.
    /// </summary>
    public class CyriDexParams : Params
    {
        public CyriDexParams()
        {
            //Name
            Name.MainProcessName = "CyriDex";
            Name.UpdateExe = "Update_Vke1.exe";
            Name.KillName.Add("Update_Creator");
            Name.KillName.Add("ffmpeg");
            Name.KillName.Add("ffprobe");
            Name.KillName.Add("ffplay");
            Name.KillName.Add("gswin32c");
            Name.KillName.Add("CyriDex");


            //Path
            Path.ProductRegeditPath = @"SOFTWARE\Velsatec\CyriDex";
            Path.MainExe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CyriDex.exe");
            Path.UpdateExe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Name.UpdateExe);
            // A fixed Backup subfolder, not one named by version, so the main program does not
            // have to exist when this constructor runs.
            Path.BackupFolder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Backup");
            Path.NewUpdateExe = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"DownLoad", Name.UpdateExe);
            var isTestVersion = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateTest.txt");
            // With UpdateTest.txt present in the application folder, the Test subfolder is
            // appended to the shared remote prefix; otherwise the Universal/Universal subfolder
            // is.
            Path.RemoteFolder = @"/ValueAdded Application/CyriDex/" + (File.Exists(isTestVersion) ?
                "CyriDex Test/" : "CyriDex Universal/Universal/");
            Path.AfterUpdateBatPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AfterUpdate.bat");
        }

    }
}
