/*
 * Holds the login attempt id and timestamp parsed during the pre-login stage.
 */
namespace Veldavex.Business.Model
{
    public class LoginDef : DefBase
    {
        public long LoginTimestamp { get; set; }

        public long LoginAttemptId { get; set; }
    }
}
