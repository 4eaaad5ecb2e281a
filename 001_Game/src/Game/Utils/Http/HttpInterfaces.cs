/*
 * The game's HTTP contracts: a client makes requests; a request is sent as a yieldable
 * instruction and then gives its response (null on a connection error, with Error set).
 */
using System;
using UnityEngine;

namespace Game.Utils.Http
{
    public interface IHttpClient
    {
        IHttpRequest CreateRequest(string url, string method, byte[] body);
    }

    public interface IHttpRequest : IDisposable
    {
        int Timeout { get; set; }

        void SetHeader(string name, string value);

        CustomYieldInstruction Send();

        string Error { get; }

        IHttpResponse GetResponse();
    }

    public interface IHttpResponse
    {
        int StatusCode { get; }

        byte[] Data { get; }

        string Text { get; }

        string GetHeader(string name);
    }
}
