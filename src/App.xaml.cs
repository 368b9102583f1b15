using System;
using System.Windows;

namespace BL3675
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Swaps the merged language dictionary for Language/name.xaml. Only en-US and zh-CN
        /// exist; any other name keeps the language in force.
        /// </summary>
        public static void UpdateCulture(string name)
        {
            if (name != "en-US" && name != "zh-CN")
            {
                return;
            }
            ResourceDictionary dict = new ResourceDictionary();
            dict.Source = new Uri("Language/" + name + ".xaml", UriKind.Relative);
            Current.Resources.MergedDictionaries.Clear();
            Current.Resources.MergedDictionaries.Add(dict);
        }
    }
}
