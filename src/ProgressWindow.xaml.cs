using System.Windows;

namespace BL3675
{
    /// <summary>
    /// 下载进度窗口. MainWindow builds it once and only ever hides it.
    /// </summary>
    public partial class ProgressWindow : Window
    {
        public ProgressWindow()
        {
            InitializeComponent();
        }
    }
}
