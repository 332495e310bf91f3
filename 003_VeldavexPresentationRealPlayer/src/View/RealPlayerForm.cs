/*
 * Hosts a RealPlayer ActiveX control in a borderless, top-most, maximized window and maps commands
 * onto the control's playback calls. The constructor sets up the control, then registers each
 * command type with a number and a handler in CommandManager. When the form is first shown,
 * StartCommand is dispatched through RealPlayerPresenterProxy_Command so that StartPlayer loads
 * the URL and plays it. Hardware keys arrive in WndProc and are dispatched the same way. When the
 * control reports the stopped state, the Mce and taskbar changes are undone and the application
 * exits.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Veldavex.Presentation.RealPlayer.Controller;
using Veldavex.Presentation.RealPlayer.Model;
using Veldavex.Business.Logging;

namespace Veldavex.Presentation.RealPlayer.View
{
    public partial class RealPlayerForm : Form
    {
        #region Nested Enums

        /// <summary>
        /// These values are compared with the numbers the control reports through lNewState and
        /// GetPlayState, so they must keep these exact values; any other state falls to the default
        /// branches.
        /// </summary>
        private enum PlayState
        {
            Stopped = 0,
            Playing = 3,
            Paused = 4
        }

        /// <summary>
        /// Only honoured while full screen; see ToggleZoomMode.
        /// </summary>
        private enum ZoomMode
        {
            Default = 0,
            WideScreen = 1
        }

        #endregion

        private ZoomMode _zoomMode = ZoomMode.Default;
        private bool _isFullScreen;
        /// <summary>
        /// Must be set before the form is shown; if it is null, RealPlayerForm_Shown requests no
        /// playback.
        /// </summary>
        public ICommand StartCommand;

        public RealPlayerForm()
        {
            InitializeComponent();
            InitializeRealPlayer();
            InitializeBindings();
        }

        public void RealPlayerPresenterProxy_Command(object sender, CommandArgs e)
        {
            // Forwards the wrapped command to CommandManager together with the original sender and
            // arguments.
            CommandManager.DispatchCommand(sender, e.Command, e);
        }

        private void InitializeRealPlayer()
        {
            // The control is limited to its image window and keeps its aspect ratio, and both
            // event handlers are attached before error reporting is switched on.
            _realPlayer.SetControls("ImageWindow");
            _realPlayer.SetMaintainAspect(true);
            _realPlayer.OnPlayStateChange += _realPlayer_OnPlayStateChange;
            _realPlayer.OnErrorMessage += _realPlayer_OnErrorMessage;
            _realPlayer.SetWantErrors(true);
            MakeVisible();
            MceController.HideMce();
        }

        private void InitializeBindings()
        {
            // Each command is paired with a number and a handler; the two window-size commands
            // both use 0.
            CommandManager.RegisterBinding(new PlayCommand(), 46, StartPlayer);
            CommandManager.RegisterBinding(new PauseCommand(), 47, PausePlayer);
            CommandManager.RegisterBinding(new StopCommand(), 13, StopPlayer);
            CommandManager.RegisterBinding(new NextEntryCommand(), 11, NextTrack);
            CommandManager.RegisterBinding(new PreviousEntryCommand(), 12, PreviousTrack);
            CommandManager.RegisterBinding(new FastForwardCommand(), 49, FastForward);
            CommandManager.RegisterBinding(new RewindCommand(), 50, Rewind);
            CommandManager.RegisterBinding(new FullScreenCommand(), 0, SetFullScreenMode);
            CommandManager.RegisterBinding(new NormalSizeCommand(), 0, SetNormalSizeMode);
        }

        private void _realPlayer_OnPlayStateChange(object sender, AxRealAudioObjects.DRealAudioEvents_OnPlayStateChangeEvent e)
        {
            // Stopping is terminal: Mce and the taskbar are restored and the application exits, so
            // StopPlayer and the error handler both end the program once the control reports
            // Stopped.
            if (e.lNewState == (int)PlayState.Stopped)
            {
                MceController.RestoreMce();
                MceController.RestoreTaskbar();
                Application.Exit();
            }
            else if (e.lNewState == (int)PlayState.Playing && WindowState == FormWindowState.Maximized)
            {
                // When playback starts in a maximized window, the control is sized to the primary
                // screen's working area and the window is brought to the front again.
                _realPlayer.Size = Screen.PrimaryScreen.WorkingArea.Size;
                MakeVisible();
            }
        }

        private void _realPlayer_OnErrorMessage(object sender, AxRealAudioObjects.DRealAudioEvents_OnErrorMessageEvent e)
        {
            LogManager.Error("RealPlayer error: " + e);
            // The error is logged and then turned into a stop, which leads to the exit path in
            // OnPlayStateChange.
            StopPlayer(sender, new CommandArgs(null));
        }

        private void SetFullScreenMode(object sender, CommandArgs e)
        {
            MceController.HideMce();
            MceController.HideTaskbar();
            // The timer hides the cursor after its one-second interval; SetNormalSizeMode shows it
            // again.
            _mouseTimer.Start();
            FormBorderStyle = FormBorderStyle.None;
            WindowState = FormWindowState.Maximized;
            _isFullScreen = true;
        }

        private void SetNormalSizeMode(object sender, CommandArgs e)
        {
            MceController.RestoreMce();
            MceController.RestoreTaskbar();
            Cursor.Show();
            FormBorderStyle = FormBorderStyle.Sizable;
            WindowState = FormWindowState.Normal;
            _isFullScreen = false;
        }

        private void ToggleZoomMode()
        {
            // Outside full screen the call does nothing, and _zoomMode keeps its value.
            if (_isFullScreen)
            {
                switch (_zoomMode)
                {
                    case ZoomMode.Default:
                        _zoomMode = ZoomMode.WideScreen;
                        break;
                    case ZoomMode.WideScreen:
                        _zoomMode = ZoomMode.Default;
                        break;
                }
                switch (_zoomMode)
                {
                    // Default returns to a borderless window that covers the whole primary screen.
                    case ZoomMode.Default:
                        FormBorderStyle = FormBorderStyle.None;
                        WindowState = FormWindowState.Maximized;
                        Location = new Point(0, 0);
                        Bounds = Screen.PrimaryScreen.Bounds;
                        break;
                    case ZoomMode.WideScreen:
                        FormBorderStyle = FormBorderStyle.Sizable;
                        WindowState = FormWindowState.Normal;
                        // WideScreen oversizes the window past every screen edge to crop the
                        // picture; on a 1920x1080 screen the bounds become (-200, -100, 2320,
                        // 1280).
                        Bounds = new Rectangle(-200, -100, Screen.PrimaryScreen.Bounds.Width + 400, Screen.PrimaryScreen.Bounds.Height + 200);
                        break;
                }
            }
        }

        private void ShowRealPlayer()
        {
            Show();
            Activate();
            MakeVisible();
        }

        private void MakeVisible()
        {
            uint processId;
            // Our window's thread is attached to the foreground thread's input so that
            // BringWindowToTop and SetActiveWindow may take focus. It is detached right after. A
            // thread cannot be attached to itself, hence the check.
            uint foregroundThreadId = NativeMethods.GetWindowThreadProcessId(NativeMethods.GetForegroundWindow(), out processId);
            // processId is only an out target here; only the thread ids are compared.
            uint threadId = NativeMethods.GetWindowThreadProcessId(Handle, out processId);
            if (foregroundThreadId != threadId)
            {
                NativeMethods.AttachThreadInput(foregroundThreadId, threadId, true);
                int hwnd = Handle.ToInt32();
                NativeMethods.BringWindowToTop(hwnd);
                NativeMethods.SetActiveWindow(hwnd);
                NativeMethods.AttachThreadInput(foregroundThreadId, threadId, false);
            }
        }

        private void SetRealPlayerUrl(string videoUrl)
        {
            _realPlayer.Source = videoUrl;
        }

        private void StartPlayer(object sender, CommandArgs e)
        {
            var playCommand = e.Command as PlayCommand;
            if (playCommand != null)
            {
                // A play command during playback toggles zoom instead of reloading; in any other
                // state the URL is loaded and the window is shown.
                var playState = (PlayState)_realPlayer.GetPlayState();
                switch (playState)
                {
                    case PlayState.Playing:
                        ToggleZoomMode();
                        break;
                    default:
                        SetRealPlayerUrl(playCommand.VideoUrl);
                        ShowRealPlayer();
                        break;
                }
            }
            // DoPlay is called every time, even when the command is not a PlayCommand.
            _realPlayer.DoPlay();
        }

        private void StopPlayer(object sender, CommandArgs e)
        {
            _realPlayer.DoStop();
        }

        private void PausePlayer(object sender, CommandArgs e)
        {
            _realPlayer.DoPlayPause();
        }

        private void NextTrack(object sender, CommandArgs e)
        {
            _realPlayer.DoNextEntry();
        }

        private void PreviousTrack(object sender, CommandArgs e)
        {
            _realPlayer.DoPrevEntry();
        }

        private void Rewind(object sender, CommandArgs e)
        {
            Rewind(TimeSpan.FromMinutes(3));
        }

        private void FastForward(object sender, CommandArgs e)
        {
            FastForward(TimeSpan.FromMinutes(3));
        }

        private void Rewind(TimeSpan span)
        {
            int pos = _realPlayer.GetPosition();
            int length = _realPlayer.GetLength();
            // The step is the length divided by the span's seconds, times ten, in the control's
            // own position units: with 3 minutes (180 s) and a length of 90000, delta is 500 * 10
            // = 5000.
            int delta = (int)((length / span.TotalSeconds) * 10);
            pos -= delta;
            // The position is clamped at the start so it never goes negative.
            if (pos < 0)
            {
                pos = 0;
            }
            _realPlayer.SetPosition(pos);
        }

        private void FastForward(TimeSpan span)
        {
            int pos = _realPlayer.GetPosition();
            int length = _realPlayer.GetLength();
            int delta = (int)((length / span.TotalSeconds) * 10);
            pos += delta;
            // The position is clamped at the length so it never runs past the end.
            if (pos > length)
            {
                pos = length;
            }
            _realPlayer.SetPosition(pos);
        }

        private void _mouseTimer_Tick(object sender, EventArgs e)
        {
            // The cursor is hidden once per timer start because the timer stops itself; WndProc
            // shows the cursor again on WM_MOUSEACTIVATE.
            Cursor.Hide();
            _mouseTimer.Stop();
        }

        #region Overrides

        /// <summary>
        /// Listening to the Hardware Keys
        /// </summary>
        protected override void WndProc(ref Message message)
        {
            if (message.Msg == 0x0021)//WM_MOUSEACTIVATE
            {
                Cursor.Show();
            }
            if (message.Msg == 0x0319)//HardwareKeys
            {
                // 0x0319 is WM_APPCOMMAND; the command code is extracted from LParam and
                // dispatched with no command object in the arguments, and base.WndProc still runs
                // for every message.
                Int16 appCommand = NativeMethods.GetAppCommandLParam((int)message.LParam);
                CommandManager.DispatchCommand(this, appCommand, new CommandArgs(null));
            }
            base.WndProc(ref message);
        }

        #endregion

        private void RealPlayerForm_Shown(object sender, EventArgs e)
        {
            if (StartCommand != null)
            {
                // The cursor-hide timer starts before playback is requested.
                _mouseTimer.Start();
                RealPlayerPresenterProxy_Command(this, new CommandArgs(StartCommand));
            }
        }
    }
}
