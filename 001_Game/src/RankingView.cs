/*
 * Builds the ranking list and animates the local player's row into place. Other players' rows are
 * added in order inside the layout, with the user's row last and highlighted. On the next Update
 * the layout is frozen, the rows ranked above the user and the user's row are lifted out of it,
 * and PopIn plays. The user row's MoveAllItems animation event then slides it to the first row
 * still in the layout while the layout shifts down to make room. PopOut plays when the slide ends.
 */
using System.Collections.Generic;
using Garvotor.Game.Ranking;
using Garvotor.Tweening;
using Garvotor.Utils.Assets;
using Game.Data.Challenge;
using Game.Facades;
using Game.UI;
using Game.Utils;
using Game.Utils.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RankingView : MonoBehaviour
{
    public Garvotor.Game.Ranking.RankingPlayer UserRankingPlayer { get; private set; }
    public VerticalLayoutGroup VerticalLayout;
    private GameObject _userRankingPlayerGo;
    /// <summary>
    /// Number of rows ranked above the user, counted only until the user entry is reached in the
    /// list.
    /// </summary>
    private int _rankingItemsToMoveCounter = 0;
    public float MoveRankingItemDuration = 0.75f;

    public void Initialize(StageCompletedData currentStageCompletedData)
    {
        List<RankingPlayer> topRankingPlayers = AbstractFacade<MapFacade>.Instance.GetFakeRanking().GetTopRanking(currentStageCompletedData);
        var rankingItemPath = string.Format("{0}{1}", "Prefabs/Popups/WinStage/", "RankingItem");
        var rankingItemsPrefab = AssetsManager.LoadPrefab(rankingItemPath);

        topRankingPlayers.ForEach(player =>
        {
            if (player is Garvotor.Game.Ranking.UserRankingPlayer)
            {
                UserRankingPlayer = player;
            }
            else
            {
                incrementToMoveCounter();
                InstantiateItem(rankingItemsPrefab, player, false);
            }
        });

        _userRankingPlayerGo = InstantiateItem(rankingItemsPrefab, UserRankingPlayer, true);
        _userRankingPlayerGo.GetComponent<AnimationEventListener>().AddAction("MoveAllItems", MoveAllItems);
    }

    private void incrementToMoveCounter()
    {
        if (UserRankingPlayer == null)
        {
            _rankingItemsToMoveCounter++;
        }
    } 
    
    private GameObject InstantiateItem(GameObject rankingItemsPrefab, RankingPlayer player, bool isActive)
    {
        var rankingItem = Instantiate(rankingItemsPrefab, VerticalLayout.transform);
        rankingItem.GetComponent<RankingItemView>().Initialize(player, isActive);
        return rankingItem;
    }

    private void Update()
    {
        if (_userRankingPlayerGo == null)
        {
            return;
        }
        
        VerticalLayout.enabled = false;
        ReorderGameobjects();
        AnimatePlayerItem("PopIn");
        // Disabling the component makes this run once.
        enabled = false;
    }

    private void ReorderGameobjects()
    {
        // For the order A, B, user, C, D, the counter is 2 and the children are A, B, C, D, user.
        // B and then A are moved out, in reverse so the lower indices stay valid, which leaves C
        // and D in the layout.
        for (int i = _rankingItemsToMoveCounter - 1 ; i >= 0 ; i-- )
        {
            // SetParent keeps world positions by default, so the lifted rows stay where the layout
            // placed them.
            VerticalLayout.transform.GetChild(i).SetParent(VerticalLayout.transform.parent);
        }

        _userRankingPlayerGo.transform.SetParent(VerticalLayout.transform.parent);
    }

    private void MoveAllItems()
    {
        Vector3 newPosition = new Vector3(_userRankingPlayerGo.GetComponent<RectTransform>().anchoredPosition.x, GetFirstChildPositionY());
        var tween = TweenRectPosition.Begin(_userRankingPlayerGo, MoveRankingItemDuration, newPosition);
        tween.SetOnFinished(() => AnimatePlayerItem("PopOut"));
        
        Vector3 newContainerPosition = new Vector3(VerticalLayout.GetComponent<RectTransform>().anchoredPosition.x, CalculateContainerPosY());
        TweenRectPosition.Begin(VerticalLayout.gameObject, MoveRankingItemDuration, newContainerPosition);
       
    }

    private float GetFirstChildPositionY()
    {
        return VerticalLayout.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y;
    }

    /// <summary>
    /// Moves down by the spacing plus the user row's minimum height: y 0, spacing 10 and height 80
    /// give -90.
    /// </summary>
    private float CalculateContainerPosY()
    {
        return VerticalLayout.GetComponent<RectTransform>().anchoredPosition.y
               - VerticalLayout.spacing
               - _userRankingPlayerGo.GetComponent<LayoutElement>().minHeight;
    }

    private void AnimatePlayerItem(string animation)
    {
        _userRankingPlayerGo.GetComponent<Animator>().SetTrigger(animation);
    }
}
