/*
 * An unlock condition read from XML that can build its definition.
 */
using Garvotor.Locks.Definitions;

namespace Garvotor.Locks.Settings.Parsers.Dtos
{
    public interface IUnlockDto
    {
        IUnlockDefinition GetUnlockDefinition();
    }
}
