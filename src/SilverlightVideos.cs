using System;
using System.Reactive;
using System.Reactive.Linq;
using MVVMVideoPlayer_Test.wsVideos;

namespace MVVMVideoPlayer_Test
{
    /// <summary>
    /// The videos of the hosting site, from its web service.
    /// </summary>
    public static class SilverlightVideos
    {
        /// <summary>
        /// Asks the service once. The reply is kept, so it reaches the subscriber however soon it
        /// comes.
        /// </summary>
        public static IObservable<EventPattern<GetVideosCompletedEventArgs>> GetVideos()
        {
            WebServiceSoapClient client = new WebServiceSoapClient();
            var completed = Observable.FromEventPattern<GetVideosCompletedEventArgs>(h => client.GetVideosCompleted += h, h => client.GetVideosCompleted -= h).Take(1).Replay();
            completed.Connect();
            client.GetVideosAsync();
            return completed;
        }
    }
}
