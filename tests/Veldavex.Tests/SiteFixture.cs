using System;
using System.IO;
using System.Net;
using Veldavex.Stubs.Site;
using Xunit;

namespace Veldavex.Tests
{
    /// <summary>
    /// Runs the site stand-in on a free port and sends the code's requests to it as to a proxy.
    /// </summary>
    public class SiteFixture : IDisposable
    {
        public SiteFixture()
        {
            int port = SiteServer.FreePort();

            Server = new SiteServer(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "site.xml"));
            Server.Start();
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
            // The stand-in's certificate is trusted as the site's, as a machine would trust it.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
                certificate.GetCertHashString() == Server.Certificate.GetCertHashString();
        }

        public SiteServer Server { get; private set; }

        public void Dispose()
        {
            Server.Dispose();
        }
    }

    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }
}
