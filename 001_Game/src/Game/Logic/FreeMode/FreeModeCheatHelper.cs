/*
 * Debug buttons shown in the cheat panel while the free-mode editor is open: undo the last change
 * and cover the floor with the selected colour. The free-mode state removes them on exit.
 */
namespace Game.Logic.FreeMode
{
    public class FreeModeCheatHelper : CheatHelper
    {
        private const string CHEAT_GROUP = "FreeMode";

        private FreeVoxelConstructor _constructor;

        public FreeModeCheatHelper(FreeVoxelConstructor constructor)
        {
            _constructor = constructor;
        }

        protected override string Group
        {
            get { return CHEAT_GROUP; }
        }

        /// <summary>
        /// Runs from the base constructor, before the editor is stored; the buttons read it when
        /// pressed.
        /// </summary>
        protected override void AddCheatButtons()
        {
            AddButton("Undo", OnUndo, CHEAT_GROUP);
            AddButton("FillFloor", OnFillFloor, CHEAT_GROUP);
        }

        private void OnUndo()
        {
            if (_constructor != null)
            {
                _constructor.Undo();
            }
        }

        private void OnFillFloor()
        {
            if (_constructor != null)
            {
                _constructor.FillFloor();
            }
        }
    }
}
