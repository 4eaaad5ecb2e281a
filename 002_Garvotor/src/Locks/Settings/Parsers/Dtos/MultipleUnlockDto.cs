/*
 * Base for XML elements that list unlock conditions of several kinds. It collects the device,
 * taskTriggerId and sessionFlags children into one list of DTOs that can each build a definition.
 */
using System.Collections.Generic;
using Garvotor.Locks;
using Garvotor.Locks.Checkers;
using Garvotor.Locks.Definitions;
using Garvotor.Locks.Settings.Parsers.Dtos.Locks;
using Garvotor.Xml.Attributes;

namespace Garvotor.Locks.Settings.Parsers.Dtos
{
	public abstract class MultipleUnlockDto
	{
		public MultipleUnlockDto()
		{
			// Id defaults to PublicId, so an element without an id attribute is not stored by
			// LockSettings.AddLock. Each construction re-registers the checkers, and LockService
			// ignores the repeats.
			this.Id = Lock.PublicId;

			LockService.Instance.AddChecker("device", new DeviceUnlockChecker());
			LockService.Instance.AddChecker("sessionFlags", new SessionFlagsUnlockChecker());
		}

		public MultipleUnlockDto(int idRef) : this()
		{
			this.IdRef = idRef;
		}

		[XmlElement(ElementName = "device")]
		public List<DeviceUnlockDto> DeviceUnlockConditions;

		[XmlElement(ElementName = "taskTriggerId")]
		public List<TaskTriggerIdUnlockDto> TaskTriggerIDUnlockConditions;
		
		[XmlElement(ElementName = "sessionFlags")]
		public List<SessionFlagsUnlockDto> SessionFlagsUnlockConditions;

		[XmlAttribute(AttributeName = "id", Type = typeof(int))]
		public int Id { get; set; }

		[XmlAttribute(AttributeName = "id-ref", Type = typeof(int))]
		public int IdRef { get; set; }

		/// <summary>
		/// Builds a new list on every read, in this order: device, then task trigger, then session
		/// flag conditions. All three lists must be non-null, because foreach over null throws.
		/// </summary>
		public virtual List<IUnlockDto> UnlockDefinitionsDtos
		{
			get
			{
				List<IUnlockDto> list = new List<IUnlockDto>();

				foreach (var device in DeviceUnlockConditions)
					list.Add(device);

				foreach (var taskTrigger in TaskTriggerIDUnlockConditions)
					list.Add(taskTrigger);

				foreach (var sessionFlags in SessionFlagsUnlockConditions)
					list.Add(sessionFlags);

				return list;
			}
		}
	}
}
