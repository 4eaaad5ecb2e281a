/*
 * One condition of a Lock. Name selects the checker registered in LockService; ParamsStr describes
 * the condition as text.
 */
namespace Garvotor.Locks.Definitions
{
    public interface IUnlockDefinition
    {
        string Name { get; }

        string ParamsStr { get; }
    }
}
