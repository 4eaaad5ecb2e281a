/*
 * One change or question sent to the game's server. Execute validates it against the local model
 * (a rejection reaches the caller's validation callback and no request is sent), applies the
 * change locally (PreProcess) before the callback hears it passed, then sends the request through its request handler, which decides
 * what a failure means (retry, abort, ignore). The answer's effects are applied to the model, the
 * answer is mapped and post-processed, and the result completes. While a command that
 * WaitForResponse is in flight, the wait blocker covers the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Api.Effects;
using Game.Facades;
using Game.Settings;
using Game.Utils;
using Game.Utils.Http;
using Game.Utils.Infrastructure;
using Garvotor.UI;
using Garvotor.Utils;
using SimpleJSON;

namespace Game.Api
{
    public abstract class Command<T>
    {
        protected PlayerFacade playerFacade = PlayerFacade.Instance;
        protected DateTime executionTime;
        protected IClock clock = GameInstances.clock;

        public virtual bool WaitForResponse
        {
            get { return true; }
        }

        public virtual bool FailFast
        {
            get { return false; }
        }

        protected virtual Validation Validate()
        {
            return Validation.Ok;
        }

        protected virtual void PreProcess()
        {
        }

        public abstract IHttpRequest CreateRequest();

        protected virtual T MapResponse(JSONNode response)
        {
            return default(T);
        }

        protected virtual void PostProcess(T data)
        {
        }

        protected virtual IRequestHandler<JSONNode> GetRequestHandler()
        {
            return new CommandHandler<T>(this, FailFast);
        }

        protected virtual IEnumerable<IEffect> GetEffects(JSONNode response)
        {
            return Effect.ParseAll(response == null ? null : response["effects"]);
        }

        /// <summary>
        /// The server URL (local property server.url) followed by the path, with {userId} set to the
        /// signed-in user and {0}, {1}, ... to the arguments.
        /// </summary>
        protected string GetUrl(string template, params object[] args)
        {
            var path = template.Replace("{userId}", playerFacade.GetUserId() ?? string.Empty);
            if (args.Length > 0)
            {
                path = string.Format(path, args);
            }

            return GameSettings.ServerUrl + path;
        }

        public AsyncResult<T> Execute(Action<Validation> onValidation = null)
        {
            executionTime = clock.Now();
            var result = new AsyncResult<T>();
            var validation = Validate();
            if (validation.Success)
            {
                PreProcess();
            }

            if (onValidation != null)
            {
                onValidation(validation);
            }

            if (!validation.Success)
            {
                result.SetError(validation.Cause.ToString(), GetType().Name + " rejected");
                return result;
            }

            GameInstances.coroutineRunner.StartCoroutine(Send(result));
            return result;
        }

        private IEnumerator Send(AsyncResult<T> result)
        {
            var blocks = WaitForResponse && MonoBehaviourSingleton<UIManager>.Instance != null;
            if (blocks)
            {
                MonoBehaviourSingleton<UIManager>.Instance.ShowWaitBlocker();
            }

            var response = GetRequestHandler().Send(CreateRequest);
            yield return response;
            if (blocks)
            {
                MonoBehaviourSingleton<UIManager>.Instance.HideWaitBlocker();
            }

            if (!response.Success)
            {
                result.SetError(response.ErrorCode, response.ErrorMessage);
                yield break;
            }

            foreach (var effect in GetEffects(response.Data))
            {
                effect.Apply();
            }

            var data = MapResponse(response.Data);
            PostProcess(data);
            result.FillData(data);
        }
    }

    public abstract class CommandVoid : Command<Void>
    {
    }

    /// <summary>
    /// The result of a command that answers nothing.
    /// </summary>
    public struct Void
    {
    }
}
