/*
 * Sends a command's request and decides what a failure means. A server error aborts the command
 * with the server's code; a connection error aborts a command that fails fast, and otherwise shows
 * the NO_INTERNET message and sends the request again once the player closes it.
 */
using System;
using System.Collections;
using Game.UI;
using Game.Utils;
using Game.Utils.Http;
using SimpleJSON;
using UnityEngine;

namespace Game.Api
{
    /// <summary>
    /// What an error handler tells Run to do next: Retry builds and sends a fresh request, Abort
    /// completes the result with an error, Ignore completes it successfully with an empty JSON
    /// object.
    /// </summary>
    public enum FlowDirective
    {
        Retry,
        Abort,
        Ignore
    }

    public interface IRequestHandler<T>
    {
        AsyncResult<T> Send(Func<IHttpRequest> createRequest);
    }

    /// <summary>
    /// Both return results that are complete already, so Run's yield on the directive goes on
    /// without waiting for the player.
    /// </summary>
    public static class RequestHandlerHelper
    {
        public static AsyncResult<FlowDirective> Abort()
        {
            return new AsyncResult<FlowDirective>(FlowDirective.Abort);
        }

        public static AsyncResult<FlowDirective> Ignore()
        {
            return new AsyncResult<FlowDirective>(FlowDirective.Ignore);
        }
    }

    public class CommandHandler<T> : IRequestHandler<JSONNode>
    {
        private readonly Command<T> command;
        private readonly bool failFast;

        public CommandHandler(Command<T> command, bool failFast)
        {
            this.command = command;
            this.failFast = failFast;
        }

        public AsyncResult<JSONNode> Send(Func<IHttpRequest> createRequest)
        {
            var result = new AsyncResult<JSONNode>();
            GameInstances.coroutineRunner.StartCoroutine(Run(createRequest, result));
            return result;
        }

        /// <summary>
        /// createRequest is a factory rather than a request because each request is disposed when
        /// its using block ends, and a retry needs a new one.
        /// </summary>
        private IEnumerator Run(Func<IHttpRequest> createRequest, AsyncResult<JSONNode> result)
        {
            while (true)
            {
                IHttpResponse response;
                string error;
                using (var request = createRequest())
                {
                    yield return request.Send();
                    response = request.GetResponse();
                    error = request.Error;
                }

                // Any status below 400 counts as success; an empty body becomes an empty JSON
                // object, so the caller always gets an object to read fields from.
                if (response != null && response.StatusCode < 400)
                {
                    result.FillData(string.IsNullOrEmpty(response.Text) ? new JSONClass() : JSON.Parse(response.Text));
                    yield break;
                }

                Debug.LogWarningFormat("{0} failed: {1}", command.GetType().Name, response != null ? response.ToString() : error);
                // A response with a status of 400 or more is a server error; no response at all is
                // a connection error.
                var directive = response != null ? HandleServerError(response) : HandleConnectionError(error);
                // Waits on the directive, which for a connection error can mean waiting until the
                // player closes the popup.
                yield return directive;
                if (directive.Data == FlowDirective.Retry)
                {
                    continue;
                }

                if (directive.Data == FlowDirective.Ignore)
                {
                    result.FillData(new JSONClass());
                }
                else if (response != null)
                {
                    var body = string.IsNullOrEmpty(response.Text) ? null : JSON.Parse(response.Text);
                    // The error code is the body's code field when there is one, otherwise the
                    // status; for example a 500 with an empty body fails with code "500" and the
                    // empty text as its message.
                    result.SetError(body != null && body["code"] != null ? (string)body["code"] : response.StatusCode.ToString(), body != null ? (string)body["message"] : response.Text);
                }
                else
                {
                    result.SetError("CONNECTION", error);
                }

                yield break;
            }
        }

        public virtual AsyncResult<FlowDirective> HandleServerError(IHttpResponse response)
        {
            return RequestHandlerHelper.Abort();
        }

        public virtual AsyncResult<FlowDirective> HandleConnectionError(string error)
        {
            if (failFast)
            {
                return RequestHandlerHelper.Abort();
            }

            var retry = new AsyncResult<FlowDirective>();
            // The popup's callback ignores both of its arguments and always asks for Retry, so a
            // command that does not fail fast keeps retrying until a request gets through.
            MessagePopup.Show("ERROR", "NO_INTERNET", (popup, result) => retry.FillData(FlowDirective.Retry));
            return retry;
        }
    }
}

namespace Game.Api.FreeMode
{
    /// <summary>
    /// For requests whose failure the game can do without: any error completes with an empty answer.
    /// </summary>
    public class IgnorableCommandHandler<T> : CommandHandler<T>
    {
        public IgnorableCommandHandler(Command<T> command) : base(command, true)
        {
        }

        /// <summary>
        /// Both overrides answer Ignore, so the command's result succeeds with an empty JSON
        /// object, with no popup and no retry.
        /// </summary>
        public override AsyncResult<FlowDirective> HandleServerError(IHttpResponse response)
        {
            return RequestHandlerHelper.Ignore();
        }

        public override AsyncResult<FlowDirective> HandleConnectionError(string error)
        {
            return RequestHandlerHelper.Ignore();
        }
    }
}
