/*
 * Builds the player page in code around one MainViewModel. The constructor sets each button's
 * command, subscribes to PropertyChanged, and hands the view model the seek bar, the media element
 * and the full-screen grid through commands. Model_PropertyChanged copies each named property into
 * its control. VideoList_SelectionChanged sends the user's choice back by writing the index and
 * then running SetVideoCommand. The event handlers and the constructor run their commands through
 * Invoke, so each command runs only when its CanExecute passes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MVVMVideoPlayer_Test
{
    /// <summary>
    /// The page, built in code. The constructor joins its controls to MainViewModel as the page's
    /// bindings and triggers do.
    /// </summary>
    public class MainPage : UserControl
    {
        #region [Controls]
        public MediaElement VideoPlayer = new MediaElement();
        public ListBox VideoList = new ListBox();
        public ProgressBar SeekBar = new ProgressBar();
        public Grid FullScreenGrid = new Grid();
        public Button PlayButton = new Button(), PauseButton = new Button(), StopButton = new Button(), RewindButton = new Button(), ForwardButton = new Button(), FullScreenButton = new Button();
        public TextBlock ProgressText = new TextBlock(), BufferingText = new TextBlock();
        #endregion

        /// <summary>
        /// One view model per page: it is the DataContext and the source of every command and
        /// property wired below.
        /// </summary>
        private MainViewModel model = new MainViewModel();

        #region [MainPage]
        public MainPage()
        {
            DataContext = model;
            SeekBar.Width = 400;
            FullScreenGrid.Visibility = Visibility.Collapsed;
            BufferingText.Visibility = Visibility.Collapsed;
            VideoList.ItemsSource = model.SilverlightVideoList;
            PlayButton.Command = model.PlayVideoCommand;
            PauseButton.Command = model.PauseVideoCommand;
            StopButton.Command = model.StopVideoCommand;
            RewindButton.Command = model.RewindVideoCommand;
            ForwardButton.Command = model.ForwardVideoCommand;
            FullScreenButton.Command = model.SetFullScreenCommand;
            // The overlay grid is SetFullScreenCommand's parameter; the FullScreenChanged handler
            // below passes the same grid to ExitFullScreenCommand.
            FullScreenButton.CommandParameter = FullScreenGrid;

            // This is subscribed before any command is invoked below, so property changes raised
            // by those commands already reach the controls.
            model.PropertyChanged += new PropertyChangedEventHandler(Model_PropertyChanged);
            // The media element itself is the parameter, sent each time it has opened a source.
            VideoPlayer.MediaOpened += (sender, e) => Invoke(model.MediaOpenedCommand, VideoPlayer);
            VideoList.SelectionChanged += new EventHandler(VideoList_SelectionChanged);
            // Application.Current exists here because App builds the page inside its Startup
            // handler.
            Application.Current.Host.Content.FullScreenChanged += (sender, e) => Invoke(model.ExitFullScreenCommand, FullScreenGrid);
            // Runs last, after the seek bar's width of 400 is set, and hands the seek bar to the
            // view model.
            Invoke(model.SetSeekControlCommand, SeekBar);
        }
        #endregion

        #region [Bindings]
        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each case copies one property to one control, keyed by the exact name string; other
            // names are ignored. For example, "TotalDurationProperty" with the 20 s clip sets
            // SeekBar.Maximum to 20.
            switch (e.PropertyName)
            {
                case "SelectedVideoProperty":
                    VideoPlayer.Source = model.SelectedVideoProperty;
                    break;
                case "SelectedVideoInListProperty":
                    VideoList.SelectedIndex = model.SelectedVideoInListProperty;
                    break;
                case "CurrentProgressProperty":
                    ProgressText.Text = model.CurrentProgressProperty;
                    break;
                case "CurrentPositionProperty":
                    SeekBar.Value = model.CurrentPositionProperty;
                    break;
                case "TotalDurationProperty":
                    SeekBar.Maximum = model.TotalDurationProperty;
                    break;
                case "MediaBufferingTimeProperty":
                    BufferingText.Text = model.MediaBufferingTimeProperty;
                    break;
                case "MediaBufferingProperty":
                    BufferingText.Visibility = model.MediaBufferingProperty ? Visibility.Visible : Visibility.Collapsed;
                    break;
            }
        }

        private void VideoList_SelectionChanged(object sender, EventArgs e)
        {
            // The index is stored before SetVideoCommand runs. With no selection, the index is -1
            // and SelectedItem is null, and the command's CanExecute decides whether it runs.
            model.SelectedVideoInListProperty = VideoList.SelectedIndex;
            Invoke(model.SetVideoCommand, VideoList.SelectedItem);
        }
        #endregion

        #region [Triggers]
        /// <summary>
        /// As a trigger's command action does, runs the command when its CanExecute allows.
        /// </summary>
        private static void Invoke(ICommand command, object parameter)
        {
            // A command whose CanExecute is false is skipped silently; nothing is thrown or
            // retried.
            if (command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
        #endregion
    }
}
