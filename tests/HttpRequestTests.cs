/*
 * Checks HttpRequest.Send against servers on loopback. An HttpListener records what a GET or POST
 * delivered, a raw TCP socket checks that the connection is closed once Send returns, and one test
 * uses a port with nothing listening. Each test starts its own server on a fresh port.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace ItemSpyV2.Tests
{
    public class HttpRequestTests
    {
        private static int FreePort()
        {
            // Port 0 lets the system pick an unused port; stopping the listener right away leaves
            // that port free for the test's own server.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return Port;
        }

        /// <summary>
        /// Answers one request with "reply", and gives back "METHOD query body" of that request.
        /// </summary>
        private static string Exchange(string Method, string Data, out string Reply)
        {
            string Url = "http://127.0.0.1:" + FreePort() + "/";
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(Url);
                listener.Start();
                // The server runs on another task because Send blocks until the reply arrives;
                // Result then waits for that task and rethrows any failure it met.
                Task<string> served = Task.Run(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    string Body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    byte[] Answer = Encoding.ASCII.GetBytes("reply");
                    context.Response.OutputStream.Write(Answer, 0, Answer.Length);
                    context.Response.Close();
                    // The three parts are joined with single spaces even when empty: a GET with
                    // name=Ma gives "GET ?name=Ma " and a POST gives "POST  name=Ma&fc=1234", with
                    // two spaces around the empty query.
                    return context.Request.HttpMethod + " " + context.Request.Url.Query + " " + Body;
                });

                Reply = new HttpRequest().Send(Url, Data, Method);
                return served.Result;
            }
        }

        [Fact]
        public void GetSendsDataAsQueryAndReturnsTheBody()
        {
            string Received = Exchange("GET", "name=Ma", out string Reply);

            Assert.Equal("reply", Reply);
            Assert.Equal("GET ?name=Ma ", Received);
        }

        [Fact]
        public void PostSendsFormDataAndReturnsTheBody()
        {
            string Received = Exchange("POST", "name=Ma&fc=1234", out string Reply);

            Assert.Equal("reply", Reply);
            Assert.Equal("POST  name=Ma&fc=1234", Received);
        }

        /// <summary>
        /// Each Send lets go of its connection: once it returns, the server reads the end of it.
        /// </summary>
        [Theory]
        [InlineData("GET", "")]
        [InlineData("POST", "name=Ma")]
        public void SendClosesItsConnection(string Method, string Data)
        {
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            string Url = "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/";
            Task<Socket> served = Task.Run(() =>
            {
                Socket connection = server.AcceptSocket();
                string Request = "";
                byte[] Buffer = new byte[4096];
                int Count;
                // EndsWith is tested before each Receive, so reading stops once the headers and
                // the whole body are in instead of blocking for more; with empty Data that point
                // is the blank line after the headers.
                while (!Request.EndsWith("\r\n\r\n" + Data) && (Count = connection.Receive(Buffer)) > 0)
                {
                    Request += Encoding.ASCII.GetString(Buffer, 0, Count);
                }
                connection.Send(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 5\r\n\r\nreply"));
                return connection;
            });

            Assert.Equal("reply", new HttpRequest().Send(Url, Data, Method));
            using (Socket connection = served.Result)
            {
                connection.ReceiveTimeout = 5000;
                // Receive returns 0 only after the client has shut the connection down; if it is
                // still open, the five-second timeout makes Receive throw and the test fails.
                Assert.Equal(0, connection.Receive(new byte[1]));
            }
            server.Stop();
        }

        [Fact]
        public void NothingListeningGivesNull()
        {
            // Nothing listens on a port just freed, so the connection is refused and Send is
            // expected to return null rather than throw.
            Assert.Null(new HttpRequest().Send("http://127.0.0.1:" + FreePort() + "/", "", "GET"));
        }
    }
}
