/*
 * A value in a sub-task's parameter table.
 */
namespace Garvotor.Tasks.Parameter
{
    public interface ITaskParameter
    {
        object Value { get; }
    }
}
