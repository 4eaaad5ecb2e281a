/*
 * Runs the tasks named in the task data (Resources "Tasks/tasks"): Execute(name, data) builds the
 * configured steps one by one, each just before it runs, with its parameters taken from the task
 * data: a fixed value, or "$N" / "$name" for the caller's value at that position or under that
 * property name (a value the caller does not give is left out). A name with nothing configured
 * completes at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Garvotor.Tasks
{
    public class TaskConfiguredManager
    {
        private const string TasksPath = "Tasks/tasks";
        private const string ValueReference = "$";

        private static TaskConfiguredManager instance;

        private readonly JObject tasks;

        private TaskConfiguredManager(JObject data)
        {
            // Data without a "tasks" object or a "triggers" array, or holding another JSON type
            // there, gives an empty one, so every Execute completes at once and
            // TaskTriggersService finds no triggers.
            tasks = data["tasks"] as JObject ?? new JObject();
            Triggers = data["triggers"] as JArray ?? new JArray();
        }

        public static TaskConfiguredManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var asset = Resources.Load<TextAsset>(TasksPath);
                    instance = new TaskConfiguredManager(asset == null ? new JObject() : JObject.Parse(asset.text));
                }

                return instance;
            }
        }

        /// <summary>
        /// The task triggers of the task data, read by TaskTriggersService.
        /// </summary>
        public JArray Triggers { get; private set; }

        public TaskStatus Execute(string name, object data)
        {
            // A name absent from the table, or not holding an array, gives null here and is
            // answered with an already completed status, with no coroutine started.
            var steps = tasks[name] as JArray;
            if (steps == null || steps.Count == 0)
            {
                return new TaskStatus { Completed = true };
            }

            var values = DataValues(data);
            // A new table for each call: the steps of this run share it, but two runs of the same
            // task never see each other's values.
            var table = new Dictionary<string, ITaskParameter>();
            // Only factories are listed here; TaskManager calls each one just before its step
            // runs, so "$" references are resolved then and the table holds what earlier steps
            // left.
            return MonoBehaviourSingleton<TaskManager>.Instance.Run(steps.Select(step => (Func<AbstractSubTask>)(() => CreateStep(name, (JObject)step, table, values))).ToList());
        }

        private static List<KeyValuePair<string, object>> DataValues(object data)
        {
            if (data == null)
            {
                return new List<KeyValuePair<string, object>>();
            }

            // Reads every public property except indexers, which would need index arguments; e.g.
            // new TaskArgs<int>(5) gives one pair, Item1 = 5, which "$Item1" picks.
            return data.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0)
                .Select(p => new KeyValuePair<string, object>(p.Name, p.GetValue(data, null))).ToList();
        }

        private static AbstractSubTask CreateStep(string taskName, JObject step, Dictionary<string, ITaskParameter> table, List<KeyValuePair<string, object>> values)
        {
            var typeName = (string)step["subTask"];
            var type = FindSubTask(typeName);
            if (type == null)
            {
                Debug.LogErrorFormat("Task {0}: unknown sub-task {1}", taskName, typeName);
                // TaskManager skips a null step, so an unknown sub-task drops only that step and
                // the task goes on.
                return null;
            }

            var parameters = step["params"] as JObject;
            if (parameters != null)
            {
                foreach (var parameter in parameters.Properties())
                {
                    object value;
                    // An unresolved reference writes nothing, so the table keeps any value an
                    // earlier step left under that name.
                    if (TryResolve(parameter.Value, values, out value))
                    {
                        table[parameter.Name] = new TaskParameter<object>(value);
                    }
                }
            }

            // The sub-task type needs a public constructor taking the parameter dictionary.
            return (AbstractSubTask)Activator.CreateInstance(type, table);
        }

        private static bool TryResolve(JToken token, List<KeyValuePair<string, object>> values, out object value)
        {
            // A non-string token, or a string not starting with "$", is kept as the raw JToken;
            // AbstractSubTask converts it when read.
            var text = token.Type == JTokenType.String ? (string)token : null;
            if (text == null || !text.StartsWith(ValueReference))
            {
                value = token;
                return true;
            }

            var key = text.Substring(ValueReference.Length);
            int position;
            if (int.TryParse(key, out position))
            {
                // With two values, "$1" yields the second one, while "$2" fails the bound check
                // and the parameter is left out.
                value = position < values.Count ? values[position].Value : null;
                return position < values.Count;
            }

            var found = values.FirstOrDefault(v => v.Key == key);
            value = found.Value;
            return found.Key != null;
        }

        private static Type FindSubTask(string name)
        {
            // Only types in AbstractSubTask's own assembly are searched; either the short or the
            // full name matches, so with two classes of one short name the first in GetTypes order
            // is taken.
            return typeof(AbstractSubTask).Assembly.GetTypes()
                .FirstOrDefault(t => typeof(AbstractSubTask).IsAssignableFrom(t) && !t.IsAbstract && (t.Name == name || t.FullName == name));
        }
    }
}
