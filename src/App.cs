/*
 * Subscribes to Startup in the constructor and, when the plug-in raises it, makes a new MainPage
 * the root visual.
 */
using System.Windows;

namespace MVVMVideoPlayer_Test
{
    public class App : Application
    {
        public App()
        {
            this.Startup += new StartupEventHandler(Application_Startup);
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new MainPage();
        }
    }
}
