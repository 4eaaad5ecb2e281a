/*
 * Framework namespaces that the game's files only import (`using` lines) and that hold nothing of
 * their own in this build; declared here so those imports resolve.
 */
namespace Garvotor.ConfigLoader { }
namespace Garvotor.Extension.PopUp { }
namespace Garvotor.Flow { }
namespace Garvotor.Pax { }
namespace Garvotor.Shared.Analytics { }
namespace Garvotor.Utils.Events { }
