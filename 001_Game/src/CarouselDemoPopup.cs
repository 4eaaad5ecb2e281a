using System;
using UnityEngine;
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine.UI;
using Garvotor.Tweening;

public class CarouselDemoPopup : UIPopup
{
    public const string POPUP_NAME = "CarouselDemoPopup";

    // public fields and GameObjects
    public GameObject[] Tabs;
    public GameObject[] PageIndicators;
    public UnityEngine.UI.Button BtnPrev;
    public UnityEngine.UI.Button BtnNext;
    
    // private fields
    
    // Indicator of what page we are showing
    private int _currentPage;

    // Variable that indicates how far are 2 consecutive tabs from each other
    private float _tabsSeparation = 2000;

    // Total seconds of the animation when changing from one page to another
    private float _slideDuration = 0.3f;


    /// <summary>
    /// Shows the popup
    /// </summary>
    /// <param name="callback">Callback for when the popup closes</param>
    public static void Show(UIPopup.OnPopupClosedDelegate callback = null)
    {
	    MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(POPUP_NAME, new UIPopupParameters(), callback, Garvotor.UI.UIPopupShowMode.BACKGROUND_IMMEDIATE);
    }

    /// <summary>
    /// Initialization, executed before animation and sounds start
    /// </summary>
    /// <param name="parameters">Parameters</param>
    protected override void OnPopupInit(UIPopupParameters parameters)
    {
        this.BtnPrev.onClick.AddListener(this.OnPrevButtonClick);
        this.BtnNext.onClick.AddListener(this.OnNextButtonClick);
                
        // Initialize current page Index
        this._currentPage = 0;
        // Set the initial position of the tabs
        for (int i = 0; i < this.Tabs.Length; i++)
        {
            this.Tabs[i].transform.localPosition = new Vector3(i * this._tabsSeparation, 0, 0);
            
            // Display only the page indicator of the current page
            this.PageIndicators[i].SetActive(i == this._currentPage);
        }
        
        // fix btnNext and prevBtn. Check if we are at the beginning or the end of the stack of pages
        this.BtnNext.gameObject.SetActive(this._currentPage < (this.Tabs.Length-1));
        this.BtnPrev.gameObject.SetActive(this._currentPage > 0);
    }

    /// <summary>
    /// Event handler for btnNext pressing
    /// Go to next page
    /// </summary>
    private void OnNextButtonClick()
    {
        this._currentPage++;
        this.UpdateToCurrentPage();        
    }

    /// <summary>
    /// Event handler for btnPrev pressing
    /// Go to previous page
    /// </summary>
    private void OnPrevButtonClick()
    {
        this._currentPage--;
        this.UpdateToCurrentPage();       
    }

    /// <summary>
    /// Function to update the position and scale of each tab depending on the current page we are showing
    /// </summary>
    private void UpdateToCurrentPage()
    {
        Vector3 tabPosition;
        float scaleValue;
        
        for (int i = 0; i < this.Tabs.Length; i++)
        {
            // Animate in a nice way the page that is getting an from the back to the center
            if ((i-this._currentPage) == 0)
            {
                scaleValue = 1.0f;
            }
            else
            {
                scaleValue = 0.7f;
                
                if ((i-this._currentPage) > 0)
                {
                    scaleValue = 1.3f;
                }
            }
            
            // Play animation on scaling for that page
            TweenScale.Begin(this.Tabs[i], this._slideDuration, new Vector3(scaleValue, scaleValue, scaleValue)).SetPlayMethod(Tweener.Method.FORWARD);

            tabPosition = new Vector3((i - this._currentPage) * this._tabsSeparation, 0, 0);
            // Play position animation    
            TweenPosition.Begin(this.Tabs[i], this._slideDuration, tabPosition).SetPlayMethod(Tweener.Method.FORWARD);
            
            // Display only the page indicator of the current page
            this.PageIndicators[i].SetActive(i == this._currentPage);
        }
        
        // fix btnNext and prevBtn. Check if we are at the beginning or the end of the stack of pages
        this.BtnNext.gameObject.SetActive(this._currentPage < (this.Tabs.Length-1));
        this.BtnPrev.gameObject.SetActive(this._currentPage > 0);
    }   
}
