// Stand-in for the Silverlight runtime's MediaElement: it opens MP4 files over HTTP and keeps the
// position with the clock. There is no decoding and no picture.
using System.Buffers.Binary;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Windows.Media;

namespace System.Windows.Controls
{
    public class MediaElement : FrameworkElement
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly Stopwatch clock = new Stopwatch();
        private TimeSpan position;
        private Uri source;

        public event EventHandler MediaOpened;

        public MediaElementState CurrentState { get; private set; }
        public Duration NaturalDuration { get; private set; }
        public double BufferingProgress { get; private set; }
        public bool CanPause
        {
            get { return true; }
        }

        /// <summary>
        /// Setting a new address opens it. MediaOpened comes on the thread that set it.
        /// </summary>
        public Uri Source
        {
            get { return source; }
            set
            {
                if (Equals(source, value))
                {
                    return;
                }
                source = value;
                position = TimeSpan.Zero;
                CurrentState = MediaElementState.Opening;
                Open(value);
            }
        }

        /// <summary>
        /// While playing, the position runs with the clock and halts at the end. A position that is
        /// set is kept as given.
        /// </summary>
        public TimeSpan Position
        {
            get
            {
                if (CurrentState != MediaElementState.Playing)
                {
                    return position;
                }
                TimeSpan now = position + clock.Elapsed;
                return now < NaturalDuration.TimeSpan ? now : NaturalDuration.TimeSpan;
            }
            set
            {
                position = value;
                clock.Restart();
            }
        }

        public void Play()
        {
            Position = Position;
            CurrentState = MediaElementState.Playing;
        }

        public void Pause()
        {
            position = Position;
            CurrentState = MediaElementState.Paused;
        }

        public void Stop()
        {
            position = TimeSpan.Zero;
            CurrentState = MediaElementState.Stopped;
        }

        private async void Open(Uri uri)
        {
            TimeSpan duration;
            try
            {
                duration = ReadDuration(await Http.GetByteArrayAsync(uri), 0);
            }
            catch (Exception)
            {
                if (uri == source)
                {
                    CurrentState = MediaElementState.Closed;
                }
                return;
            }
            if (uri != source)
            {
                return;
            }
            NaturalDuration = new Duration(duration);
            BufferingProgress = 1;
            CurrentState = MediaElementState.Stopped;
            if (MediaOpened != null)
            {
                MediaOpened(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Walks the MP4 boxes into 'moov' to its movie header, 'mvhd', whose duration is counted
        /// in timescale units.
        /// </summary>
        private static TimeSpan ReadDuration(byte[] data, int at)
        {
            while (at + 8 <= data.Length)
            {
                string type = Encoding.ASCII.GetString(data, at + 4, 4);
                if (type == "mvhd")
                {
                    Span<byte> header = data.AsSpan(at + (data[at + 8] == 1 ? 28 : 20));
                    double duration = data[at + 8] == 1 ? BinaryPrimitives.ReadUInt64BigEndian(header.Slice(4)) : BinaryPrimitives.ReadUInt32BigEndian(header.Slice(4));
                    return TimeSpan.FromSeconds(duration / BinaryPrimitives.ReadUInt32BigEndian(header));
                }
                long size = BinaryPrimitives.ReadUInt32BigEndian(data.AsSpan(at));
                size = type == "moov" ? 8 : size == 1 ? (long)BinaryPrimitives.ReadUInt64BigEndian(data.AsSpan(at + 8)) : size;
                if (size < 8)
                {
                    break;
                }
                at += (int)size;
            }
            throw new InvalidDataException("No movie header");
        }
    }
}
