/*
 * Wraps an HttpWebResponse by copying its status, headers and whole body during construction, so
 * it stays usable after that response is disposed.
 */
using System.Net;
using System.Text;
using Game.Utils.IO;

namespace Game.Utils.Http.Mono {
	public class MonoHttpResponse : IHttpResponse {
		
		private Encoding encoding;
		private WebHeaderCollection headers;

		public MonoHttpResponse(HttpWebResponse webResponse) {
			// Text decodes with the response's declared charset, with UTF-8 passed as the
			// fallback.
			this.encoding = MonoHttpUtils.GetEncoding(webResponse, Encoding.UTF8);
			this.headers = webResponse.Headers;
			this.StatusCode = (int)webResponse.StatusCode;
			using (var responseStream = webResponse.GetResponseStream()) {
				Data = IOUtils.ReadBytes(responseStream);
			}
		}
		
		#region IHttpResponse implementation

		public int StatusCode { get; private set; }

		public byte[] Data { get; private set; }

		public string Text {
			get { return Data != null ? encoding.GetString(Data) : null; }
		}

		public string GetHeader(string name) {
			// The WebHeaderCollection indexer returns null for an absent header.
			return headers[name];
		}

		#endregion

		public override string ToString() {
			return StatusCode + " " + Text;
		}
	}
}
