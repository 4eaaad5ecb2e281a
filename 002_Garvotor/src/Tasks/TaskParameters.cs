/*
 * The data a caller hands to TaskConfiguredManager.Execute. The task data picks these values by
 * position ("$0", "$1", ...) or by property name; anonymous objects are read the same way.
 */
using Garvotor.Tasks.Parameter;

namespace Garvotor.Tasks
{
    public class TaskParameter<T> : ITaskParameter
    {
        public TaskParameter(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }

        /// <summary>
        /// The interface view boxes a value-type T, so sub-tasks read it as object and
        /// AbstractSubTask converts it.
        /// </summary>
        object ITaskParameter.Value
        {
            get { return Value; }
        }
    }

    /// <summary>
    /// Has no public properties, so it gives Execute no values and every "$" reference in the
    /// task's data is left out; EmptyTaskParameter, EmptyData, ButtonPressedParam and
    /// SelectedLanguageFontEvent behave the same.
    /// </summary>
    public class TaskParameters
    {
    }

    /// <summary>
    /// Read by name as "$Item1" to "$Item3"; the private setters do not hide the properties, since
    /// only their public getters are read.
    /// </summary>
    public class TaskParameters<T1, T2, T3>
    {
        public TaskParameters(T1 item1, T2 item2, T3 item3)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
        }

        public T1 Item1 { get; private set; }
        public T2 Item2 { get; private set; }
        public T3 Item3 { get; private set; }
    }

    public class TaskParameters<T1, T2, T3, T4, T5>
    {
        public TaskParameters(T1 item1, T2 item2, T3 item3, T4 item4, T5 item5)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
            Item4 = item4;
            Item5 = item5;
        }

        public T1 Item1 { get; private set; }
        public T2 Item2 { get; private set; }
        public T3 Item3 { get; private set; }
        public T4 Item4 { get; private set; }
        public T5 Item5 { get; private set; }
    }

    /// <summary>
    /// Gives one value, named Target, picked by "$Target" or "$0".
    /// </summary>
    public class TaskTargetParameter<T>
    {
        public TaskTargetParameter(T target)
        {
            Target = target;
        }

        public T Target { get; private set; }
    }

    /// <summary>
    /// One-item bag: "$0" and "$Item1" both pick the item, since it is the only property.
    /// </summary>
    public class VariablesBag<T1>
    {
        public VariablesBag(T1 item1)
        {
            Item1 = item1;
        }

        public T1 Item1 { get; private set; }
    }

    /// <summary>
    /// Two-item bag, picked as "$Item1" and "$Item2".
    /// </summary>
    public class VariablesBag<T1, T2>
    {
        public VariablesBag(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        public T1 Item1 { get; private set; }
        public T2 Item2 { get; private set; }
    }

    /// <summary>
    /// Same shape as VariablesBag&lt;T1&gt;; both kinds of reference pick Item1.
    /// </summary>
    public class TaskArgs<T1>
    {
        public TaskArgs(T1 item1)
        {
            Item1 = item1;
        }

        public T1 Item1 { get; private set; }
    }

    public class TaskArgs<T1, T2, T3>
    {
        public TaskArgs(T1 item1, T2 item2, T3 item3)
        {
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
        }

        public T1 Item1 { get; private set; }
        public T2 Item2 { get; private set; }
        public T3 Item3 { get; private set; }
    }

    public class EmptyTaskParameter
    {
    }

    public class EmptyData
    {
    }

    public class ButtonPressedParam
    {
    }

    public class SelectedLanguageFontEvent
    {
    }
}
