/*
 * What the main screen (dock, inventory, hypercube, free-mode and custom-level buttons) asks of the
 * game state it is shown in: the world map state (GameStateMain) or the base (GameStateBaseBuilding).
 */
using System.Collections.Generic;
using Game.Logic.FreeMode;
using Game.PlayerData;
using Game.UI;

namespace Game.Logic
{
    public interface IMainScreenActions
    {
        /// <summary>
        /// Whether the dock shows the button that leads to the world map.
        /// </summary>
        bool CanShowMapButton { get; }

        /// <summary>
        /// Whether the dock shows the button that leads to the base.
        /// </summary>
        bool CanShowBaseButton { get; }

        /// <summary>
        /// The dock's map/base button: switches between the world map and the base.
        /// </summary>
        void OnGoToMap();

        /// <summary>
        /// An inventory model was chosen to be placed (the base asks for a spot).
        /// </summary>
        void OnItemSelectedForPlace(string item);

        void OnPlayCustomLevel(string modelId);

        /// <summary>
        /// Opens the preview popup named popupName for the item, browsing through blueprintsList.
        /// </summary>
        void OnPreviewInventoryModel(InventoryItem item, string popupName, List<PreviewItemData> blueprintsList);

        /// <summary>
        /// The player left the placing (editing) mode without placing.
        /// </summary>
        void OnTapEditionCancel();

        void OnTapFreeMode(string openedFrom, IFreeModeModelLoader modelLoader, string blueprintId = "", string blueprintDisplayName = "");

        /// <summary>
        /// The hypercube (random challenge) button.
        /// </summary>
        void OnTapHypercube();
    }
}
