/*
 * Runs the game's loading tasks: each added under an id, with the ids of the tasks it waits for.
 * Execute starts, frame by frame, every task whose dependencies are done (so independent tasks run
 * side by side) and calls the completion callback once all are done. Progress (0 to 1) is the
 * tasks' progress weighted by their weights; the splash screen shows it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.Utils;
using UnityEngine;

namespace Game.Loading
{
    public class LoadingTaskContainer
    {
        /// <summary>
        /// A task in the container, as AddTask returns it, to name what it waits for.
        /// </summary>
        public class Entry
        {
            private readonly List<string> _dependencies = new List<string>();

            internal Entry(string id, LoadingTask task)
            {
                Id = id;
                Task = task;
            }

            public string Id { get; private set; }

            public LoadingTask Task { get; private set; }

            internal bool Started { get; set; }

            internal IEnumerable<string> Dependencies
            {
                get { return _dependencies; }
            }

            /// <summary>
            /// The task starts only once the tasks with these ids are done.
            /// </summary>
            public Entry AddDependencies(params string[] taskIds)
            {
                if (taskIds != null)
                {
                    _dependencies.AddRange(taskIds.Where(id => !string.IsNullOrEmpty(id) && !_dependencies.Contains(id)));
                }

                return this;
            }
        }

        private readonly Action _onCompleted;
        private readonly List<Entry> _entries = new List<Entry>();
        private bool _executing;

        public LoadingTaskContainer(Action onCompleted = null)
        {
            _onCompleted = onCompleted;
        }

        public bool IsDone { get; private set; }

        public float Progress
        {
            get
            {
                if (IsDone)
                {
                    return 1f;
                }

                var totalWeight = _entries.Sum(entry => entry.Task.Weight);
                if (totalWeight <= 0f)
                {
                    return _entries.All(entry => entry.Task.IsDone) ? 1f : 0f;
                }

                return Mathf.Clamp01(_entries.Sum(entry => entry.Task.Weight * entry.Task.Progress) / totalWeight);
            }
        }

        public Entry AddTask(string id, LoadingTask task)
        {
            if (task == null)
            {
                throw new ArgumentNullException("task");
            }

            if (_entries.Any(entry => entry.Id == id))
            {
                throw new ArgumentException("A loading task with id " + id + " is already added");
            }

            var added = new Entry(id, task);
            _entries.Add(added);
            return added;
        }

        public void Execute()
        {
            if (_executing)
            {
                return;
            }

            _executing = true;
            GameInstances.coroutineRunner.StartCoroutine(Run());
        }

        private IEnumerator Run()
        {
            foreach (var entry in _entries)
            {
                foreach (var dependency in entry.Dependencies.Where(dependency => _entries.All(other => other.Id != dependency)))
                {
                    Debug.LogWarningFormat("Loading task {0} waits for {1}, which is not in the container", entry.Id, dependency);
                }
            }

            while (true)
            {
                foreach (var entry in _entries.Where(entry => !entry.Started && IsReady(entry)).ToList())
                {
                    entry.Started = true;
                    Debug.LogFormat("Loading task {0} started", entry.Id);
                    GameInstances.coroutineRunner.StartCoroutine(entry.Task.Run());
                }

                if (_entries.All(entry => entry.Task.IsDone))
                {
                    break;
                }

                yield return null;
            }

            IsDone = true;
            if (_onCompleted != null)
            {
                _onCompleted();
            }
        }

        /// <summary>
        /// A dependency on an id that is not in the container does not hold the task back.
        /// </summary>
        private bool IsReady(Entry entry)
        {
            return entry.Dependencies.All(dependency => _entries.Where(other => other.Id == dependency).All(other => other.Task.IsDone));
        }
    }
}
