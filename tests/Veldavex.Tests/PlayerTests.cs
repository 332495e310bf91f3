using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using AxRealAudioObjects;
using Veldavex.Presentation.RealPlayer.Controller;
using Veldavex.Presentation.RealPlayer.Model;
using Veldavex.Presentation.RealPlayer.View;
using Xunit;

namespace Veldavex.Tests
{
    /// <summary>
    /// Runs the player as its start does, acting on it once it is shown; the program must exit.
    /// </summary>
    public class PlayerTests
    {
        private const string Url = "http://www.russiantvonline.com/video/p01.rm";
        /// <summary>
        /// Win32 WM_APPCOMMAND, sent to the form's WndProc below.
        /// </summary>
        private const int AppCommand = 0x0319;

        /// <summary>
        /// Reads a private instance field by reflection; a wrong name makes GetField return null
        /// and this throws NullReferenceException.
        /// </summary>
        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Builds the controller the way program start does, then runs the steps once the form is
        /// shown. The failure check after ShowPlayer only works if ShowPlayer returns after the
        /// form closes. The player is returned so tests can inspect it after exit.
        /// </summary>
        private static AxRealAudio Play(string url, Action<RealPlayerPresenterProxy, RealPlayerForm, AxRealAudio> steps)
        {
            var proxy = new RealPlayerPresenterProxy();
            proxy.StartCommand = new PlayCommand { VideoUrl = url };
            var controller = new RealPlayerController(proxy);
            var form = (RealPlayerForm)Field(controller, "_form");
            var player = (AxRealAudio)Field(form, "_realPlayer");

            Exception failure = null;
            // A Windows Forms timer ticks on the UI thread, so Tick may close the form directly.
            // 10000 ms gives the steps and the exit 10 seconds.
            var timeout = new Timer { Interval = 10000 };
            timeout.Tick += delegate
            {
                timeout.Stop();
                // An exception already thrown by the steps is kept rather than replaced by the
                // timeout.
                failure = failure ?? new TimeoutException("The player did not exit.");
                form.Close();
            };
            form.Shown += delegate
            {
                // Started only once shown, so startup time does not count toward the limit.
                timeout.Start();
                try
                {
                    steps(proxy, form, player);
                }
                catch (Exception exc)
                {
                    // Caught here so it is not lost in the message loop; it is rethrown after
                    // ShowPlayer returns.
                    failure = exc;
                    form.Close();
                }
            };

            controller.ShowPlayer();
            timeout.Dispose();
            if (failure != null)
            {
                // Rethrows with the original stack trace.
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
            return player;
        }

        [Fact]
        public void StartPlaysTheUrlInTheWorkingArea()
        {
            Play(Url, (proxy, form, player) =>
            {
                Assert.Equal(Url, player.Source);
                Assert.Equal(3, player.GetPlayState());
                Assert.True(form.Visible);
                Assert.Equal(Screen.PrimaryScreen.WorkingArea.Size, player.Size);
                // Stop makes the program exit; without it the test fails on the timeout.
                proxy.SendCommand(new StopCommand());
            });
        }

        [Fact]
        public void StopEndsTheProgram()
        {
            AxRealAudio stopped = Play(Url, (proxy, form, player) => proxy.SendCommand(new StopCommand()));

            Assert.Equal(0, stopped.GetPlayState());
        }

        [Fact]
        public void AnErrorStopsThePlayer()
        {
            // No steps run here: the player must stop and exit on its own after the error.
            AxRealAudio stopped = Play("not a url", (proxy, form, player) => { });

            Assert.Equal(0, stopped.GetPlayState());
        }

        [Fact]
        public void PauseAndResume()
        {
            Play(Url, (proxy, form, player) =>
            {
                proxy.SendCommand(new PauseCommand());
                Assert.Equal(4, player.GetPlayState());

                proxy.SendCommand(new PauseCommand());
                Assert.Equal(3, player.GetPlayState());
                proxy.SendCommand(new StopCommand());
            });
        }

        [Fact]
        public void FastForwardAndRewindStayWithinTheClip()
        {
            Play(Url, (proxy, form, player) =>
            {
                int length = player.GetLength();
                // For example, a 180000 length gives a 10000 step.
                int step = length / 18;

                proxy.SendCommand(new RewindCommand());
                // Rewinding at the start stays at 0 rather than going negative.
                Assert.Equal(0, player.GetPosition());
                proxy.SendCommand(new FastForwardCommand());
                Assert.Equal(step, player.GetPosition());

                // Only 1000 remains, which is less than a step, so fast forward should stop at the
                // end.
                player.SetPosition(length - 1000);
                proxy.SendCommand(new FastForwardCommand());
                Assert.Equal(length, player.GetPosition());
                proxy.SendCommand(new RewindCommand());
                Assert.Equal(length - step, player.GetPosition());
                proxy.SendCommand(new StopCommand());
            });
        }

        [Fact]
        public void AnAppCommandCodeReachesItsHandler()
        {
            Play(Url, (proxy, form, player) =>
            {
                // WM_APPCOMMAND for APPCOMMAND_MEDIA_PAUSE (47) from a key, then MEDIA_STOP (13).
                MethodInfo wndProc = typeof(RealPlayerForm).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
                // WndProc is protected, hence reflection. The command sits in the high word of
                // lParam: 47 << 16 = 0x2F0000.
                wndProc.Invoke(form, new object[] { Message.Create(form.Handle, AppCommand, form.Handle, new IntPtr(47 << 16)) });
                Assert.Equal(4, player.GetPlayState());

                wndProc.Invoke(form, new object[] { Message.Create(form.Handle, AppCommand, form.Handle, new IntPtr(13 << 16)) });
            });
        }

        [Fact]
        public void PlayAgainTogglesTheZoomInFullScreenOnly()
        {
            Play(Url, (proxy, form, player) =>
            {
                // Starts from a normal window so that replaying is checked outside full screen.
                proxy.SendCommand(new NormalSizeCommand());
                Rectangle window = form.Bounds;
                proxy.SendCommand(new PlayCommand { VideoUrl = Url });
                Assert.Equal(window, form.Bounds);

                Rectangle screen = Screen.PrimaryScreen.Bounds;
                proxy.SendCommand(new FullScreenCommand());
                proxy.SendCommand(new PlayCommand { VideoUrl = Url });
                // The zoom extends 200 beyond each side horizontally and 100 vertically. For
                // example, 1920x1080 gives (-200, -100, 2320, 1280).
                Assert.Equal(new Rectangle(-200, -100, screen.Width + 400, screen.Height + 200), form.Bounds);
                proxy.SendCommand(new PlayCommand { VideoUrl = Url });
                // A further play switches the zoom back off.
                Assert.Equal(screen, form.Bounds);
                proxy.SendCommand(new StopCommand());
            });
        }
    }
}
