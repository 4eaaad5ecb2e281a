/*
 * Implements the HTTP client interfaces over UnityWebRequest. The client only creates requests.
 * Each request buffers its download in memory, starts on Send and returns a yield instruction that
 * waits for the operation. Once the request finishes with a server status, GetResponse wraps the
 * same UnityWebRequest. That response reads everything live from the request, so it must not be
 * used after the request is disposed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Game.Utils.Http.Unity {
	public class UnityHttpClient : IHttpClient {
		
		public IHttpRequest CreateRequest(string url, string method, byte[] body) {
			return new UnityHttpRequest(url, method, body);
		}
		
	}
	
	public class UnityHttpRequest : IHttpRequest {

		/// <summary>
		/// SetHeader silently drops any header listed here.
		/// </summary>
		private static readonly HashSet<string> IgnoredHeaders = new HashSet<string> {
			"Content-Length"
		};

		private UnityWebRequest webRequest;

		public UnityHttpRequest(string url, string method, byte[] body) {
			webRequest = new UnityWebRequest(url, method, new DownloadHandlerBuffer(), body != null ? new UploadHandlerRaw(body) : null);
		}

		#region IHttpRequest implementation
		
		/// <summary>
		/// Callers use milliseconds, but UnityWebRequest.timeout is in whole seconds: setting 2500
		/// stores 2, and reading it back gives 2000.
		/// </summary>
		public int Timeout {
			get { return webRequest.timeout * 1000; }
			set { webRequest.timeout = value / 1000; }
		}

		public void SetHeader(string name, string value) {
			if (!IgnoredHeaders.Contains(name)) {
				webRequest.SetRequestHeader(name, value);
			}
		}

		public CustomYieldInstruction Send() {
			var operation = webRequest.SendWebRequest();
			return new SendInstruction(() => !operation.isDone);
		}

		public string Error { get { return webRequest.error; } }

		public IHttpResponse GetResponse() {
			// A response code of 0 means no server reply arrived, so that case returns null, as an
			// unfinished request does.
			return webRequest.isDone && webRequest.responseCode > 0 ? new UnityHttpResponse(webRequest) : null;
		}
		
		#endregion

		public override string ToString() {
			return webRequest.method + " " + webRequest.url;
		}

		#region IDisposable implementation

		/// <summary>
		/// Any later use of this request fails, and so does any response built from it.
		/// </summary>
		public void Dispose() {
			webRequest.Dispose();
			webRequest = null;
		}

		#endregion

	}

	public class UnityHttpResponse : IHttpResponse {

		private UnityWebRequest webRequest;

		public UnityHttpResponse(UnityWebRequest webRequest) {
			this.webRequest = webRequest;
		}

		#region IHttpResponse implementation

		public int StatusCode { get { return (int)webRequest.responseCode; } }
		public byte[] Data { get { return webRequest.downloadHandler != null ? webRequest.downloadHandler.data : null; } }
		public string Text { get { return webRequest.downloadHandler != null ? webRequest.downloadHandler.text : null; } }
			
		public string GetHeader(string name) {
			return webRequest.GetResponseHeader(name);
		}

		#endregion

		public override string ToString() {
			return StatusCode + " " + Text;
		}

	}
}
