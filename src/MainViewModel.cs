/*
 * Drives a media player view from bindable commands and properties. The view hands over its
 * MediaElement, seek bar and full-screen panel as command parameters, and the view model keeps and
 * acts on them directly. On construction it requests the video list from a web service, fills
 * SilverlightVideoList and loads the first entry, whose URI the view binds to. Once the element
 * raises MediaOpened, the duration is read, a one-second DispatcherTimer is created and playback
 * starts. Each tick either lets playback run or, while rewinding or forwarding, jumps the position
 * by _IncrementalValue; SetCurrentPosition then refreshes the bound position, progress text and
 * buffering flags. Play, Pause, Stop, Rewind and Forward use the element and timer without null
 * checks of their own, so MediaOpened must have run first.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace MVVMVideoPlayer_Test
{
    public class MainViewModel : INotifyPropertyChanged
    {
        #region [Private Properties]
        /// <summary>
        /// Assigned only by MediaOpened from its command parameter and null until then; the Can
        /// methods of play, stop, pause, rewind and forward test it.
        /// </summary>
        private MediaElement MyMediaElement;
        /// <summary>
        /// Element supplied through SetSeekControlCommand; click positions are measured against its
        /// ActualWidth.
        /// </summary>
        private FrameworkElement SeekControl;
        /// <summary>
        /// Created anew in each MediaOpened with a one-second interval. Play, rewind, forward and
        /// the resume branch of pause start it; stop, pause and SetVideo stop it.
        /// </summary>
        private DispatcherTimer progressTimer;
        /// <summary>
        /// Only one of these is true at a time. While either is set, the progress timer moves the
        /// position by _IncrementalValue seconds on each one-second tick instead of letting playback
        /// run.
        /// </summary>
        private bool _Rewinding = false, _Forwarding = false;
        /// <summary>
        /// Seconds moved per tick while stepping. Most commands reset it to 3, and each rewind or
        /// forward press adds 1 first, so a first press moves 4 seconds per tick and a second press
        /// moves 5.
        /// </summary>
        private double _IncrementalValue = 3;
        /// <summary>
        /// -1 means no list entry is selected; GetListOfVideos sets 0 once entries arrive.
        /// </summary>
        private int _SelectedVideoInListProperty = -1;
        #endregion

        #region [DataBinding Properties]
        private Uri _SelectedVideoProperty;
        private string _CurrentProgressProperty;
        private double _TotalDurationProperty;
        private double _CurrentPositionProperty;
        private bool _MediaBufferingProperty;
        private string _MediaBufferingTimeProperty;


        /// <summary>
        /// Filled by GetListOfVideos with video names that SetVideo joins to the base address.
        /// </summary>
        private ObservableCollection<String> _SilverlightVideoList = new ObservableCollection<String>();
        #endregion

        #region [MainViewModel]
        /// <summary>
        /// Wires every command to its execute and can-execute pair, then starts the asynchronous
        /// list request. No media element exists yet, so commands whose Can methods test the
        /// element stay disabled until MediaOpened.
        /// </summary>
        public MainViewModel()
        {
            MediaOpenedCommand = new DelegateCommand(MediaOpened, CanMediaOpened);
            PlayVideoCommand = new DelegateCommand(PlayVideo, CanPlayVideo);
            StopVideoCommand = new DelegateCommand(StopVideo, CanStopVideo);
            PauseVideoCommand = new DelegateCommand(PauseVideo, CanPauseVideo);
            SetSeekControlCommand = new DelegateCommand(SetSeekControl, CanSetSeekControl);
            SetVideoCommand = new DelegateCommand(SetVideo, CanSetVideo);
            SetFullScreenCommand = new DelegateCommand(SetFullScreen, CanSetFullScreen);
            ExitFullScreenCommand = new DelegateCommand(ExitFullScreen, CanExitFullScreen);
            RewindVideoCommand = new DelegateCommand(RewindVideo, CanRewindVideo);
            ForwardVideoCommand = new DelegateCommand(ForwardVideo, CanForwardVideo);

            GetListOfVideos();

        }
        #endregion

        #region [MediaOpened / Status / Command]
        private ICommand _MediaOpenedCommand;
        public ICommand MediaOpenedCommand
        {
            get { return _MediaOpenedCommand; }
            set { _MediaOpenedCommand = value; }
        }
        /// <summary>
        /// Expects the view's MediaElement as parameter. The timer is created before
        /// SetCurrentPosition and PlayVideo because both may use it: PlayVideo starts it, and
        /// SetCurrentPosition can call StopVideo, which stops it.
        /// </summary>
        public void MediaOpened(object param)
        {
            MyMediaElement = (MediaElement)param;

            // Total seconds feed TotalDurationProperty, which SetCurrentPosition compares against
            // to detect running past the end.
            TotalDurationProperty = MyMediaElement.NaturalDuration.TimeSpan.TotalSeconds;

            progressTimer = new DispatcherTimer();
            progressTimer.Interval = TimeSpan.FromSeconds(1);
            progressTimer.Tick += new EventHandler(ProgressTimer_Tick);

            SetCurrentPosition();

            PlayVideo(null);
        }
        private bool CanMediaOpened(object param)
        {
            return true;
        }
        #endregion

        #region [SetSeekControl / Status / Command]
        private ICommand _SetSeekControlCommand;
        public ICommand SetSeekControlCommand
        {
            get { return _SetSeekControlCommand; }
            set { _SetSeekControlCommand = value; }
        }
        /// <summary>
        /// Expects a FrameworkElement acting as the seek bar; each call adds a click handler to the
        /// element passed.
        /// </summary>
        public void SetSeekControl(object param)
        {
            SeekControl = (FrameworkElement)param;
            SeekControl.MouseLeftButtonDown += new MouseButtonEventHandler(SeekControl_MouseLeftButtonDown);
        }
        private bool CanSetSeekControl(object param)
        {
            return true;
        }
        /// <summary>
        /// Turns the click's x offset into a fraction of the bar's width; for example, a click at x
        /// = 150 on a 600-wide bar gives 0.25.
        /// </summary>
        private void SeekControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            double mouseX = e.GetPosition(SeekControl).X;
            double percentComplete = mouseX / SeekControl.ActualWidth;
            Seek(percentComplete);
        }
        private void Seek(double percentComplete)
        {
            // Before the first MediaOpened there is no element to seek, so the click does nothing.
            if (MyMediaElement == null)
            {
                return;
            }
            _Rewinding = _Forwarding = false;
            _IncrementalValue = 3;
            TimeSpan totalDuration = MyMediaElement.NaturalDuration.TimeSpan;
            // Truncates to whole seconds. For example, 0.25 of a 200.9-second video gives 50.225,
            // so the position becomes 50 s.
            int doSeek = (int)(totalDuration.TotalSeconds * percentComplete);
            MyMediaElement.Position = new TimeSpan(0, 0, doSeek);
            SetCurrentPosition();
        }
        #endregion

        #region [Play / Status / Command]
        private ICommand _PlayVideoCommand;
        public ICommand PlayVideoCommand
        {
            get { return _PlayVideoCommand; }
            set { _PlayVideoCommand = value; }
        }
        /// <summary>
        /// Cancels any stepping mode and resets the step, then resumes normal playback with the
        /// timer refreshing progress each second.
        /// </summary>
        public void PlayVideo(object param)
        {
            _Rewinding = _Forwarding = false;
            _IncrementalValue = 3;
            MyMediaElement.Play();
            progressTimer.Start();
        }
        /// <summary>
        /// Enabled once an element exists and it is not already playing.
        /// </summary>
        private bool CanPlayVideo(object param)
        {
            bool b = false;
            if (MyMediaElement != null)
            {
                if (MyMediaElement.CurrentState != MediaElementState.Playing)
                {
                    b = true;
                }
            }
            return b;
        }
        #endregion

        #region [Stop / Status / Command]
        private ICommand _StopVideoCommand;
        public ICommand StopVideoCommand
        {
            get { return _StopVideoCommand; }
            set { _StopVideoCommand = value; }
        }
        /// <summary>
        /// Returns the element to its start and halts the timer. It then pushes the new position to
        /// the bindings, so the display does not keep the last tick's value.
        /// </summary>
        public void StopVideo(object param)
        {
            _Rewinding = _Forwarding = false;
            _IncrementalValue = 3;
            MyMediaElement.Stop();
            progressTimer.Stop();
            SetCurrentPosition();
        }
        private bool CanStopVideo(object param)
        {
            bool b = false;
            if (MyMediaElement != null)
            {
                b = true;
            }
            return b;
        }
        #endregion

        #region [Pause / Status / Command]
        private ICommand _PauseVideoCommand;
        public ICommand PauseVideoCommand
        {
            get { return _PauseVideoCommand; }
            set { _PauseVideoCommand = value; }
        }
        /// <summary>
        /// Toggles playback. A playing element is paused, or stopped when it cannot pause, and the
        /// timer halted; in any other state the element plays and the timer restarts.
        /// </summary>
        public void PauseVideo(object param)
        {
            if (MyMediaElement.CurrentState == MediaElementState.Playing)
            {
                if (MyMediaElement.CanPause)
                {
                    MyMediaElement.Pause();
                }
                else
                {
                    MyMediaElement.Stop();
                }
                if (progressTimer.IsEnabled)
                {
                    progressTimer.Stop();
                }
            }
            else
            {
                MyMediaElement.Play();
                progressTimer.Start();
            }
        }
        /// <summary>
        /// Besides computing availability, each evaluation clears rewind/forward stepping. Only the
        /// paused and playing states enable the command.
        /// </summary>
        private bool CanPauseVideo(object param)
        {
            bool b = false;
            _Rewinding = _Forwarding = false;
            _IncrementalValue = 3;
            if (MyMediaElement != null)
            {
                if (MyMediaElement.CurrentState == MediaElementState.Paused || MyMediaElement.CurrentState == MediaElementState.Playing)
                {
                    b = true;
                }
            }
            return b;
        }
        #endregion

        #region [SetVideo / Status / Command]
        private ICommand _SetVideoCommand;
        public ICommand SetVideoCommand
        {
            get { return _SetVideoCommand; }
            set { _SetVideoCommand = value; }
        }
        /// <summary>
        /// The parameter is a video name from the list. The URI becomes the base address, a slash
        /// and the name, and the view's binding to SelectedVideoProperty loads it, which later
        /// raises MediaOpened.
        /// </summary>
        public void SetVideo(object param)
        {
            _Rewinding = _Forwarding = false;
            _IncrementalValue = 3;
            var fullPath = String.Format("{0}/{1}", GetBaseAddress(), (string)param);
            var aUri = new Uri(fullPath, UriKind.RelativeOrAbsolute);
            SelectedVideoProperty = aUri;
            // The timer is null before the first MediaOpened. Stopping it here halts ticks for the
            // outgoing source, since MediaOpened builds a new timer for the next one.
            if (progressTimer != null)
            {
                if (progressTimer.IsEnabled)
                {
                    progressTimer.Stop();
                }
            }
        }
        private bool CanSetVideo(object param)
        {
            return param != null;
        }
        #endregion

        #region [Set FullScreen / Status / Command]
        private ICommand _SetFullScreenCommand;
        public ICommand SetFullScreenCommand
        {
            get { return _SetFullScreenCommand; }
            set { _SetFullScreenCommand = value; }
        }
        /// <summary>
        /// Switches the host to full screen and paints the video into the Grid passed as parameter.
        /// It uses a VideoBrush sourced from the same element, stretched with UniformToFill.
        /// </summary>
        public void SetFullScreen(object param)
        {
            if (MyMediaElement != null)
            {
                _Rewinding = _Forwarding = false;
                _IncrementalValue = 3;
                Content content = Application.Current.Host.Content;
                content.IsFullScreen = true;
                VideoBrush brush = new VideoBrush();
                brush.SetSource(MyMediaElement);
                brush.Stretch = Stretch.UniformToFill;
                Grid g = (Grid)param;
                g.Visibility = Visibility.Visible;
                g.Background = brush;
            }
        }
        /// <summary>
        /// Enabled only while the host is not in full screen.
        /// </summary>
        private bool CanSetFullScreen(object param)
        {
            Content content = Application.Current.Host.Content;
            return !content.IsFullScreen;
        }
        #endregion

        #region [Exit FullScreen / Status / Command]
        private ICommand _ExitFullScreenCommand;
        public ICommand ExitFullScreenCommand
        {
            get { return _ExitFullScreenCommand; }
            set { _ExitFullScreenCommand = value; }
        }
        /// <summary>
        /// Hides the Panel passed as parameter; it does not change the host's full-screen flag.
        /// </summary>
        public void ExitFullScreen(object param)
        {
            Panel p = (Panel)param;
            p.Visibility = Visibility.Collapsed;
        }
        private bool CanExitFullScreen(object param)
        {
            Content content = Application.Current.Host.Content;
            return !content.IsFullScreen;
        }
        #endregion

        #region [Rewind / Status / Command]
        private ICommand _RewindVideoCommand;
        public ICommand RewindVideoCommand
        {
            get { return _RewindVideoCommand; }
            set { _RewindVideoCommand = value; }
        }
        /// <summary>
        /// Switching over from forwarding resets the step, so a change of direction starts over at
        /// 4 seconds; otherwise each press adds 1. The element is paused so that the tick, not
        /// playback, moves the position.
        /// </summary>
        public void RewindVideo(object param)
        {
            if (_Forwarding)
            {
                _IncrementalValue = 3;
            }
            _Rewinding = true;
            _Forwarding = false;
            MyMediaElement.Pause();
            _IncrementalValue += 1;
            if (!progressTimer.IsEnabled)
            {
                progressTimer.Start();
            }
        }
        private bool CanRewindVideo(object param)
        {
            bool b = false;
            if (MyMediaElement != null)
            {
                b = true;
            }
            return b;
        }
        #endregion

        #region [Forward / Status / Command]
        private ICommand _ForwardVideoCommand;
        public ICommand ForwardVideoCommand
        {
            get { return _ForwardVideoCommand; }
            set { _ForwardVideoCommand = value; }
        }
        /// <summary>
        /// Mirrors RewindVideo: a switch from rewinding resets the step, each press adds 1, and the
        /// tick moves the paused element forward.
        /// </summary>
        public void ForwardVideo(object param)
        {
            if (_Rewinding)
            {
                _IncrementalValue = 3;
            }
            _Rewinding = false;
            _Forwarding = true;
            MyMediaElement.Pause();
            _IncrementalValue += 1;
            if (!progressTimer.IsEnabled)
            {
                progressTimer.Start();
            }
        }
        private bool CanForwardVideo(object param)
        {
            bool b = false;
            if (MyMediaElement != null)
            {
                b = true;
            }
            return b;
        }
        #endregion

        /// <summary>
        /// While stepping, works in whole seconds. For example, at 40.7 s forwarding with a step of
        /// 4 gives 44 s; rewinding from 3 s with a step of 5 gives -2 s, which SetCurrentPosition
        /// handles on its next pass.
        /// </summary>
        private void ProgressTimer_Tick(object sender, EventArgs e)
        {
            if (_Rewinding || _Forwarding)
            {
                int newSeconds = (int)MyMediaElement.Position.TotalSeconds;
                if (_Rewinding)
                {
                    newSeconds = (int)(newSeconds - _IncrementalValue);
                }
                if (_Forwarding)
                {
                    newSeconds = (int)(newSeconds + _IncrementalValue);
                }

                MyMediaElement.Position = new TimeSpan(0, 0, newSeconds);
            }
            SetCurrentPosition();
        }

        /// <summary>
        /// Keeps the bound position, progress text and buffering state in step with the element. It
        /// is called by MediaOpened, Seek, StopVideo and every tick.
        /// </summary>
        private void SetCurrentPosition()
        {
            Content content;
            //Check if a rewind before the start or forward past the end
            if (this.CurrentPositionProperty > 0d)
            {
                // The test reads the value stored by the previous call, before the refresh further
                // down overwrites it with the element's current position.
                if (this.CurrentPositionProperty >= this.TotalDurationProperty)
                {
                    content = Application.Current.Host.Content;
                    if (content.IsFullScreen)
                    {
                        content.IsFullScreen = false;
                    }
                    // Zeroing first matters here. StopVideo calls back into this method, and with
                    // a stored value of 0 neither branch fires again, so the nested call only
                    // refreshes the display.
                    this.CurrentPositionProperty = 0d;
                    this.StopVideo(null);
                }
            }
            else
            {
                if (this.CurrentPositionProperty < 0d)
                {
                    content = Application.Current.Host.Content;
                    if (content.IsFullScreen)
                    {
                        content.IsFullScreen = false;
                    }
                    this.CurrentPositionProperty = 0d;
                    this.StopVideo(null);
                }
            }
            // Minutes are floored from the total and can exceed 59; for example, 3725 s shows as
            // "62:05".
            this.CurrentProgressProperty = string.Format("{0}:{1} / {2}:{3}", Math.Floor(MyMediaElement.Position.TotalMinutes).ToString("00"), MyMediaElement.Position.Seconds.ToString("00"), Math.Floor(MyMediaElement.NaturalDuration.TimeSpan.TotalMinutes).ToString("00"), MyMediaElement.NaturalDuration.TimeSpan.Seconds.ToString("00"));
            this.CurrentPositionProperty = MyMediaElement.Position.TotalSeconds;
            this.MediaBufferingProperty = MyMediaElement.CurrentState == MediaElementState.Buffering;
            // BufferingProgress is a 0–1 fraction. For example, 0.456 shows as "46", while the
            // "##" format prints nothing for 0.
            this.MediaBufferingTimeProperty = string.Format("Buffering {0} %", (MyMediaElement.BufferingProgress * 100d).ToString("##"));
        }

        /// <summary>
        /// On a reply without error, appends every returned name, then selects and loads the first.
        /// A reply carrying an error leaves the list untouched.
        /// </summary>
        private void GetListOfVideos()
        {
            SilverlightVideos.GetVideos().Subscribe(p =>
            {
                if (p.EventArgs.Error == null)
                {
                    foreach (string s in p.EventArgs.Result)
                    {
                        SilverlightVideoList.Add(s);
                    }
                    if (SilverlightVideoList.Count > 0)
                    {
                        SelectedVideoInListProperty = 0;
                        SetVideo(SilverlightVideoList[0]);
                    }
                }
            });
        }

        #region [DataBinding Properties / INotifyPropertyChanged]

        public Uri SelectedVideoProperty
        {
            get { return _SelectedVideoProperty; }
            set
            {
                _SelectedVideoProperty = value;
                NotifyPropertyChanged("SelectedVideoProperty");
            }
        }
        public string CurrentProgressProperty
        {
            get { return _CurrentProgressProperty; }
            set
            {
                _CurrentProgressProperty = value;
                NotifyPropertyChanged("CurrentProgressProperty");
            }
        }
        public double TotalDurationProperty
        {
            get { return _TotalDurationProperty; }
            set
            {
                _TotalDurationProperty = value;
                NotifyPropertyChanged("TotalDurationProperty");
            }
        }
        public double CurrentPositionProperty
        {
            get { return _CurrentPositionProperty; }
            set
            {
                _CurrentPositionProperty = value;
                NotifyPropertyChanged("CurrentPositionProperty");
            }
        }
        public int SelectedVideoInListProperty
        {
            get { return _SelectedVideoInListProperty; }
            set
            {
                _SelectedVideoInListProperty = value;
                NotifyPropertyChanged("SelectedVideoInListProperty");
            }
        }
        public bool MediaBufferingProperty
        {
            get { return _MediaBufferingProperty; }
            set
            {
                _MediaBufferingProperty = value;
                NotifyPropertyChanged("MediaBufferingProperty");
                // Entering buffering cancels any rewind/forward stepping and resets the step, so
                // ticks fall back to plain refreshes.
                if (_MediaBufferingProperty)
                {
                    _Rewinding = _Forwarding = false;
                    _IncrementalValue = 3;
                }
            }
        }
        public string MediaBufferingTimeProperty
        {
            get { return _MediaBufferingTimeProperty; }
            set
            {
                _MediaBufferingTimeProperty = value;
                NotifyPropertyChanged("MediaBufferingTimeProperty");
            }
        }

        /// <summary>
        /// The setter is private and skips notification when the same collection instance is
        /// assigned; changes to items are reported by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<string> SilverlightVideoList
        {
            get
            {
                return _SilverlightVideoList;
            }
            private set
            {
                if (SilverlightVideoList == value)
                {
                    return;
                }
                _SilverlightVideoList = value;
                NotifyPropertyChanged("SilverlightVideoList");
            }
        }
        #endregion

        #region [INotifyPropertyChanged]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name; with no subscribers the event is null and
        /// nothing is raised.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
        /// <summary>
        /// Removes the XAP's ClientBin path from the host source URI and appends the Video folder,
        /// so video names resolve to files in that folder beside ClientBin.
        /// </summary>
        private string GetBaseAddress()
        {
            //Easier way to get hosting location of the XAP
            //http://stackoverflow.com/questions/4026404/silverlight-app-getting-web-site-address-from-xap
            var XAP = "/ClientBin/MVVMVideoPlayer_Test.xap";
            // Replace removes every occurrence of the XAP path, and a Source without it is
            // returned whole.
            var urlBase = Application.Current.Host.Source.AbsoluteUri.Replace(XAP, "");
            //Get the Default Video Folder
            var DefaultVideoFolder = "Video";


            return string.Format("{0}/{1}", urlBase, DefaultVideoFolder);
        }
    }
}
