/*
 * Namespaces that AnalyticsManager imports but that hold no class in this project.
 */
namespace Game.Networking.Attributions { }

namespace Game.Networking.Profile { }

namespace Game.Data.Map { }

namespace Game.Data.Map.Model { }
