/*
 * Loads the player's avatar texture into a RawImage on Awake and again on each Refresh call. The
 * path is built under Textures/Avatar/ from a gender-based prefix plus the last character of the
 * avatar value's name.
 */
using Game;
using Game.Facades;
using Game.PlayerData;
using UnityEngine;
using Garvotor.Utils.Assets;
using UnityEngine.UI;

public class AvatarIdImage : MonoBehaviour
{
    private const string AVATARS_SPRITES_PATH = "Avatar";
    private const string AVATARS_MALE_SPRITES_PREFIX = "AvatarMale";
    private const string AVATARS_FEMALE_SPRITES_PREFIX = "AvatarFemale";

    public RawImage myImage;

    protected PlayerFacade PlayerFacade
    {
        get { return PlayerFacade.Instance; }
    }

    private void Awake()
    {
        SetAvatarIdImage();
    }

    public void Refresh()
    {
        SetAvatarIdImage();
    }

    private void SetAvatarIdImage()
    {
        UserAvatar userAvatar = PlayerFacade.GetProfile().AvatarId;
        // Only the final character of the avatar value's name is used. For example, a name ending
        // in 3 with MALE gender gives Textures/Avatar/AvatarMale3.
        string index = userAvatar.ToString().Substring(userAvatar.ToString().Length-1,1);
        string genre = PlayerFacade.GetProfile().Gender == UserGender.MALE ? AVATARS_MALE_SPRITES_PREFIX : AVATARS_FEMALE_SPRITES_PREFIX;
        string path = string.Format("{0}{1}", "Textures/" + AVATARS_SPRITES_PATH + "/", genre + index);
        Debug.Log("avatar path: "+path);
        myImage.texture = AssetsManager.Load<Texture>(path);
    }
}
