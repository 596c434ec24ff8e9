/*
 * Sends one HTTP request synchronously and hands back the response body as a string. Send picks
 * SendPost or SendGet by the method argument. Each helper creates and disposes its own HttpClient,
 * blocks on the task result, and writes the status and body into the shared ServerReply object.
 * Send then reads that object and returns its body. A null return means the request failed or no
 * body was stored, and it is echoed to the console as a warning.
 */
using System;
using System.Net.Http;

namespace ItemSpyV2
{
    /// <summary>
    /// Holds the status code and body of the latest reply; one instance lives in each HttpRequest
    /// and is overwritten by every send.
    /// </summary>
    class APIReply
    {
        public int Status;
        public string Content;

        public APIReply()
        {

        }
    }

    public class HttpRequest
    {
        private APIReply ServerReply;

        public HttpRequest()
        {
            ServerReply = new APIReply();
        }

        /// <summary>
        /// Any method string other than exactly "POST" (case-sensitive) is sent as GET with data
        /// appended as a query string, so data must already be URL-encoded; e.g. url U and data
        /// "a=1&amp;b=2" request "U?a=1&amp;b=2".
        /// </summary>
        public string Send(string url, string data, string method)
        {

            try
            {
            
                if(method == "POST")
                {
                    this.SendPost(url, data);
                }
                else
                {
                    this.SendGet(url + "?" + data);
                }

                Console.WriteLine("Server Replied:\n" + ServerReply.Status + " - " +  ServerReply.Content);
            }
            catch (Exception e)
            {
                // Exceptions that escape the helpers land here; clearing Content makes Send return
                // null instead of a stale body.
                Logger.Instance.WriteError(e);
                ServerReply.Content = null;
            }

            if (ServerReply.Content == null)
            {
                Console.WriteLine("An error occured, be prepared!");
            }

            return ServerReply.Content;
        }

        private void SendPost(string RequestUrl, string Content)
        {
            //HTTP Client used to send request
            HttpClient client = new HttpClient();
            //the content sent in bytes
            byte[] postContent = System.Text.Encoding.ASCII.GetBytes(Content);
            //take the content (bytes) and wrap it as http content
            HttpContent httpContent = new ByteArrayContent(postContent);
            //setting the headers for the content
            httpContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
            // ASCII encoding yields one byte per character, so the character count equals the byte
            // count of the body.
            httpContent.Headers.ContentLength = Content.Length;
            try
            {
                // Reading .Result blocks the calling thread until the whole response has arrived.
                using (HttpResponseMessage response = client.PostAsync(RequestUrl, httpContent).Result)
                {
                    ServerReply.Status = (int)response.StatusCode;
                    ServerReply.Content = response.Content.ReadAsStringAsync().Result;
                }
            }
            catch (HttpRequestException e)
            {
                Logger.Instance.WriteError(e);
            }
            finally
            {
                httpContent.Dispose();
                client.Dispose();
            }

        }

        private void SendGet(string url)
        {
            HttpClient httpClient = new HttpClient();
            HttpResponseMessage httpResponse = new HttpResponseMessage();

            try
            {
                httpResponse = httpClient.GetAsync(url).Result;

                ServerReply.Status = (int)httpResponse.StatusCode;
                ServerReply.Content = httpResponse.Content.ReadAsStringAsync().Result;
            }
            catch (HttpRequestException e)
            {
                Logger.Instance.WriteError(e);
                ServerReply.Content = null;
            }
            finally
            {
                httpResponse.Dispose();
                httpClient.Dispose();
            }

        }
    }
}
