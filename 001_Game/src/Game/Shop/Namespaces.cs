/*
 * Namespaces that the shop, monetization and metrics code imports but that hold no class in this
 * project.
 */
namespace Game.Purchasing { }

namespace Game.Purchasing.Decorators { }

namespace Game.Iaps { }

namespace Game.Iaps.Purchases { }

namespace Game.Monetization { }

namespace Game.Catalog { }

namespace Game.Data.Payouts { }

namespace Game.PlayerData.Valuables { }

namespace Game.Data.Player.Economy { }

namespace Game.Tracker { }

namespace Game.Metrics.EventsData { }

namespace Game.AB { }
