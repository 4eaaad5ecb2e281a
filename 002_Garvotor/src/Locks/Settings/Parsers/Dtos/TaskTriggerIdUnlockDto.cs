/*
 * Reads the id and optional equals attributes of a taskTriggerId XML element into a
 * TaskTriggerIdUnlockDefinition.
 */
using Garvotor.Locks.Definitions;
using Garvotor.Xml.Attributes;

namespace Garvotor.Locks.Settings.Parsers.Dtos
{
	public class TaskTriggerIdUnlockDto: IUnlockDto
	{
		[XmlAttribute(AttributeName = "id", Type = typeof(string))]
		public string TaskTriggerId { get; set; }

		/// <summary>
		/// When the attribute is missing this stays null, and the resulting condition then always
		/// passes.
		/// </summary>
		[XmlAttribute(AttributeName = "equals", Type = typeof(int?))]
		public int? IsEquals { get; set; }

		IUnlockDefinition IUnlockDto.GetUnlockDefinition()
		{
			return new TaskTriggerIdUnlockDefinition(TaskTriggerId, IsEquals);
		}
	}
}
