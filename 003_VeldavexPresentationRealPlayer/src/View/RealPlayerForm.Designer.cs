namespace Veldavex.Presentation.RealPlayer.View
{
    partial class RealPlayerForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer _mouseTimer;
        private AxRealAudioObjects.AxRealAudio _realPlayer;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RealPlayerForm));
            this._mouseTimer = new System.Windows.Forms.Timer(this.components);
            this._realPlayer = new AxRealAudioObjects.AxRealAudio();
            ((System.ComponentModel.ISupportInitialize)(this._realPlayer)).BeginInit();
            this.SuspendLayout();
            // 
            // _mouseTimer
            // 
            this._mouseTimer.Interval = 1000;
            this._mouseTimer.Tick += new System.EventHandler(this._mouseTimer_Tick);
            // 
            // _realPlayer
            // 
            this._realPlayer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._realPlayer.Enabled = true;
            this._realPlayer.Location = new System.Drawing.Point(0, 0);
            this._realPlayer.Name = "_realPlayer";
            this._realPlayer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("_realPlayer.OcxState")));
            this._realPlayer.Size = new System.Drawing.Size(289, 238);
            this._realPlayer.TabIndex = 0;
            // 
            // RealPlayerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(289, 238);
            this.Controls.Add(this._realPlayer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "RealPlayerForm";
            this.Text = "Real Player";
            this.TopMost = true;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Shown += new System.EventHandler(this.RealPlayerForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this._realPlayer)).EndInit();
            this.ResumeLayout(false);

        }

    }
}
