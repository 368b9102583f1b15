using System.Windows;

namespace BL3675
{
    /// <summary>
    /// 下载选择窗口: which stored data to download.
    /// </summary>
    public partial class MsgWindow : Window
    {
        /// <summary>
        /// 1 for the stored groups, 2 for the SSPC areas.
        /// </summary>
        public int dataTag = 0;

        public MsgWindow()
        {
            InitializeComponent();
        }

        private void btnGroup_Click(object sender, RoutedEventArgs e)
        {
            dataTag = 1;
            DialogResult = true;
        }

        private void btnSSPC_Click(object sender, RoutedEventArgs e)
        {
            dataTag = 2;
            DialogResult = true;
        }
    }
}
