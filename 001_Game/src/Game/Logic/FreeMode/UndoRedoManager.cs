/*
 * Keeps a bounded stack of voxel snapshots for undo. SaveState copies each controller's Definition
 * into a new list and pushes it. Undo pops and returns the newest snapshot, or null when the stack
 * is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Game.GameData;
using Game.Logic.Gameplay.Constructor;

namespace Game.Logic.FreeMode
{
    public class UndoRedoManager
    {
        private const int MaxUndos = 10;

        private List<List<VoxelDefinition>> _savedStates;

        public UndoRedoManager()
        {
            _savedStates = new List<List<VoxelDefinition>>();
        }

        public void SaveState(List<VoxelController> state)
        {
            _savedStates.Add(state.Select(vc => vc.Definition).ToList());

            if (_savedStates.Count > MaxUndos)
            {
                // Removing index 0 drops the oldest snapshot, so an eleventh save leaves only the
                // ten most recent.
                _savedStates.RemoveAt(0);
            }
        }

        public List<VoxelDefinition> Undo()
        {
            if (AnyActionToUndo)
            {
                var state = _savedStates[_savedStates.Count - 1];
                _savedStates.RemoveAt(_savedStates.Count - 1);
                return state;
            }

            return null;
        }

        public void ClearAll()
        {
            _savedStates.Clear();
        }

        public bool AnyActionToUndo
        {
            get { return _savedStates.Count > 0; }
        }

        public int AvailableUndoes
        {
            get { return _savedStates.Count; }
        }
    }
}
