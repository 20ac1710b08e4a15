/*
 * Holds fixed application identity, file-type and mail settings that the static constructor fills
 * in once and the rest of the program reads through static properties. Version comes from the
 * running WPF application's assembly attributes, so it depends on an application object existing.
 * IsCyriDex is computed on each read rather than stored.
 */
namespace CyriDex.Custom
{
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Mail;
    using System.Reflection;

    /// <summary>
    /// 程序信息
    /// </summary>
    public static class AppInfo
    {
        #region Constants

        /// <summary>
        /// 文件版本
        /// </summary>
        public const int FileVersion = 1;

        #endregion

        #region Static Constructors

        /// <summary>
        /// Runs once, before the first access to any static member. If any step here throws, the
        /// type stays unusable for the rest of the process, with a TypeInitializationException on
        /// every later access.
        /// </summary>
        static AppInfo()
        {
            CopyRight = "Copyright © 2015 Northwind Media, All Rights Reserved.";
            Company = "";
            QrCode = "Northwind Service";
            VelsatecUrl = "";
            EnglishProductName = "EasiAction";
            ProductName = "剪辑师";
            AppName = "jjs";
            FileExtension = ".jjs";
            // FileFilter is the only property with a public setter, so other code may replace it
            // after this assignment; SupportFileExtensions is not kept in step with it.
            FileFilter = "jjs,vke|*.jjs;*.vke";
            SupportFileExtensions = new List<string>(new[] { ".vke", ".jjs" });
            SoftwareVersion = "Dream";
            // Needs System.Windows.Application.Current to be non-null when AppInfo is first
            // touched; otherwise GetAttribute fails inside this constructor.
            Version = GetAttribute<AssemblyFileVersionAttribute>().Version;
            // One SmtpClient instance is shared by all callers; SmtpClient does not allow a second
            // send while one is still in progress on the same instance.
            SmtpClient = new SmtpClient
                {
                    DeliveryMethod = SmtpDeliveryMethod.Network,
                    Credentials = new NetworkCredential("SMTP_USER_PLACEHOLDER", "SMTP_PASSWORD_PLACEHOLDER"),
                    Host = "smtp.163.com",
                    Port = 25,
                    EnableSsl = true
                };
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// 获取或设置应用程序名字
        /// </summary>
        public static string AppName { get; private set; }

        /// <summary>
        /// 网页
        /// </summary>
        public static string VelsatecUrl { get; private set; }

        /// <summary>
        /// 服务二维码
        /// </summary>
        public static string QrCode { get; private set; }

        /// <summary>
        /// 获取或设置版权信息
        /// </summary>
        public static string CopyRight { get; private set; }

        /// <summary>
        /// 获取或设置程序版本
        /// </summary>
        public static string Version { get; private set; }

        /// <summary>
        /// 获取或设置程序名字
        /// </summary>
        public static string ProductName { get; private set; }

        /// <summary>
        /// 获取或设置英文程序名字
        /// </summary>
        public static string EnglishProductName { get; private set; }
        
        /// <summary>
        /// 获取或设置公司名字
        /// </summary>
        public static string Company { get; private set; }

        /// <summary>
        /// 获取或设置软件版本
        /// </summary>
        public static string SoftwareVersion { get; private set; }

        /// <summary>
        /// 获取或STMP邮件客户端
        /// </summary>
        public static SmtpClient SmtpClient { get; private set; }

        /// <summary>
        /// 获取或设置文件后缀名
        /// </summary>
        public static string FileExtension { get; private set; }

        /// <summary>
        /// 获取或设置文件过滤器字符串
        /// </summary>
        public static string FileFilter { get; set; }

        /// <summary>
        /// 获取支持打开的文件扩展名
        /// </summary>
        public static List<string> SupportFileExtensions { get; private set; }

        /// <summary>
        /// Whether this is the stand-alone CyriDex install.
        /// </summary>
        public static bool IsCyriDex
        {
            // Not cached: each read calls the helper again.
            get { return Utils.InstallationHelper.IsIndependentInstall(); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Obtains a custom attribute. 
        /// 获取自定义特性。
        /// </summary>
        /// <typeparam name="T">The custom attribute.程序集特性。</typeparam>
        /// <returns>Assembly attribute.程序集的特性。</returns>
        private static T GetAttribute<T>() where T : System.Attribute
        {
            // Uses the runtime type of the current application object, so this reads the assembly
            // that defines that application class, not necessarily this one.
            var assembly = Assembly.GetAssembly(System.Windows.Application.Current.GetType());
            // Takes the first match only, without inherited attributes; if the assembly lacks the
            // attribute, indexing the empty array throws.
            return (T)assembly.GetCustomAttributes(typeof(T), false)[0];
        }

        #endregion
    }
}
