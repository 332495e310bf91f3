namespace Veldavex.Business.Services
{
    /// <summary>
    /// Request for the version check. Url is the service base, without the method name.
    /// </summary>
    public class CheckVersionRequest : ServiceRequest
    {
        /// <summary>
        /// The url of the request
        /// </summary>
        public string Url
        {
            get;
            set;
        }
        

        public CheckVersionRequest(string url)
        {
            Url = url;
        }
    }
}
