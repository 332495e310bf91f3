/*
 * Defines the response types: fetched page data with its retrieval time and encoding, a paged
 * variant that carries PagingInformation, and a logout result flag.
 */
using System;
using System.Text;
using Veldavex.Business.Model;

namespace Veldavex.Business.Services
{
    public abstract class ServiceResponse
    {
        protected ServiceResponse()
        {
        }
    }

    public class SiteResponse : ServiceResponse
    {
        public RawDataDef Data { get; set; }

        public DateTime RetrievedDate { get;set; }

        public Encoding Encoding { get; set; }
    }

    public class PagingResponse : SiteResponse
    {
        public PagingInformation Paging { get; set; }
    }

    public class SiteLatestResponse : PagingResponse
    {
    }

    public class LogoutResponse : ServiceResponse
    {
        public bool LoggedOut { get; set; }
    }

    
    
}
