// Stand-in for the TouchScript input library (stubs/Plugins/TouchScript): the game only imports its
// gestures namespace and uses none of its types.
namespace TouchScript.Gestures
{
}
