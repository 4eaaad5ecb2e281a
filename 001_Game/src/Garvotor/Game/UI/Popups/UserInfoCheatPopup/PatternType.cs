/*
 * Declares the pattern kinds Z and ForwardAndBackZ; Z is the default.
 */
namespace Garvotor.Game.UI.Popups.UserInfoCheatPopup{
	public enum PatternType{
		Z,
		ForwardAndBackZ
	}
}
