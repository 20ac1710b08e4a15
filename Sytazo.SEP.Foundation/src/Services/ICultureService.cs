namespace Sytazo.SEP.Foundation.Services
{
    /// <summary>
    /// 文化服务
    /// </summary>
    public interface ICultureService
    {
        /// <summary>
        /// 设置语言
        /// </summary>
        /// <param name="culturePath"></param>
        /// <param name="cultureKey"></param>
        void SetCurrentLanguage(string culturePath, string cultureKey);
    }
}
