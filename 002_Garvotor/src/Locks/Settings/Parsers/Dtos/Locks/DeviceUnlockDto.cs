/*
 * Reads device-limit attributes from XML and turns them into a DeviceUnlockDefinition. An
 * attribute that is missing stays null, which means no requirement.
 */
using Garvotor.Locks.Definitions;
using Garvotor.Xml.Attributes;

namespace Garvotor.Locks.Settings.Parsers.Dtos.Locks
{
	public class DeviceUnlockDto: IUnlockDto
	{
		[XmlAttribute(AttributeName = "systemMemory", Type = typeof(int?))]
		public int? SystemMemory { get; set; }

		[XmlAttribute(AttributeName = "graphicsMemory", Type = typeof(int?))]
		public int? GraphicsMemory { get; set; }

		[XmlAttribute(AttributeName = "maxTextureSize", Type = typeof(int?))]
		public int? MaxTextureSize { get; set; }

		[XmlAttribute(AttributeName = "processorCount", Type = typeof(int?))]
		public int? ProcessorCount { get; set; }

		[XmlAttribute(AttributeName = "processorFrequency", Type = typeof(int?))]
		public int? ProcessorFrequency { get; set; }

		IUnlockDefinition IUnlockDto.GetUnlockDefinition()
		{
			// Values are passed through unchanged, so a null here means no check for that limit.
			return new DeviceUnlockDefinition(SystemMemory, GraphicsMemory, MaxTextureSize, ProcessorCount, ProcessorFrequency);
		}
	}
}
