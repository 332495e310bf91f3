/*
 * Carries the session id and logout address for HttpFacade.Logout.
 */
namespace Veldavex.Business.Services
{
    public class LogoutRequest
    {
        public string SessionId { get; set; }

        public string Url { get; set; }
    }
}
