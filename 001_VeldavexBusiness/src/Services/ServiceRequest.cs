/*
 * Defines the request types: an abstract base, a paging request, a paged request for a site
 * address, and a login request. SessionManager.Login fills the login request's session fields
 * stage by stage.
 */
using Veldavex.Business.Model;

namespace Veldavex.Business.Services
{
    public abstract class ServiceRequest
    {
        protected ServiceRequest()
        {
        }
    }

    public class PagingRequest : ServiceRequest
    {
        public PagingRequest()
        {
            // Every paging request starts with an all-zero PagingInformation, which the
            // one-argument SiteLatestRequest constructor keeps.
            Paging = new PagingInformation();
        }

        public PagingInformation Paging { get; set; }
    }

    public class SiteLatestRequest : PagingRequest
    {
        public SiteLatestRequest(string url)
        {
            Url = url;
        }

        /// <summary>
        /// Replaces the default paging with the caller's object.
        /// </summary>
        public SiteLatestRequest(string url,PagingInformation paging)
        {
            Url = url;
            Paging = paging;
        }

        public string Url { get; set; }
    }

    public class LoginRequest : ServiceRequest
    {
        public LoginRequest(string userName, string password, string url)
        {
            Username = userName;
            Password = password;
            Url = url;
        }

        public string Username { get; set; }

        public string Password { get; set; }

        public string Url { get; set; }

        public string SessionId { get; set; }

        public string SessionHash { get; set; }

        public long LoginAttemptId { get; set; }
        
        public long LoginTimestamp { get; set; }

        public string VeldavexSessionId { get; set; }
    }
}
