// Stand-in for the Silverlight plug-in: it loads the app from the XAP's address, runs it on its UI
// thread, takes typed commands in place of clicks and keys, and prints the page after each.
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using MVVMVideoPlayer_Test;

namespace PluginHost
{
    public class Plugin
    {
        public const string Commands = "commands: select N, play, pause, stop, rewind, forward, seek X, full, esc, wait S, quit";
        public readonly Dispatcher UI = new Dispatcher();
        public MainPage Page;

        /// <summary>
        /// Creates the app on the UI thread, as the plug-in does for the XAP at this address.
        /// </summary>
        public Plugin(Uri xap)
        {
            UI.Invoke(() =>
            {
                App app = new App();
                // This only records the address as Host.Source, which the service client resolves
                // its endpoint against. Unlike the real plug-in, nothing is downloaded from it.
                app.Host.Source = xap;
                app.RaiseStartup();
                Page = (MainPage)app.RootVisual;
            });
        }

        public static void Main(string[] args)
        {
            Plugin plugin = new Plugin(new Uri(args[0]));
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.WriteLine(plugin.Run(line) ? plugin.Screen() : Commands);
            }
        }

        /// <summary>
        /// Runs one typed command; false when it is not one of the Commands.
        /// </summary>
        public bool Run(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            double number = 0;
            if (words.Length == 0 || words.Length > 1 && !double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return false;
            }
            if (words[0] == "wait")
            {
                Thread.Sleep(TimeSpan.FromSeconds(number));
                return true;
            }
            Button[] buttons = { Page.PlayButton, Page.PauseButton, Page.StopButton, Page.RewindButton, Page.ForwardButton, Page.FullScreenButton };
            int button = Array.IndexOf(new[] { "play", "pause", "stop", "rewind", "forward", "full" }, words[0]);
            bool known = true;
            UI.Invoke(() =>
            {
                switch (words[0])
                {
                    case "select":
                        Page.VideoList.SelectedIndex = (int)number;
                        break;
                    case "seek":
                        Page.SeekBar.Click(new Point(number, 0));
                        break;
                    case "esc":
                        // esc sets IsFullScreen directly, where the real plug-in leaves full
                        // screen when the Esc key is pressed.
                        Application.Current.Host.Content.IsFullScreen = false;
                        break;
                    default:
                        known = button >= 0;
                        if (known)
                        {
                            buttons[button].Click(new Point());
                        }
                        break;
                }
            });
            return known;
        }

        /// <summary>
        /// The page as it shows now.
        /// </summary>
        public string Screen()
        {
            StringBuilder screen = new StringBuilder();
            UI.Invoke(() =>
            {
                for (int i = 0; i < Page.VideoList.ItemsSource.Count; i++)
                {
                    screen.AppendLine((i == Page.VideoList.SelectedIndex ? " > " : "   ") + i + " " + Page.VideoList.ItemsSource[i]);
                }
                screen.AppendLine("media: " + Page.VideoPlayer.Source + " " + Page.VideoPlayer.CurrentState);
                screen.AppendLine("progress: " + Page.ProgressText.Text + "   seek bar: " + Page.SeekBar.Value.ToString("0.0") + " of " + Page.SeekBar.Maximum);
                if (Page.BufferingText.Visibility == Visibility.Visible)
                {
                    screen.AppendLine(Page.BufferingText.Text);
                }
                VideoBrush brush = Page.FullScreenGrid.Background as VideoBrush;
                screen.Append("full screen: " + Application.Current.Host.Content.IsFullScreen + "   overlay: " + Page.FullScreenGrid.Visibility);
                screen.Append(brush != null && brush.Source == Page.VideoPlayer ? ", painted by the media" : "");
            });
            return screen.ToString();
        }
    }
}
