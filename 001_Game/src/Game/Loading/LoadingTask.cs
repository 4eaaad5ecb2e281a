/*
 * One step of the game's loading (see LoadingTaskContainer): a coroutine with a weight, its share of
 * the loading progress. A step that talks to the server and fails shows the retry message the game
 * uses when the server cannot be reached (ERROR / NO_INTERNET) and tries again once it is closed.
 */
using System;
using System.Collections;
using Game.UI;
using Game.Utils;
using UnityEngine;

namespace Game.Loading
{
    public abstract class LoadingTask
    {
        private float _progress;

        protected LoadingTask(float weight = 1.0f)
        {
            Weight = Mathf.Max(0f, weight);
        }

        /// <summary>
        /// The task's share of the container's progress, against the other tasks' weights.
        /// </summary>
        public float Weight { get; private set; }

        /// <summary>
        /// 0 to 1; 1 once the task is done.
        /// </summary>
        public float Progress
        {
            get { return IsDone ? 1f : _progress; }
            protected set { _progress = Mathf.Clamp01(value); }
        }

        public bool IsDone { get; private set; }

        public string Name
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// The task's work; the container runs it as a coroutine once its dependencies are done.
        /// </summary>
        protected abstract IEnumerator Execute();

        internal IEnumerator Run()
        {
            var execution = Execute();
            while (true)
            {
                object current;
                try
                {
                    if (!execution.MoveNext())
                    {
                        break;
                    }

                    current = execution.Current;
                }
                catch (Exception exception)
                {
                    Debug.LogErrorFormat("Loading task {0} failed", Name);
                    Debug.LogException(exception);
                    break;
                }

                yield return current;
            }

            IsDone = true;
        }

        /// <summary>
        /// Runs a server call until it succeeds: call(onSuccess, onError) starts it; each failure
        /// shows the retry message and, once the player closes it, the call is made again.
        /// </summary>
        protected IEnumerator CallUntilSuccess<T>(Action<Action<T>, Action<string, string>> call, Action<T> onSuccess)
        {
            while (true)
            {
                var result = new AsyncResult<T>();
                call(result.FillData, result.SetError);
                yield return result;

                if (result.Success)
                {
                    if (onSuccess != null)
                    {
                        onSuccess(result.Data);
                    }

                    yield break;
                }

                Debug.LogWarningFormat("{0}: {1} - {2}", Name, result.ErrorCode, result.ErrorMessage);
                yield return WaitForRetry();
            }
        }

        /// <summary>
        /// Shows the no-connection message and waits until the player closes it.
        /// </summary>
        protected static IEnumerator WaitForRetry()
        {
            var closed = false;
            MessagePopup.Show("ERROR", "NO_INTERNET", (popup, result) => closed = true);
            while (!closed)
            {
                yield return null;
            }
        }
    }
}
