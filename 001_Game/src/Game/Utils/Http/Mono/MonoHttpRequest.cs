/*
 * Runs one HTTP request through HttpWebRequest on a thread-pool thread, for a coroutine to wait
 * on. Send looks up the proxy on the calling thread, queues the work and returns a yield
 * instruction that keeps waiting until isDone is set. The worker builds the request, writes the
 * body and reads the whole response into a MonoHttpResponse. Failures go into Error instead of
 * being thrown, and GetResponse returns null until the worker finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using UnityEngine;

namespace Game.Utils.Http.Mono {
	public class MonoHttpRequest : IHttpRequest {

		/// <summary>
		/// ServicePointManager settings are static, so they apply to every HttpWebRequest in the
		/// process.
		/// </summary>
		static MonoHttpRequest() {
			ServicePointManager.Expect100Continue = false;
			ServicePointManager.ServerCertificateValidationCallback = (RemoteCertificateValidationCallback)Validator;
			ServicePointManager.MaxServicePointIdleTime = 0;
		}

		public MonoHttpRequest(string url, string method, byte[] body) {
			this.url = url;
			this.method = method;
			this.body = body;
			this.headers = new Dictionary<string, string>();
			this.isDone = false;
		}
		
		private static bool Validator(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors policyErrors) {
			// Accepts a server certificate only when no SSL policy errors were reported.
			return policyErrors == SslPolicyErrors.None;
		}

		private HttpWebRequest webRequest;
		private IHttpResponse response;

		private string url;
		private string method;
		private byte[] body;
		private Dictionary<string, string> headers;

		private bool isDone;

		#region IHttpRequest implementation

		public int Timeout { get; set; }
		
		public void SetHeader(string name, string value) {
			headers[name] = value;
		}

		public CustomYieldInstruction Send() {
			// The proxy is looked up here, before queuing, so that lookup stays on the caller's
			// thread.
			var proxy = MonoHttpUtils.GetSystemProxy();
			ThreadPool.QueueUserWorkItem(state => Send(proxy));
			return new SendInstruction(() => !isDone);
		}

		public string Error { get; private set; }

		private void Send(IWebProxy proxy) {
			try {
				CreateRequest(proxy);
				SendRequest();
				ReceiveResponse();
			} catch (WebException e) {
				Debug.LogException(e);
				Error = e.Message + " (" + e.Status + ")";
			} catch (Exception e) {
				Debug.LogException(e);
				Error = e.Message + " (Exception)";
			} finally {
				// Set in finally so a waiting coroutine also resumes on failure, with Error set.
				isDone = true;
			}
		}

		private void CreateRequest(IWebProxy proxy) {
			webRequest = (HttpWebRequest)WebRequest.Create(url);
			webRequest.Method = method;
			webRequest.KeepAlive = false;
			// Zero keeps the HttpWebRequest default timeouts.
			if (Timeout != 0) {
				webRequest.Timeout = Timeout;
				webRequest.ReadWriteTimeout = Timeout;
			}
			if (proxy != null) {
				webRequest.Proxy = proxy;
			}
			foreach (var header in headers) {
				MonoHttpUtils.AddRequestHeader(webRequest, header.Key, header.Value);
			}
		}
		
		private void SendRequest() {
			if (body != null) {
				using (var requestStream = webRequest.GetRequestStream()) {
					try {
						requestStream.Write(body, 0, body.Length);
					} finally {
						requestStream.Flush();
						requestStream.Close();
					}
				}
			}
		}
		
		private void ReceiveResponse() {
			// MonoHttpResponse reads the full body in its constructor, so the web response can be
			// disposed here.
			using (var webResponse = GetWebResponse()) {
				response = new MonoHttpResponse(webResponse);
			}
		}

		private HttpWebResponse GetWebResponse() {
			try {
				return (HttpWebResponse)webRequest.GetResponse();
			} catch (WebException e) {
				// A WebException that carries a response, such as an HTTP error status, is
				// returned as a normal response so its status code and body reach the caller.
				if (e.Response != null) {
					Debug.LogException(e);
					return (HttpWebResponse)e.Response;
				}
				throw e;
			}
		}

		public IHttpResponse GetResponse() {
			return isDone ? response : null;
		}
		
		#endregion

		public override string ToString() {
			return method + " " + url;
		}

		#region IDisposable implementation

		public void Dispose() {

		}

		#endregion
	}
}
