using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Microsoft.AspNetCore.Builder;
using MVVMVideoPlayer_Test;
using VideoSite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the app on the UI thread of the Silverlight stand-in, against the site stand-in started
    /// in-process. One class, so that the tests, which share Application.Current, run one by one.
    /// </summary>
    public class PlayerTests : IDisposable
    {
        private readonly Dispatcher ui = new Dispatcher();
        private WebApplication site;

        private string StartSite(params string[] args)
        {
            site = Site.Create(args.Concat(new[] { "--urls", "http://127.0.0.1:0" }).ToArray());
            site.StartAsync().Wait();
            return site.Urls.First();
        }

        private MainViewModel Start(string siteAddress)
        {
            MainViewModel model = null;
            ui.Invoke(() =>
            {
                new Application().Host.Source = new Uri(siteAddress + "/ClientBin/MVVMVideoPlayer_Test.xap");
                model = new MainViewModel();
            });
            return model;
        }

        private void WaitFor(Func<bool> done)
        {
            Stopwatch waited = Stopwatch.StartNew();
            bool ok = false;
            while (!ok && waited.Elapsed < TimeSpan.FromSeconds(30))
            {
                Thread.Sleep(50);
                ui.Invoke(() => ok = done());
            }
            Assert.True(ok);
        }

        public void Dispose()
        {
            if (site != null)
            {
                site.StopAsync().Wait();
            }
        }

        [Fact]
        public void StartListsTheVideosOfTheSiteAndLoadsTheFirst()
        {
            string address = StartSite();
            MainViewModel model = Start(address);
            WaitFor(() => model.SelectedVideoProperty != null);
            ui.Invoke(() =>
            {
                Assert.Equal(new[] { "Clip20.mp4", "Clip75.mp4" }, model.SilverlightVideoList);
                Assert.Equal(0, model.SelectedVideoInListProperty);
                Assert.Equal(new Uri(address + "/Video/Clip20.mp4"), model.SelectedVideoProperty);
            });
        }

        [Fact]
        public void SiteDownOrEmptyFolderLeavesTheListEmpty()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string down = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string empty = StartSite("--folder", Directory.CreateTempSubdirectory().FullName);
            foreach (string address in new[] { down, empty })
            {
                MainViewModel model = Start(address);
                // A second request, made after the view model's, tells when the reply has come.
                bool replied = false;
                ui.Invoke(() => SilverlightVideos.GetVideos().Subscribe(p => replied = true));
                WaitFor(() => replied);
                ui.Invoke(() =>
                {
                    Assert.Empty(model.SilverlightVideoList);
                    Assert.Equal(-1, model.SelectedVideoInListProperty);
                    Assert.Null(model.SelectedVideoProperty);
                });
            }
        }
    }
}
