using System.Threading;
using System.Windows;

namespace XmlConverterGUI
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private App()
        {
            // Blocks startup for 1.5 seconds before any window appears.
            Thread.Sleep(1500);
        }
    }
}
