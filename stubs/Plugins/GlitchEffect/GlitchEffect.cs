// Stand-in for the GlitchEffect camera image effect (stubs/Plugins/GlitchEffect): a component the game
// switches on and off (CameraGlitchController); nothing is rendered. MainScreen imports the effect's
// namespace, which holds no types the game uses.
using UnityEngine;

public class GlitchEffect : MonoBehaviour
{
}

namespace Assets.Scripts.Game.GlitchEffect
{
}
