// Stand-in for RealPlayer's ActiveX control, which cannot be had here. It keeps the source, the
// play state (0 stopped, 3 playing, 4 paused), the position and the clip's length in ms, tells
// when play, pause and stop change the state, reports a source it cannot open as an error to a
// host that wants errors, and draws its source and state as text.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AxRealAudioObjects
{
    public class AxRealAudio : Control, ISupportInitialize
    {
        #region Constants

        private const int Stopped = 0;
        private const int Playing = 3;
        private const int Paused = 4;

        /// <summary>
        /// Every clip lasts 30 minutes.
        /// </summary>
        private const int ClipLength = 30 * 60 * 1000;

        #endregion

        private int _playState = Stopped;
        private int _position;
        private bool _wantErrors;

        public event DRealAudioEvents_OnPlayStateChangeEventHandler OnPlayStateChange;

        public event DRealAudioEvents_OnErrorMessageEventHandler OnErrorMessage;

        public AxHost.State OcxState { get; set; }

        public string Source { get; set; }

        #region ISupportInitialize Members

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        #endregion

        #region Player

        public void SetControls(string controls)
        {
        }

        public void SetMaintainAspect(bool maintainAspect)
        {
        }

        public void SetWantErrors(bool wantErrors)
        {
            _wantErrors = wantErrors;
        }

        public int GetPlayState()
        {
            return _playState;
        }

        public int GetLength()
        {
            return ClipLength;
        }

        public int GetPosition()
        {
            return _position;
        }

        public void SetPosition(int position)
        {
            _position = position;
            Invalidate();
        }

        public void DoPlay()
        {
            ChangeState(Playing);
            Uri uri;
            if (!Uri.TryCreate(Source, UriKind.Absolute, out uri) && _wantErrors && OnErrorMessage != null)
            {
                OnErrorMessage(this, new DRealAudioEvents_OnErrorMessageEvent("Cannot open " + Source));
            }
        }

        public void DoPlayPause()
        {
            ChangeState(_playState == Playing ? Paused : Playing);
        }

        public void DoStop()
        {
            _position = 0;
            ChangeState(Stopped);
        }

        /// <summary>
        /// A single clip: there is no other entry.
        /// </summary>
        public void DoNextEntry()
        {
        }

        /// <summary>
        /// A single clip: there is no other entry.
        /// </summary>
        public void DoPrevEntry()
        {
        }

        private void ChangeState(int state)
        {
            if (_playState != state)
            {
                _playState = state;
                Invalidate();
                if (OnPlayStateChange != null)
                {
                    OnPlayStateChange(this, new DRealAudioEvents_OnPlayStateChangeEvent(state));
                }
            }
        }

        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(Color.Black);
            string text = string.Format("{0}\nstate {1}, {2} of {3} ms", Source, _playState, _position, ClipLength);
            e.Graphics.DrawString(text, Font, Brushes.White, ClientRectangle);
        }
    }
}
