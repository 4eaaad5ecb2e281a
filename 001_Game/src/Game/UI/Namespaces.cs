/*
 * Namespaces that the UI, map, base, loading and cheat files only import (`using` lines) and that
 * hold nothing of their own in this build; declared here so those imports resolve.
 */
namespace Assets.Scripts.Game.GlitchEffect { }
namespace Game.AB { }
namespace Game.BaseGame { }
namespace Game.Catalog { }
namespace Game.CustomEvents { }
namespace Game.Data.Map { }
namespace Game.Data.Map.Model { }
namespace Game.Data.Payouts { }
namespace Game.Data.Player.Economy { }
namespace Game.Events { }
namespace Game.Extensions { }
namespace Game.Graphic { }
namespace Game.Graphic.Components { }
namespace Game.Logic.Gameplay.GameInventory { }
namespace Game.Logic.Gameplay.GameInventory.Models { }
namespace Game.Logic.Gameplay.GameRules.Spawn { }
namespace Game.Logic.Gameplay.GameServer { }
namespace Game.Logic.Gameplay.Levels { }
namespace Game.Logic.LiveOps.Actions { }
namespace Game.Logic.Narrative { }
namespace Game.Managers { }
namespace Game.Metrics.EventsData { }
namespace Game.Monetization { }
namespace Game.Networking.Attributions { }
namespace Game.Networking.Profile { }
namespace Game.Preferences.Model { }
namespace Game.Preferences.Model.Remote { }
namespace Game.Providers { }
namespace Game.Serializer { }
namespace Game.ServerData { }
namespace Game.Tracker { }
namespace Game.UI.AndroidBackKeyHandler { }
namespace Game.UI.DynamicObjectivesBuilder { }
namespace Game.UI.Screens.MainScreen.map.New_Base { }
namespace Game.Utils.Extensions { }
namespace Game.Utils.ServicesLocator { }
namespace UserData { }
