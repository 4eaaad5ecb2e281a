/*
 * Extends ButtonId's Show and Hide to also tint an optional text after the base call: onTextColor
 * when shown, offTextColor when hidden.
 */
using Garvotor.UI;
using TMPro;
using UnityEngine;

namespace Game.UI.Utils
{
    public class DockButtonId : ButtonId
    {
        public TextMeshProUGUI coloreableText;
        public Color onTextColor;
        public Color offTextColor;
        
        public override void Show()
        {
            base.Show();
            
            if (coloreableText != null)
                coloreableText.color = onTextColor;
        }

        public override void Hide()
        {
            base.Hide();
            
            if (coloreableText != null)
                coloreableText.color = offTextColor;
        }
    }
}
