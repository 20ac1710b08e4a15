using System;
using System.Windows;
using CyriDex.Business.Services.SM;
using CyriDex.Foundation;
using Microsoft.Practices.Prism.MefExtensions.Modularity;

namespace CyriDex.Culture
{
    /// <summary>
    /// Loads the language dictionary of AppConfigService.AppLang into the application's resources,
    /// and again when the language changes: Chinese for any "zh" language, else English.
    /// </summary>
    [ModuleExport(typeof(CultureModule))]
    public class CultureModule : ModuleBase
    {
        private ResourceDictionary _dictionary;

        public override void Initialize()
        {
            LoadLanguage(AppConfigService.AppLang);
            AppConfigService.LanguageChanged += LoadLanguage;
        }

        private void LoadLanguage(string language)
        {
            var name = language != null && language.StartsWith("zh", StringComparison.OrdinalIgnoreCase) ? "zh-CN" : "en";
            var dictionary = new ResourceDictionary { Source = new Uri("/CyriDex.Culture;component/Languages/" + name + ".xaml", UriKind.Relative) };
            var dictionaries = Application.Current.Resources.MergedDictionaries;
            if (_dictionary != null)
            {
                dictionaries.Remove(_dictionary);
            }
            dictionaries.Add(_dictionary = dictionary);
        }
    }
}
