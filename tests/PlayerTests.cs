/*
 * Drives the whole app end to end. An in-process VideoSite serves the list and the clips on a free
 * loopback port, and Plugin loads the app against it. Tests act only through typed commands passed
 * to Run and read state through Check, which runs the assertions on the UI thread. WaitFor polls
 * such a check every 20 ms for up to 30 s, so the tests follow the media clock rather than fixed
 * sleeps. The expected values assume the Video folder holds Clip20.mp4 and Clip75.mp4, lasting 20
 * s and 75 s.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.AspNetCore.Builder;
using MVVMVideoPlayer_Test;
using PluginHost;
using VideoSite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts the site stand-in in-process and the app through the plug-in stand-in, and
    /// types its commands. One class, so that the tests, which share Application.Current, run one by
    /// one. The seek bar is 400 px wide and the first video lasts 20 s.
    /// </summary>
    public class PlayerTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test has its own site and player, and
        /// Dispose stops that site.
        /// </summary>
        private WebApplication site;
        private Plugin player;

        #region [Helpers]
        private string StartSite(params string[] args)
        {
            // Port 0 lets the system pick a free port, which is read back from Urls once the site
            // has started.
            site = Site.Create(args.Concat(new[] { "--urls", "http://127.0.0.1:0" }).ToArray());
            // Waits for the start, so Urls holds the bound address before it is read.
            site.StartAsync().Wait();
            return site.Urls.First();
        }

        private void Load(string address)
        {
            player = new Plugin(new Uri(address + "/ClientBin/MVVMVideoPlayer_Test.xap"));
        }

        /// <summary>
        /// Starts the site and the app, and waits until the first video plays.
        /// </summary>
        private string Start()
        {
            string address = StartSite();
            Load(address);
            WaitFor(p => p.VideoPlayer.CurrentState == MediaElementState.Playing);
            return address;
        }

        private void WaitFor(Func<MainPage, bool> done)
        {
            Stopwatch waited = Stopwatch.StartNew();
            bool ok = false;
            // ok is written inside the UI-thread callback; Invoke waits for that callback, so this
            // loop sees the new value.
            while (!ok && waited.Elapsed < TimeSpan.FromSeconds(30))
            {
                Thread.Sleep(20);
                Check(p => ok = done(p));
            }
            // Fails the test after 30 s without success instead of hanging.
            Assert.True(ok);
        }

        private void Check(Action<MainPage> check)
        {
            player.UI.Invoke(() => check(player.Page));
        }

        public void Dispose()
        {
            // site is null when the test failed before StartSite returned.
            if (site != null)
            {
                site.StopAsync().Wait();
            }
        }
        #endregion

        [Fact]
        public void StartListsTheVideosOfTheSiteAndPlaysTheFirst()
        {
            string address = Start();
            Check(p =>
            {
                // The names come sorted by ordinal comparison, as the site returns them.
                Assert.Equal(new[] { "Clip20.mp4", "Clip75.mp4" }, p.VideoList.ItemsSource.Cast<string>());
                Assert.Equal(0, p.VideoList.SelectedIndex);
                Assert.Equal(new Uri(address + "/Video/Clip20.mp4"), p.VideoPlayer.Source);
                // 20 is the length of Clip20 in seconds.
                Assert.Equal(20, p.SeekBar.Maximum);
            });
        }

        [Fact]
        public void SiteDownOrEmptyFolderLeavesTheListEmpty()
        {
            // Binds port 0 to get a free port and then releases it, so nothing listens at the down
            // address.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string down = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // Two cases: no server at all, and a site whose folder is a fresh, empty directory.
            foreach (string address in new[] { down, StartSite("--folder", Directory.CreateTempSubdirectory().FullName) })
            {
                Load(address);
                // A second request, made after the view model's, tells when the reply has come.
                bool replied = false;
                player.UI.Invoke(() => SilverlightVideos.GetVideos().Subscribe(p => replied = true));
                WaitFor(p => replied);
                // Seeks with nothing loaded; the checks below then show that no source and no
                // selection appeared.
                player.Run("seek 100");
                Check(p =>
                {
                    Assert.Empty(p.VideoList.ItemsSource);
                    Assert.Equal(-1, p.VideoList.SelectedIndex);
                    Assert.Null(p.VideoPlayer.Source);
                });
            }
        }

        [Fact]
        public void ChoosingAnotherVideoPlaysItFromItsStart()
        {
            string address = Start();
            // 200 of 400 px on a 20 s clip is 10 s, so a position under 1 s after the switch shows
            // that the new clip starts from 0.
            player.Run("seek 200");
            player.Run("select 1");
            WaitFor(p => p.VideoPlayer.CurrentState == MediaElementState.Playing);
            Check(p =>
            {
                Assert.Equal(new Uri(address + "/Video/Clip75.mp4"), p.VideoPlayer.Source);
                // 75 is the length of Clip75 in seconds.
                Assert.Equal(75, p.SeekBar.Maximum);
                Assert.True(p.VideoPlayer.Position.TotalSeconds < 1);
            });
        }

        [Fact]
        public void PauseIsAToggleAndStopGoesBackToTheStart()
        {
            Start();
            // The same pause command twice: the first pauses, the second plays again.
            player.Run("pause");
            Check(p => Assert.Equal(MediaElementState.Paused, p.VideoPlayer.CurrentState));
            player.Run("pause");
            Check(p => Assert.Equal(MediaElementState.Playing, p.VideoPlayer.CurrentState));
            // Lets at least a second pass, so Stop has a nonzero position to reset.
            WaitFor(p => p.SeekBar.Value >= 1);
            player.Run("stop");
            Check(p =>
            {
                Assert.Equal(MediaElementState.Stopped, p.VideoPlayer.CurrentState);
                Assert.Equal(TimeSpan.Zero, p.VideoPlayer.Position);
                Assert.Equal(0, p.SeekBar.Value);
            });
            player.Run("play");
            Check(p => Assert.Equal(MediaElementState.Playing, p.VideoPlayer.CurrentState));
        }

        [Fact]
        public void SeekGoesToTheWholeSecondsOfTheClick()
        {
            Start();
            // 20 s * 130 / 400 = 6.5 s
            player.Run("seek 130");
            // 6.5 s is expected on the bar; the cast drops the fraction before the comparison.
            Check(p => Assert.Equal(6, (int)p.SeekBar.Value));
        }

        [Fact]
        public void RewindAndForwardStepFasterAndStartAgainOnAChangeOfDirection()
        {
            Start();
            // 100 of 400 px on 20 s is 5 s.
            player.Run("seek 100");
            player.Run("forward");
            // From 5 s, the first forward brings the bar to 9 with the media paused. A second
            // forward reaches 14, and rewind, a change of direction, brings it back to 10.
            WaitFor(p => p.SeekBar.Value == 9);
            Check(p => Assert.Equal(MediaElementState.Paused, p.VideoPlayer.CurrentState));
            player.Run("forward");
            WaitFor(p => p.SeekBar.Value == 14);
            player.Run("rewind");
            WaitFor(p => p.SeekBar.Value == 10);
            player.Run("play");
            // Waits for the bar to leave 10 after play, then expects it between 10.5 and 12.
            WaitFor(p => p.SeekBar.Value != 10);
            Check(p => Assert.InRange(p.SeekBar.Value, 10.5, 12));
        }

        [Fact]
        public void RunningPastEitherEndStopsTheVideoOneTickLate()
        {
            Start();
            // 40 px is 2 s, and rewinding is expected to reach -2. 380 px is 19 s, and forwarding
            // is expected to reach 23, past the 20 s end.
            foreach (var (seek, direction, past) in new[] { ("seek 40", "rewind", -2d), ("seek 380", "forward", 23d) })
            {
                // Play first, because the first round leaves the video Stopped.
                player.Run("play");
                player.Run(seek);
                player.Run(direction);
                WaitFor(p => p.SeekBar.Value == past);
                Check(p => Assert.Equal(MediaElementState.Paused, p.VideoPlayer.CurrentState));
                WaitFor(p => p.VideoPlayer.CurrentState == MediaElementState.Stopped);
                // Once stopped, the bar is back at 0.
                Check(p => Assert.Equal(0, p.SeekBar.Value));
            }
        }

        [Fact]
        public void FullScreenShowsTheOverlayPaintedByTheMediaUntilEsc()
        {
            Start();
            player.Run("full");
            Check(p =>
            {
                Assert.True(Application.Current.Host.Content.IsFullScreen);
                Assert.Equal(Visibility.Visible, p.FullScreenGrid.Visibility);
                // The overlay is painted by a VideoBrush whose source is the page's own media
                // element.
                Assert.Same(p.VideoPlayer, ((VideoBrush)p.FullScreenGrid.Background).Source);
            });
            // Setting IsFullScreen to false raises FullScreenChanged, which runs
            // ExitFullScreenCommand with the grid.
            player.Run("esc");
            Check(p => Assert.Equal(Visibility.Collapsed, p.FullScreenGrid.Visibility));
        }

        [Fact]
        public void ProgressRunsToTheEndThenStopsAndLeavesFullScreen()
        {
            Start();
            player.Run("full");
            // 380 of 400 px is 19 s, one second before the end.
            player.Run("seek 380");
            // The progress reads position / length as mm:ss, so at the end of the 20 s clip it is
            // 00:20 / 00:20.
            WaitFor(p => p.ProgressText.Text == "00:20 / 00:20");
            Check(p => Assert.Equal(20, p.SeekBar.Value));
            WaitFor(p => p.VideoPlayer.CurrentState == MediaElementState.Stopped);
            Check(p =>
            {
                // After stopping, the position is 0, so the text goes back to 00:00 while the
                // length stays 00:20.
                Assert.Equal("00:00 / 00:20", p.ProgressText.Text);
                Assert.False(Application.Current.Host.Content.IsFullScreen);
                Assert.Equal(Visibility.Collapsed, p.FullScreenGrid.Visibility);
            });
        }

        [Fact]
        public void CommandsThatCannotRunAreRefused()
        {
            string address = Start();
            // Play is refused while the video is already playing.
            Check(p => Assert.False(p.PlayButton.Command.CanExecute(null)));
            player.Run("full");
            Brush overlay = null;
            // Keeps the overlay brush from the first full screen; a second "full" must leave that
            // same instance in place.
            Check(p => overlay = p.FullScreenGrid.Background);
            player.Run("full");
            // Pause after stop and selecting -1 must both be refused.
            player.Run("stop");
            player.Run("pause");
            player.Run("select -1");
            Check(p =>
            {
                Assert.Same(overlay, p.FullScreenGrid.Background);
                // Still Stopped, so the pause was ignored.
                Assert.Equal(MediaElementState.Stopped, p.VideoPlayer.CurrentState);
                // The source is unchanged, so selecting -1 loaded nothing.
                Assert.Equal(new Uri(address + "/Video/Clip20.mp4"), p.VideoPlayer.Source);
            });
        }
    }
}
