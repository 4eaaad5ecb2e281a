/*
 * Unlocks only on hardware that meets every minimum set in the definition. Values left unset are
 * skipped, and the first one below its threshold fails the check.
 */
using Garvotor.Locks.Definitions;
using UnityEngine;

namespace Garvotor.Locks.Checkers
{
    public class DeviceUnlockChecker : UnlockChecker<DeviceUnlockDefinition>
    {
        protected override bool CheckCondition(DeviceUnlockDefinition definition, IOperationContext context)
        {
            if (definition.SystemMemory.HasValue)
            {
                // Unity reports systemMemorySize in megabytes. For example, a limit of 2048 fails
                // on a device that reports 1024.
                if (SystemInfo.systemMemorySize < definition.SystemMemory.Value)
                    return false;
            }

            if (definition.GraphicsMemory.HasValue)
            {
                if (SystemInfo.graphicsMemorySize < definition.GraphicsMemory.Value)
                    return false;
            }

            if (definition.MaxTextureSize.HasValue)
            {
                if (SystemInfo.maxTextureSize < definition.MaxTextureSize.Value)
                    return false;
            }
            
            if (definition.ProcessorCount.HasValue)
            {
                if (SystemInfo.processorCount < definition.ProcessorCount.Value)
                    return false;
            }

            if (definition.ProcessorFrequency.HasValue)
            {
                // processorFrequency is in MHz and can be 0 where Unity cannot read it, which
                // fails any positive minimum.
                if (SystemInfo.processorFrequency < definition.ProcessorFrequency.Value)
                    return false;
            }

            return true;
        }
    }
}
