// Front of the site stand-in, on the port the programs take as their proxy. A plain request goes
// on to the stand-in's HTTP side; a CONNECT tunnel, which an https URL opens, is answered with the
// stand-in's own certificate for the site's host, and what it carries goes on to the HTTPS side.
// The certificate is made once with openssl beside the data file: site.pfx for the stand-in, and
// site.crt for a client's trust store.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace Veldavex.Stubs.Site
{
    public class SiteProxy : IDisposable
    {
        #region Constants

        private const string Host = "www.russiantvonline.com";

        #endregion

        #region Member Variables

        private readonly TcpListener _listener;
        private readonly int _plainPort;
        private readonly int _securePort;

        #endregion

        public SiteProxy(int port, int plainPort, int securePort, string folder)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _plainPort = plainPort;
            _securePort = securePort;
            Certificate = LoadCertificate(folder);
        }

        /// <summary>
        /// The certificate the tunnels are answered with.
        /// </summary>
        public X509Certificate2 Certificate { get; private set; }

        public void Start()
        {
            _listener.Start();
            var thread = new Thread(Accept);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        #region Connections

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }

                var thread = new Thread(() => Pass(client));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// Passes one connection on to the side it asks for, until either end closes it.
        /// </summary>
        private void Pass(TcpClient client)
        {
            TcpClient site = null;
            try
            {
                Stream stream = client.GetStream();
                byte[] head = ReadHead(stream);
                int port = _plainPort;
                if (Encoding.ASCII.GetString(head).StartsWith("CONNECT "))
                {
                    byte[] established = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
                    stream.Write(established, 0, established.Length);
                    var tunnel = new SslStream(stream);
                    tunnel.AuthenticateAsServer(Certificate);
                    stream = tunnel;
                    head = new byte[0];
                    port = _securePort;
                }

                site = new TcpClient(IPAddress.Loopback.ToString(), port);
                Stream siteStream = site.GetStream();
                siteStream.Write(head, 0, head.Length);
                var back = new Thread(() => Copy(siteStream, stream, client, site));
                back.IsBackground = true;
                back.Start();
                Copy(stream, siteStream, client, site);
            }
            catch (Exception exc)
            {
                Console.Error.WriteLine(exc.Message);
                client.Close();
                if (site != null)
                {
                    site.Close();
                }
            }
        }

        /// <summary>
        /// The request line and headers, up to the blank line.
        /// </summary>
        private static byte[] ReadHead(Stream stream)
        {
            var head = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                head.WriteByte((byte)b);
                byte[] read = head.GetBuffer();
                long length = head.Length;
                if (length >= 4 && read[length - 4] == '\r' && read[length - 3] == '\n' && read[length - 2] == '\r' && read[length - 1] == '\n')
                {
                    break;
                }
            }
            return head.ToArray();
        }

        private static void Copy(Stream from, Stream to, TcpClient client, TcpClient site)
        {
            try
            {
                from.CopyTo(to);
            }
            catch (Exception)
            {
            }
            client.Close();
            site.Close();
        }

        #endregion

        #region Certificate

        private static X509Certificate2 LoadCertificate(string folder)
        {
            string pfx = Path.Combine(folder, "site.pfx");
            if (!File.Exists(pfx))
            {
                string key = Path.Combine(folder, "site.key");
                string crt = Path.Combine(folder, "site.crt");
                OpenSsl("req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "3650", "-subj", "/CN=" + Host,
                    "-addext", "subjectAltName=DNS:" + Host, "-keyout", key, "-out", crt);
                // Mono reads only a PKCS#12 file sealed the older way.
                OpenSsl("pkcs12", "-export", "-in", crt, "-inkey", key, "-out", pfx, "-passout", "pass:",
                    "-keypbe", "PBE-SHA1-3DES", "-certpbe", "PBE-SHA1-3DES", "-macalg", "sha1");
            }
            return new X509Certificate2(pfx, string.Empty);
        }

        private static void OpenSsl(params string[] arguments)
        {
            var start = new ProcessStartInfo("openssl", string.Join(" ", arguments.Select(a => "\"" + a + "\"")));
            start.UseShellExecute = false;
            start.RedirectStandardError = true;
            using (Process openssl = Process.Start(start))
            {
                string error = openssl.StandardError.ReadToEnd();
                openssl.WaitForExit();
                if (openssl.ExitCode != 0)
                {
                    throw new InvalidOperationException("openssl " + arguments[0] + " failed: " + error);
                }
            }
        }

        #endregion
    }
}
