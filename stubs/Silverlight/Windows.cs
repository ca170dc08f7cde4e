// Stand-in for the Silverlight runtime: the System.Windows types that the app calls, plain.
using System;
using System.Windows.Input;
using System.Windows.Interop;

namespace System.Windows
{
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class StartupEventArgs : EventArgs
    {
    }

    public class Application
    {
        public Application()
        {
            Current = this;
            Host = new SilverlightHost();
        }

        public static Application Current { get; private set; }
        public SilverlightHost Host { get; private set; }
        public UIElement RootVisual { get; set; }
        public event StartupEventHandler Startup;

        /// <summary>
        /// What the plug-in does once the application is created.
        /// </summary>
        public void RaiseStartup()
        {
            if (Startup != null)
            {
                Startup(this, new StartupEventArgs());
            }
        }
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan)
        {
            TimeSpan = timeSpan;
        }

        public TimeSpan TimeSpan { get; private set; }
    }

    public class UIElement
    {
        public Visibility Visibility { get; set; }
        public event MouseButtonEventHandler MouseLeftButtonDown;

        /// <summary>
        /// What the plug-in does on a left click at a point of this element.
        /// </summary>
        public virtual void Click(Point position)
        {
            if (MouseLeftButtonDown != null)
            {
                MouseLeftButtonDown(this, new MouseButtonEventArgs(position));
            }
        }
    }

    /// <summary>
    /// There is no layout pass: ActualWidth is the Width that the view gives.
    /// </summary>
    public class FrameworkElement : UIElement
    {
        public object DataContext { get; set; }
        public double Width { get; set; }
        public double ActualWidth
        {
            get { return Width; }
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Uri Source { get; set; }
        public Content Content { get; } = new Content();
    }

    public class Content
    {
        private bool isFullScreen;

        public event EventHandler FullScreenChanged;

        public bool IsFullScreen
        {
            get { return isFullScreen; }
            set
            {
                // Any change is applied and announced at once. Silverlight enters full screen only
                // from a user-initiated event such as a click.
                if (isFullScreen != value)
                {
                    isFullScreen = value;
                    if (FullScreenChanged != null)
                    {
                        FullScreenChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
    }
}

namespace System.Windows.Input
{
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class MouseButtonEventArgs : EventArgs
    {
        private readonly Point position;

        public MouseButtonEventArgs(Point position)
        {
            this.position = position;
        }

        /// <summary>
        /// The position is already relative to the element that was clicked.
        /// </summary>
        public Point GetPosition(UIElement relativeTo)
        {
            // relativeTo is ignored and the stored point is returned, whereas Silverlight converts
            // the position into relativeTo's coordinates.
            return position;
        }
    }
}

namespace System.Windows.Media
{
    public enum Stretch
    {
        /// <summary>
        /// UniformToFill is the only value here, so it is 0; in Silverlight it is 3, after None,
        /// Fill and Uniform.
        /// </summary>
        UniformToFill
    }

    public enum MediaElementState
    {
        Closed,
        Opening,
        Buffering,
        Playing,
        Paused,
        Stopped
    }

    public class Brush
    {
    }

    public class VideoBrush : Brush
    {
        public Stretch Stretch { get; set; }
        public Controls.MediaElement Source { get; private set; }

        public void SetSource(Controls.MediaElement source)
        {
            Source = source;
        }
    }
}
