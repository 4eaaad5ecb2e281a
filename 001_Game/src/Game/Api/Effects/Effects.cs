/*
 * What a server answer says has changed for the player: currencies added or removed, a new level
 * and experience, a model added to the inventory. The command that receives them applies each to
 * the local model, so the client ends where the server is.
 */
using System.Collections.Generic;
using Game.Facades;
using Game.PlayerData;
using SimpleJSON;
using UnityEngine;

namespace Game.Api.Effects
{
    /// <summary>
    /// Implementations change the local player model directly; Command applies each parsed effect
    /// in the order of the answer before it maps the answer.
    /// </summary>
    public interface IEffect
    {
        void Apply();
    }

    /// <summary>
    /// Parse is the only place that maps a type name to a class, so a new effect needs a case there
    /// as well as its class.
    /// </summary>
    public abstract class Effect : IEffect
    {
        public abstract void Apply();

        /// <summary>
        /// A null node gives an empty list, so an answer with no effects field applies nothing;
        /// entries Parse cannot read are dropped and the rest keep their order.
        /// </summary>
        public static List<IEffect> ParseAll(JSONNode effects)
        {
            var result = new List<IEffect>();
            if (effects == null)
            {
                return result;
            }

            foreach (JSONNode e in effects.AsArray)
            {
                var effect = Parse(e);
                if (effect != null)
                {
                    result.Add(effect);
                }
            }

            return result;
        }

        private static IEffect Parse(JSONNode e)
        {
            // Each case reads only the fields its type uses; for example {"type": "SetLevel",
            // "level": 5, "xp": 120, "levelMaxXp": 300} becomes SetLevel(5, 120, 300).
            switch ((string)e["type"])
            {
                case "AddSoftCurrency": return new AddSoftCurrency(e["quantity"].AsInt);
                case "RemoveSoftCurrency": return new RemoveSoftCurrency(e["quantity"].AsInt);
                case "AddHardCurrency": return new AddHardCurrency(e["quantity"].AsInt);
                case "RemoveHardCurrency": return new RemoveHardCurrency(e["quantity"].AsInt);
                case "SetLevel": return new SetLevel(e["level"].AsInt, e["xp"].AsInt, e["levelMaxXp"].AsInt);
                case "AddModel": return new AddModel(new HypercubeInventoryItem(e["model"]));
                // An unknown type is logged and returns null instead of throwing, so one
                // unfamiliar effect does not stop the others from applying.
                default:
                    Debug.LogWarningFormat("Unknown effect {0}", e.ToString());
                    return null;
            }
        }
    }

    public class AddSoftCurrency : Effect
    {
        public AddSoftCurrency(int quantity)
        {
            Quantity = quantity;
        }

        public int Quantity { get; private set; }

        public override void Apply()
        {
            WalletFacade.Instance.UpdateSoftCurrency(Quantity);
        }
    }

    public class RemoveSoftCurrency : Effect
    {
        public RemoveSoftCurrency(int quantity)
        {
            Quantity = quantity;
        }

        public int Quantity { get; private set; }

        /// <summary>
        /// Removal passes the negated quantity to the same update method, so a quantity of 30 calls
        /// UpdateSoftCurrency(-30).
        /// </summary>
        public override void Apply()
        {
            WalletFacade.Instance.UpdateSoftCurrency(-Quantity);
        }
    }

    public class AddHardCurrency : Effect
    {
        public AddHardCurrency(int quantity)
        {
            Quantity = quantity;
        }

        public int Quantity { get; private set; }

        public override void Apply()
        {
            WalletFacade.Instance.UpdateHardCurrency(Quantity);
        }
    }

    public class RemoveHardCurrency : Effect
    {
        public RemoveHardCurrency(int quantity)
        {
            Quantity = quantity;
        }

        public int Quantity { get; private set; }

        /// <summary>
        /// The same on the hard currency: a quantity of 5 calls UpdateHardCurrency(-5).
        /// </summary>
        public override void Apply()
        {
            WalletFacade.Instance.UpdateHardCurrency(-Quantity);
        }
    }

    public class SetLevel : Effect
    {
        public SetLevel(int level, int xp, int levelMaxXp)
        {
            Level = level;
            Xp = xp;
            LevelMaxXp = levelMaxXp;
        }

        public int Level { get; private set; }

        public int Xp { get; private set; }

        public int LevelMaxXp { get; private set; }

        /// <summary>
        /// Passes the server's level, experience and that level's experience cap together in one
        /// call.
        /// </summary>
        public override void Apply()
        {
            Player.Instance.UpdateXP(Level, Xp, LevelMaxXp);
        }
    }

    public class AddModel : Effect
    {
        public AddModel(HypercubeInventoryItem model)
        {
            Model = model;
        }

        public HypercubeInventoryItem Model { get; private set; }

        /// <summary>
        /// The item was built from the answer's model node when the effect was parsed, and is
        /// handed to the inventory with true as the second argument.
        /// </summary>
        public override void Apply()
        {
            InventoryFacade.Instance.AddItem(Model, true);
        }
    }
}
