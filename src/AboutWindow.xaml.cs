/*
 * Fills the about window's version text with "Version " and the executing assembly's version once
 * the XAML is loaded.
 */
using System.Reflection;
using System.Windows;

namespace BL3675
{
    /// <summary>
    /// 关于窗口
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            txtVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
