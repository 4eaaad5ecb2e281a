/*
 * Slides a row of equally sized tab screens sideways by moving this RectTransform's anchored x
 * toward a target offset. GoToScreen or ForceScrollToStartingTab pick a tab, and ScrollToTarget
 * turns it into that target and cancels any running scroll. Each Update starts the
 * ScrollingToTarget coroutine when the position is more than 0.1 from the target. The coroutine
 * moves linearly over TotalScrollTime, snaps to the target and raises SubScreenChanged.
 * SetTabsIndexs must run before targets are computed, since the tab count divides every offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	
	/// <summary>
	/// A container that shows the children containers in a row, cotrolled by scrolling.
	/// </summary>
	public class HorizontalSlideView : MonoBehaviour 
	{
		public ChangingSubScreen changingSubScreen;
		public SubScreenChanged subScreenChanged;
		private RectTransform _myRectTransform;
		protected int _currentTabIndex;
		protected int _totalScreenTabs;
		protected float _scrollTarget;
		/// <summary>
		/// Only StopScrolling clears this, so after a scroll finishes, the next one starts only
		/// once ScrollToTarget sets a different target.
		/// </summary>
		protected Coroutine _scrolling;
		private readonly List<int> _tabsIndexes = new List<int>();
		private const float TOLERANCE_DIFFERENCE_FROM_TO = 0.1f;
		public float TotalScrollTime = 1; //Time in seconds for the complete transition to a target screen.

		void Awake()
		{
			_myRectTransform = GetComponent<RectTransform>();
		}

		/// <summary>
		/// Sets the target and jumps straight to it, so in this class the next Update finds the
		/// position within tolerance and neither an animation nor SubScreenChanged follows.
		/// </summary>
		public void ForceScrollToStartingTab(int startingTab)
		{
			ScrollToTarget(startingTab);
			SetPosition(_scrollTarget);
			UpdateSelectedTab(startingTab);
		}
	
		/// <summary>
		/// Appends to the existing list, so repeated calls add up; the resulting count drives every
		/// offset and ratio.
		/// </summary>
		public void SetTabsIndexs (params int[] names)
		{
			foreach (var name in names)
			{
				_tabsIndexes.Add(name);
			}
			_totalScreenTabs = _tabsIndexes.Count;
		}
	
		/// <summary>
		/// Width is the panel width times (tabs − 1), the distance from the first screen to the
		/// last; an 800-wide panel and 4 tabs give 2400.
		/// </summary>
		public void UpdateTabScreensSize(GameObject panel)
		{
			var panelSize = panel.GetComponent<RectTransform>().rect;
			var mRect = gameObject.GetComponent<RectTransform>();
			mRect.sizeDelta = new Vector2(panelSize.width * (_totalScreenTabs - 1), 0);
		}

		void Update()
		{
			OnUpdate();
		}

		protected virtual void OnUpdate()
		{
			if (_scrolling == null)
			{
				if (Math.Abs(_myRectTransform.anchoredPosition.x - _scrollTarget) > TOLERANCE_DIFFERENCE_FROM_TO)
				{
					_scrolling = StartCoroutine(ScrollingToTarget());
				}
			}
		}

		protected virtual IEnumerator ScrollingToTarget()
		{
			var startingPos = GetStartingPosition();

			var elapsedTime = 0f;
			while (elapsedTime < TotalScrollTime)
			{
				elapsedTime += Time.deltaTime;
				// The offset is measured from the position when the coroutine started; Min caps
				// the fraction at 1 when the last frame's deltaTime pushes elapsed time past
				// TotalScrollTime.
				SetPosition((_scrollTarget - startingPos) * Ease(Mathf.Min(elapsedTime, TotalScrollTime), TotalScrollTime) + startingPos);
				yield return null;
			}
			SetFinalPosition();

			if (subScreenChanged != null)
			{
				subScreenChanged(_currentTabIndex);
			}
		}

		protected virtual float GetStartingPosition()
		{
			return _myRectTransform.anchoredPosition.x;
		}

		protected virtual void SetPosition(float newPosX)
		{
			var vec = _myRectTransform.anchoredPosition;
			vec.x = newPosX;
			_myRectTransform.anchoredPosition = vec;
		}

		protected virtual void SetFinalPosition()
		{
			SetPosition(_scrollTarget);
		}

		protected void ScrollToTarget(int targetIdx)
		{
			if (changingSubScreen != null)
			{
				changingSubScreen(targetIdx);
			}

			var scrollRatioTarget = GetScrollTargetRatio(targetIdx);

			// Only a changed target stops the running scroll, so asking again for the current
			// target lets a scroll in progress continue.
			if (_scrollTarget != scrollRatioTarget)
			{
				StopScrolling();
				_scrollTarget = scrollRatioTarget;
			}
		}

		protected virtual float GetScrollTargetRatio(int targetIdx)
		{
			// Each tab is one step of sizeDelta.x / (tabs − 1) to the left; with sizeDelta 2400
			// and 4 tabs, tab 2 gives −1600.
			return targetIdx == 0 ? 0 : (_myRectTransform.sizeDelta.x / (_totalScreenTabs - 1)) * -targetIdx;
		}

		protected void StopScrolling()
		{
			if (_scrolling != null)
			{
				StopCoroutine(_scrolling);
				_scrolling = null;
			}
		}
	    
		public void GoToScreen(int index)
		{
			ScrollToTarget(index);
			UpdateSelectedTab(index);
		}

		protected void UpdateSelectedTab(int selectedIdx)
		{
			_currentTabIndex = selectedIdx;
		}

		public bool IsCurrentTab(int index)
		{
			// Maps the current position through the list given to SetTabsIndexs; after
			// SetTabsIndexs(5, 7, 9) with tab 1 current, IsCurrentTab(7) is true.
			return _tabsIndexes[_currentTabIndex] == index;
		}

		protected float Ease(float t, float d)
		{
			return t / d;
		}

		/// <summary>
		/// Raised by ScrollToTarget with the requested index before the target is compared, so it
		/// fires even when the target does not change.
		/// </summary>
		public delegate void ChangingSubScreen(int nextScreenIndex);
		
		/// <summary>
		/// Raised after a scroll completes, with the tab index current at that moment.
		/// </summary>
		public delegate void SubScreenChanged(int currentScreenIndex);
	}
}
