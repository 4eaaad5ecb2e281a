/*
 * One step of a configured task. Its parameters come from the task data (fixed values or values
 * picked from the caller's data); the steps of one task run share one table, so a value one step
 * sets is read by the steps after it. Values read from the task data are converted to the type
 * asked for: numbers, booleans, strings, arrays, nullables, enums, vectors ([x,y,z]) and colours
 * ("#RRGGBB" or [r,g,b,a]).
 * A step that AtOnce lets the task go on while its Update runs; any other holds the task until its
 * Update ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks.Parameter;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Garvotor.Tasks
{
    public abstract class AbstractSubTask
    {
        private readonly Dictionary<string, ITaskParameter> parameters;

        protected AbstractSubTask(Dictionary<string, ITaskParameter> parameters)
        {
            this.parameters = parameters ?? new Dictionary<string, ITaskParameter>();
        }

        public virtual bool AtOnce()
        {
            return false;
        }

        public abstract IEnumerator Update();

        public virtual void Cancel()
        {
        }

        protected T GetParameterValue<T>(string name)
        {
            ITaskParameter parameter;
            if (!parameters.TryGetValue(name, out parameter))
            {
                throw new KeyNotFoundException(GetType().Name + " needs the parameter " + name);
            }

            return ConvertValue<T>(parameter.Value);
        }

        protected T TryGetParameterValue<T>(string name)
        {
            return TryGetParameterValue(name, default(T));
        }

        protected T TryGetParameterValue<T>(string name, T defaultValue)
        {
            ITaskParameter parameter;
            return parameters.TryGetValue(name, out parameter) ? ConvertValue<T>(parameter.Value) : defaultValue;
        }

        protected void SetParameterValue(string name, object value)
        {
            parameters[name] = new TaskParameter<object>(value);
        }

        protected void TrySetParameterValue(string name, object value)
        {
            SetParameterValue(name, value);
        }

        private static T ConvertValue<T>(object value)
        {
            return (T)ConvertValue(value, typeof(T));
        }

        private static object ConvertValue(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }

            var target = Nullable.GetUnderlyingType(type) ?? type;
            var token = value as JToken;
            if (token == null)
            {
                return target.IsEnum ? Enum.Parse(target, value.ToString()) : Convert.ChangeType(value, target);
            }

            if (token.Type == JTokenType.Null)
            {
                return null;
            }

            if (target == typeof(Vector3) || target == typeof(Vector2))
            {
                var f = token.Values<float>().ToArray();
                return target == typeof(Vector2) ? (object)new Vector2(f[0], f[1]) : new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0f);
            }

            if (target == typeof(Color))
            {
                Color color;
                if (token.Type == JTokenType.String)
                {
                    ColorUtility.TryParseHtmlString(token.Value<string>(), out color);
                    return color;
                }

                var c = token.Values<float>().ToArray();
                return new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1f);
            }

            return token.ToObject(type);
        }
    }
}
