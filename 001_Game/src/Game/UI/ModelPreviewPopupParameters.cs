/*
 * Parameter objects for the preview popups: the blueprint to show first, an optional list to page
 * through, and, for the two inventory popups, a callback that takes the id of the model to place.
 */
using System.Collections.Generic;
using Garvotor.UI;
using Game.GameData;

namespace Game.UI
{
    public class ModelPreviewPopupParameters : UIPopupParameters
    {
        public BlueprintDefinition bpDef;
        public List<PreviewItemData> blueprintsList = null;
    }
    
    public class InventoryModelPreviewPopupParameters : ModelPreviewPopupParameters
    {
        public System.Action<string> OnPlace;
    }
    
    public class InventoryPersonalModelPreviewPopupParameters : ModelPreviewPopupParameters
    {
        public System.Action<string> OnPlace;
    }
}
