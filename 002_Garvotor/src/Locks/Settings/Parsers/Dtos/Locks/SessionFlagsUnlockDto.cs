/*
 * Reads the key and value attributes of a sessionFlags XML element into a
 * SessionFlagsUnlockDefinition.
 */
using Garvotor.Locks.Definitions;
using Garvotor.Xml.Attributes;

namespace Garvotor.Locks.Settings.Parsers.Dtos.Locks
{
	public class SessionFlagsUnlockDto: IUnlockDto
	{
		[XmlAttribute(AttributeName = "key", Type = typeof(string))]
		public string Key { get; set; }

		[XmlAttribute(AttributeName = "value", Type = typeof(bool))]
		public bool Value { get; set; }

		IUnlockDefinition IUnlockDto.GetUnlockDefinition()
		{
			// Creates a definition that passes when SessionFlags holds Value for Key.
			return new SessionFlagsUnlockDefinition(Key, Value);
		}
	}
}
