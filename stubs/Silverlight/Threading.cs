// Stand-in for the Silverlight plug-in's UI thread and its DispatcherTimer.
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace System.Windows.Threading
{
    /// <summary>
    /// The UI thread: a loop that runs what is posted to it one at a time, with itself as the
    /// SynchronizationContext, so that awaits, WCF completions and timer ticks come back to it.
    /// </summary>
    public class Dispatcher : SynchronizationContext
    {
        private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        public Dispatcher()
        {
            Thread thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            queue.Add(() => d(state));
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it; its exception is thrown here.
        /// </summary>
        public void Invoke(Action action)
        {
            Task task = new Task(action);
            queue.Add(task.RunSynchronously);
            task.GetAwaiter().GetResult();
        }

        private void Run()
        {
            SetSynchronizationContext(this);
            foreach (Action action in queue.GetConsumingEnumerable())
            {
                action();
            }
        }
    }

    /// <summary>
    /// Ticks on the thread that made it, once an Interval while enabled.
    /// </summary>
    public class DispatcherTimer
    {
        private readonly SynchronizationContext ui = SynchronizationContext.Current;
        private Timer timer;

        public event EventHandler Tick;

        public TimeSpan Interval { get; set; }
        public bool IsEnabled
        {
            get { return timer != null; }
        }

        public void Start()
        {
            Stop();
            Timer started = null;
            started = timer = new Timer(_ => ui.Post(OnTick, started), null, Interval, Interval);
        }

        public void Stop()
        {
            if (timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        private void OnTick(object started)
        {
            // A tick that was already on its way when the timer stopped is dropped.
            if (timer == started && Tick != null)
            {
                Tick(this, EventArgs.Empty);
            }
        }
    }
}
