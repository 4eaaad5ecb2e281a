/*
 * Describes the minimum device hardware needed to unlock something. Each limit is optional: null
 * means no requirement. Name is the key LockService uses to find the matching checker.
 */
using System.Diagnostics.CodeAnalysis;

namespace Garvotor.Locks.Definitions
{
    public class DeviceUnlockDefinition : IUnlockDefinition
    {
        public DeviceUnlockDefinition(int? systemMemory, int? graphicsMemory, int? maxTextureSize, int? processorCount, int? processorFrequency)
        {
            SystemMemory = systemMemory;
            GraphicsMemory = graphicsMemory;
            MaxTextureSize = maxTextureSize;
            ProcessorCount = processorCount;
            ProcessorFrequency = processorFrequency;
        }

        /// <summary>
        /// Must equal the name the device checker was registered under, or LockService throws
        /// KeyNotFoundException.
        /// </summary>
        public string Name => "device";

        public int? SystemMemory { get; protected set; }
        public int? GraphicsMemory { get; protected set; }
        public int? MaxTextureSize { get; protected set; }
        public int? ProcessorCount { get; protected set; }
        public int? ProcessorFrequency { get; protected set; }

        [SuppressMessage("ReSharper", "StringLiteralTypo")]
        public string ParamsStr => $"SystemMemory {SystemMemory} - GraphicsMemory {GraphicsMemory} - MaxTextureSize {MaxTextureSize} - ProcessorCount {ProcessorCount} - ProcessorFrequency {ProcessorFrequency}";
    }
}
