namespace Sytazo.SEP.Foundation.Services
{
    /// <summary>
    /// 应用路径服务
    /// </summary>
    public interface IAppPathService
    {
        /// <summary>
        /// 程序启动目录
        /// </summary>
        string ApplicationStartupPath
        {
            // Getter only; callers read the startup folder and cannot change it.
            get;
        }
        /// <summary>
        /// 文化资源目录
        /// </summary>
        string CultureFolder
        {
            // Getter only; holds the folder passed when switching display language.
            get;
        }
    }
}
