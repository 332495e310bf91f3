/*
 * Builds the player window around a presenter proxy, copies any start command from the proxy to
 * the form, subscribes the form to the proxy's Command event, then loads the session on the shared
 * SiteManager instance. ShowPlayer must be called after construction to run the form.
 */
using System;
using System.Windows.Forms;
using Veldavex.Business;
using Veldavex.Business.Logging;
using Veldavex.Presentation.RealPlayer.Model;
using Veldavex.Presentation.RealPlayer.View;

namespace Veldavex.Presentation.RealPlayer.Controller
{
    public class RealPlayerController
    {
        #region Constructors / Destructor

        /// <summary>
        /// A null proxy is logged and rejected before any form is created.
        /// </summary>
        public RealPlayerController(RealPlayerPresenterProxy proxy)
        {
            string msg;
            if (proxy == null)
            {
                msg = "Proxy is null.";
                LogManager.Error(msg);
                throw new ArgumentNullException("proxy");
            }

            _proxy = proxy;

            _form = new RealPlayerForm();
            if (_form == null)
            {
                msg = "Real player form was not created.";
                LogManager.Error(msg);
                throw new ApplicationException(msg);
            }

            // When the proxy has no start command, the form keeps its own value.
            if (_proxy.StartCommand != null)
            {
                _form.StartCommand = _proxy.StartCommand;
            }

            // Commands the proxy raises from here on reach the form's handler.
            _proxy.Command += _form.RealPlayerPresenterProxy_Command;

            SiteManager manager = SiteManager.Instance;
            manager.LoadSession();
        }

        #endregion

        #region Public Methods

        public void ShowPlayer()
        {
            LogManager.Trace("Showed real player application.");
            // Blocks the calling thread until the form closes.
            Application.Run(_form);
        }

        #endregion

        #region Member Variables

        private readonly RealPlayerPresenterProxy _proxy;
        private readonly RealPlayerForm _form;

        #endregion
    }
}
