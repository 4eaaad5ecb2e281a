/*
 * Two values handed to a task, picked by the task data as "$0" and "$1".
 */
namespace Garvotor.Tasks.Infraestructure
{
    public class ComposedTaskParameters<T1, T2>
    {
        public ComposedTaskParameters(T1 item1, T2 item2)
        {
            Item1 = item1;
            Item2 = item2;
        }

        public T1 Item1 { get; private set; }
        public T2 Item2 { get; private set; }
    }
}
