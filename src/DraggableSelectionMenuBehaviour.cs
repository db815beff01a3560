/*
 * Runs a swipeable strip of menu cards. Start restores the last index, lays the cards out in a row
 * or a column with CreateMenu, and slides the menu, the scroll bar and the back button onto the
 * screen. Each frame, Update turns mouse or touch movement into offsets of menuGroup. On release,
 * HandleSnapping picks the previous, same or next card, and SnapTo tweens the group there while
 * moving the scroll bar value. OnGUI draws only the cards that overlap the view and lets only the
 * current card take taps, and isTransitioning blocks input while things slide in, slide out or
 * auto-advance a week.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// base class for all draggable selection tabs such as week selection and level selection
public class DraggableSelectionMenuBehaviour : GUIBehaviour {
	public enum DRAG_TYPE { VERTICAL, HORIZONTAL, NONE }
	
	protected bool isTransitioning = false;
	
	public Texture2D background;
	protected Rect bgRect;
	
	public Texture2D backButton;
	protected Rect backButtonRect;
	/// <summary>
	/// Resting y of the back button; Start sets it so 65% of the button's height shows above the
	/// bottom edge.
	/// </summary>
	protected float backButtonIn;
	
	public DRAG_TYPE type = DRAG_TYPE.HORIZONTAL;
	public float menuXOffset;
	public float menuYOffset;
	public float menuXSpacing;
	public float menuYSpacing;
	
	protected float MenuXEnd;
	protected float menuYEnd;
	/// <summary>
	/// Bounds of the whole strip of cards. Dragging and snapping move only its x (horizontal) or y
	/// (vertical), and each card's groupRect is relative to it.
	/// </summary>
	protected Rect menuGroup;
	
	protected float transitionTime = 0.5f;
	protected float transitionStaggerTime = 0.25f;
	
	protected iTween.EaseType easeIn = iTween.EaseType.spring;
	protected iTween.EaseType easeOut = iTween.EaseType.easeInExpo;
	
	/// <summary>
	/// Index of the card in view; Start replaces it with the value Registry holds for
	/// storedIndexType.
	/// </summary>
	public int currIndex = 0;
	protected int nextIndex;
	
	public List<MenuItemBehaviour> menuItems = new List<MenuItemBehaviour>();
	
	public string backSceneName = Registry.SCENE_MAIN_MENU;
	public Registry.STORED_VARIABLE_TYPE storedIndexType = Registry.STORED_VARIABLE_TYPE.NONE;
	
	public Texture2D sliderIconTexture;
	protected Rect scrollBarRect;
	protected float scrollBarValue;
	protected Rect scrollBarGroupRect;
	protected float scrollItemSize;
	/// <summary>
	/// Seconds during which HandleDragging ignores input after a scroll-bar icon is pressed.
	/// </summary>
	protected float dragTimer;
	
	public Texture2D loadingTexture;
	protected bool showLoading = false;
	protected Rect loadingRect;
	
	public bool usePercentages = true;
	
	/// <summary>
	/// Fraction of the current card's width (or height) the strip must be pulled past its resting
	/// spot before a release moves to a neighbouring card.
	/// </summary>
	public float menuSnappingTreshold = 0.05f;
	/// <summary>
	/// Fraction of the first and last cards that may be dragged past the screen edges before
	/// further drag steps are refused.
	/// </summary>
	public float endMarginPercentage = 0.5f;
	protected bool forceSelection;
	
	#region Drag Input
	// INPUT
	protected Vector3 prevInputPos = Vector3.zero;
	protected Vector3 inputPos = Vector3.zero;
	
	protected bool menuItemsEnabled = true;
	#endregion
	
	#region INITIALIZATION FUNCTIONS
	private void Start () {
		Registry.soundManager.FadeMusic(12f);
		Registry.soundManager.PlayMusic("LevelSelect");
		
		// nextIndex starts equal to currIndex so the first SnapTo has a valid value.
		currIndex = Registry.GetStoredVariable(storedIndexType, currIndex);
		nextIndex = currIndex;
		
		switch(storedIndexType) {
		case Registry.STORED_VARIABLE_TYPE.LEVEL_INDEX:
			// The cast requires every card to be a LevelMenuItemBehaviour, or the levelData access
			// throws. Each card's levelData already exists because Unity runs every Awake (where
			// CopyToData runs) before any Start.
			Registry.currentLevelSet = new List<LevelMenuItemData>();
			for(int i = 0; i < menuItems.Count; i++) {
				Registry.currentLevelSet.Add((menuItems[i] as LevelMenuItemBehaviour).levelData);
			}
			break;
		}
		
		bgRect = new Rect(0f, 0f, GUIBehaviour.WIDTH, GUIBehaviour.HEIGHT);
		
		if(GUIBehaviour.aspectRatio > 1.6f) {
			backButtonRect = new Rect(0f, GUIBehaviour.HEIGHT, GUIBehaviour.TENTH_HEIGHT*3f, GUIBehaviour.TENTH_HEIGHT*3f);
		} else if(GUIBehaviour.aspectRatio > 1.4f) {
			backButtonRect = new Rect(0f, GUIBehaviour.HEIGHT, GUIBehaviour.TENTH_HEIGHT*2.5f, GUIBehaviour.TENTH_HEIGHT*2.5f);
		} else {
			backButtonRect = new Rect(0f, GUIBehaviour.HEIGHT, GUIBehaviour.TENTH_HEIGHT*2f, GUIBehaviour.TENTH_HEIGHT*2f);
		}
		
		// Example: at aspect ratio 1.7 with a button 240 high and HEIGHT 800, the button rests at
		// 800 - 156 = 644 and starts at 800, off the bottom.
		backButtonIn = GUIBehaviour.HEIGHT - backButtonRect.height*.65f;
		float loadingSize = GUIBehaviour.WIDTH*.25f;
		loadingRect = new Rect(GUIBehaviour.HALF_WIDTH-loadingSize*.5f, GUIBehaviour.HALF_HEIGHT-loadingSize*.5f, loadingSize, loadingSize);
		
		// Runs after the back-button and loading rects are set, then the slide-in coroutine begins
		// from the off-screen positions CreateMenu sets.
		CreateMenu();
		Registry.analyics.LogSceneViewed();
		StartCoroutine(TransitionIn());
	}
	
	public void CreateMenu() {
		// Converts the inspector fractions into pixels in place, so after this call the offset and
		// spacing fields hold pixel values.
		if(usePercentages) {
			menuXOffset = GUIBehaviour.WIDTH*menuXOffset;
			menuYOffset = GUIBehaviour.HEIGHT*menuYOffset;
			
			// Narrower screens push the menu down a little more: below 1.4 by 10% of the height,
			// below 1.6 by 5%.
			if(GUIBehaviour.aspectRatio < 1.4f) {
				menuYOffset += GUIBehaviour.HEIGHT*0.1f;
			} else if(GUIBehaviour.aspectRatio < 1.6f) {
				menuYOffset += GUIBehaviour.HEIGHT*0.05f;
			}
			
			menuXSpacing = GUIBehaviour.WIDTH*menuXSpacing;
			menuYSpacing = GUIBehaviour.HEIGHT*menuYSpacing;
		}
		
		float mgWidth = 0f;
		float mgHeight = 0f;
		
		for(int i = 0; i < menuItems.Count; i++) {
			MenuItemBehaviour mi = menuItems[i];
			mi.menu = this;
			mi.indexInMenu = i;
			
			switch(type) {
			case DRAG_TYPE.HORIZONTAL:
				// Cards are packed end to end. Example: widths 500 and spacing 50 give x = 0, 550,
				// 1100, and the group is as tall as the tallest card.
				mi.groupRect.x = mgWidth;
				mgWidth += mi.groupRect.width + menuXSpacing;
				mgHeight = Mathf.Max(mgHeight, mi.groupRect.height);
				break;
			case DRAG_TYPE.VERTICAL:
				mi.groupRect.y = mgHeight;
				mgHeight += mi.groupRect.height + menuYSpacing;
				mgWidth = Mathf.Max(mgWidth, mi.groupRect.width);
				break;
			case DRAG_TYPE.NONE:
				break;
			}
		}
		
		switch(type) {
		case DRAG_TYPE.HORIZONTAL:
			// The strip starts two screen widths to the right, and SnapTo in TransitionMenuIn
			// slides it in. The scroll bar group starts one screen height down.
			menuGroup = new Rect(GUIBehaviour.WIDTH*2f, menuYOffset, mgWidth, mgHeight);
			
			scrollBarGroupRect = new Rect(0f, GUIBehaviour.HEIGHT, GUIBehaviour.WIDTH, GUIBehaviour.HEIGHT);
			// The scroll bar uses the space under the cards, and its width grows by 7.5% of the
			// screen per card (5 cards on a 1000-wide screen give 375).
			float towerHeight = GUIBehaviour.HEIGHT - menuYOffset - menuGroup.height;
			float towerWidth = menuItems.Count*GUIBehaviour.WIDTH*0.075f;
			scrollBarRect = new Rect(GUIBehaviour.HALF_WIDTH-towerWidth*0.5f, GUIBehaviour.HEIGHT-towerHeight, towerWidth, towerHeight*0.5f);
			break;
		case DRAG_TYPE.VERTICAL:
			menuGroup = new Rect(menuXOffset, GUIBehaviour.HEIGHT*2f, mgWidth, mgHeight);
			
			scrollBarGroupRect = new Rect(GUIBehaviour.WIDTH, 0f, GUIBehaviour.WIDTH, GUIBehaviour.HEIGHT);
			float towerWidth2 = GUIBehaviour.WIDTH - menuXOffset - menuGroup.width;
			float towerHeight2 = menuItems.Count*GUIBehaviour.TENTH_HEIGHT;
			scrollBarRect = new Rect(GUIBehaviour.WIDTH*1.025f-towerWidth2, GUIBehaviour.HALF_HEIGHT-towerHeight2/2f, towerWidth2*0.2f, towerHeight2);
			break;
		}
		
		scrollItemSize = GUIBehaviour.TENTH_HEIGHT;
	}
	#endregion
	
	public override void Update() {
		base.Update();
		HandleDragging();
	}
	
	public void HandleDragging() {
		// Input is skipped while anything slides, so a drag cannot fight the transition tweens.
		if(isTransitioning) return;
		
		if(dragTimer > 0) {
			dragTimer -= Time.deltaTime;
			return;
		}
		if(Application.isEditor) {
			Vector3 mousePos = Input.mousePosition;
			
			if(Input.GetMouseButtonDown(0)) {
				// Stops any running snap tween on this object so it does not pull the strip back
				// while the user drags.
				iTween.Stop(gameObject);
				inputPos = mousePos;
				prevInputPos = inputPos;
				menuItemsEnabled = true;
			} else if(Input.GetMouseButton(0)) {
				prevInputPos = inputPos;
				inputPos = mousePos;
				
				Vector3 deltaPos = inputPos - prevInputPos;
				// A single move of more than 10 px turns the card button off until the next press,
				// so a swipe does not count as a tap.
				if(deltaPos.magnitude > 10f) menuItemsEnabled = false;
				HandleDragging(deltaPos);
			} else if(Input.GetMouseButtonUp(0)) {
				HandleSnapping();
			}
		} else {
			// On devices only the first touch counts, and Canceled is treated like Ended so the
			// strip always snaps.
			if(Input.touchCount > 0) {
				Touch touch = Input.GetTouch(0);
				
				if(touch.phase == TouchPhase.Began) {
					iTween.Stop(gameObject);
					inputPos = touch.position;
					prevInputPos = inputPos;
					menuItemsEnabled = true;
				} else if(touch.phase == TouchPhase.Moved) {
					prevInputPos = inputPos;
					inputPos = touch.position;
					
					Vector3 deltaPos = inputPos - prevInputPos;
					if(deltaPos.magnitude > 10f) menuItemsEnabled = false;
					HandleDragging(deltaPos);
				} else if(touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended) {
					HandleSnapping();
				}
			}
		}
	}
	
	// deltaPos of the touch or the mouse
	public void HandleDragging(Vector3 deltaPos) {		
		switch(type) {
		case DRAG_TYPE.HORIZONTAL:
			// A step is dropped when it would push the strip out of range. Example: cards at x =
			// 0, 550, 1100 with width 500, margin 0.5 and WIDTH 1000 keep menuGroup.x between
			// -1350 and 750.
			if(menuGroup.x + deltaPos.x > -(menuItems[menuItems.Count-1].groupRect.x + menuItems[menuItems.Count-1].groupRect.width*endMarginPercentage)
			&& menuGroup.x + deltaPos.x < GUIBehaviour.WIDTH-menuItems[0].groupRect.width + menuItems[0].groupRect.width*endMarginPercentage)
				menuGroup.x += deltaPos.x;
			
			break;
		case DRAG_TYPE.VERTICAL:
			// Screen input y grows upward while GUI y grows downward, so the vertical delta is
			// subtracted.
			if(menuGroup.y - deltaPos.y > -(menuItems[menuItems.Count-1].groupRect.y + menuItems[menuItems.Count-1].groupRect.height*endMarginPercentage)
			&& menuGroup.y - deltaPos.y < GUIBehaviour.HEIGHT -menuItems[0].groupRect.height + menuItems[0].groupRect.height*endMarginPercentage)
				menuGroup.y -= deltaPos.y;
			break;
		}
	}
	
	public void HandleSnapping() {
		float off = 0f;
		float tresh = 0f;
		switch(type) {
		case DRAG_TYPE.HORIZONTAL:
			// off is 0 when the current card rests at menuXOffset, because SnapTo places
			// menuGroup.x at menuXOffset - groupRect.x.
			off = menuGroup.x-menuXOffset+menuItems[currIndex].groupRect.x;
			tresh = menuItems[currIndex].groupRect.width*menuSnappingTreshold;
			break;
		case DRAG_TYPE.VERTICAL:
			off = menuGroup.y-menuYOffset+menuItems[currIndex].groupRect.y;
			tresh = menuItems[currIndex].groupRect.height*menuSnappingTreshold;
			break;
		}
		
		// Example: with width 500 and threshold 0.05 the band is ±25 px. A release 30 px to the
		// right goes to the previous card, 30 px to the left goes to the next card, and 10 px
		// stays on the same card.
		if(off > tresh) {
			SnapTo(currIndex-1);
		} else if(off < -tresh) {
			SnapTo(currIndex+1);
		} else {
			SnapTo(currIndex);
		}
	}
	
	public void SnapTo(int next) {
		nextIndex = next;
		// Out-of-range targets fall back to currIndex, so snapping past either end just returns to
		// the current card.
		if(next < 0 || next > menuItems.Count-1) nextIndex = currIndex;
		switch(type) {
		case DRAG_TYPE.HORIZONTAL:
			// The target offset puts the chosen card's left edge at menuXOffset.
			TransitionUIElement(menuGroup.x, -menuItems[nextIndex].groupRect.x + menuXOffset, transitionTime, easeIn, "UpdateMenuX");
			break;
		case DRAG_TYPE.VERTICAL:
			TransitionUIElement(menuGroup.y, -menuItems[nextIndex].groupRect.y + menuYOffset, transitionTime, easeIn, "UpdateMenuY");
			break;
		}
		// The scroll bar value is an index, so it tweens to nextIndex, and OnSnapToComplete runs
		// when it finishes.
		TransitionUIElement(scrollBarValue, nextIndex, transitionTime, easeIn, "UpdateScrollBarValue", "OnSnapToComplete");
		// currIndex changes at once, not when the tween ends, so the next release and the
		// active-card check already use the new index.
		currIndex = nextIndex;
	}
	
	public void UpdateBackPos(float pos) {
		backButtonRect.y = pos;
	}
	public void UpdateMenuX(float x) {
		this.menuGroup.x = x;
	}
	public void UpdateMenuY(float y) {
		this.menuGroup.y = y;
	}
	
	public void TransitionMenuIn() {
		switch(type) {
		case DRAG_TYPE.HORIZONTAL:
			// Brings the scroll bar group up from one screen height below to 0.
			TransitionUIElement(GUIBehaviour.HEIGHT, 0f, transitionTime, easeIn, "UpdateScrollBarY");
			print("last selected menu item: " + currIndex);
			break;
		case DRAG_TYPE.VERTICAL:
			TransitionUIElement(GUIBehaviour.WIDTH, 0f, transitionTime, easeIn, "UpdateScrollBarX");			
			break;
		}
		
		// Slides the strip from its off-screen start to the current card.
		SnapTo(currIndex);
	}
	
	public void TransitionMenuOut() {
		switch(type) {
		case DRAG_TYPE.HORIZONTAL:
			TransitionUIElement(0f, GUIBehaviour.HEIGHT, transitionTime, easeOut, "UpdateScrollBarY");
			break;
		case DRAG_TYPE.VERTICAL:
			TransitionUIElement(0f, GUIBehaviour.WIDTH, transitionTime, easeOut, "UpdateScrollBarX");			
			break;
		}
		// The strip always leaves downward on y, even in horizontal mode.
		TransitionUIElement(menuGroup.y, GUIBehaviour.HEIGHT*2f, transitionTime, easeOut, "UpdateMenuY");
	}
	
	public IEnumerator TransitionIn() {
		isTransitioning = true;
		// Waits before the menu enters, and waits again so the back button comes in only after the
		// menu has arrived. isTransitioning stays true until OnTransitionInComplete.
		yield return new WaitForSeconds(transitionStaggerTime);		
		TransitionMenuIn();		
		yield return new WaitForSeconds(transitionTime);
		TransitionUIElement(GUIBehaviour.HEIGHT, backButtonIn, transitionTime, easeIn, "UpdateBackPos", "OnTransitionInComplete");
	}
	
	public IEnumerator TransitionOut(string toScene) { 
		// Detaches every card from this menu before the exit.
		foreach(MenuItemBehaviour mi in menuItems) mi.menu = null;
		
		showLoading = true;
		print("transitioning out");
		isTransitioning = true;
		TransitionUIElement(backButtonIn, GUIBehaviour.HEIGHT, transitionTime, easeOut, "UpdateBackPos");		
		yield return new WaitForSeconds(transitionTime);
		TransitionMenuOut();		
		yield return new WaitForSeconds(transitionTime*1.5f);
		// The scene loads about 2.5 × transitionTime after the exit starts: back button out, menu
		// out, then an extra half step.
		Application.LoadLevel(toScene);
	}
	
	public void OnTransitionInComplete() {
		isTransitioning = false;
		switch(storedIndexType) {
		case Registry.STORED_VARIABLE_TYPE.WEEK_INDEX:
			// After a completed week the menu advances itself. isTransitioning stays true and
			// forceSelection makes OnSnapToComplete select the card. On the last week SnapTo keeps
			// the same index, so that card is selected.
			if(Registry.weekCompleted) {
				isTransitioning = true;
				Registry.weekCompleted = false;
				forceSelection = true;
				SnapTo(currIndex+1);
			}
			break;
		}
	}
	
	public void OnSnapToComplete() {
		switch(storedIndexType) {
		case Registry.STORED_VARIABLE_TYPE.WEEK_INDEX:
			if(forceSelection) {
				isTransitioning = false;
				// Selects the card SnapTo landed on, which ends this screen with a transition out.
				menuItems[currIndex].Select();
			}
			break;
		}
	}
	
	public void UpdateScrollBarX(float pos) {
		scrollBarGroupRect.x = pos;
	}
	public void UpdateScrollBarY(float pos) {
		scrollBarGroupRect.y = pos;
	}
	
	public void UpdateScrollBarValue(float pos) {
		scrollBarValue = pos;
	}
	
	#region Draw Loop
	public override void OnGUI() {
		base.OnGUI();
		
		// Draw order sets layering: background, loading image, scroll bar, cards, then the back
		// button on top.
		GUI.DrawTexture(bgRect, background);
		
		if(showLoading) GUI.DrawTexture(loadingRect, loadingTexture);
		
		DisplayScrollBar();
		
		DisplayMenu();
		
		GUI.DrawTexture(backButtonRect, backButton);
		// The back button only takes clicks when nothing is sliding, so an exit cannot start
		// twice.
		if(!isTransitioning)
			if(GUI.Button(backButtonRect, string.Empty)) {
				Registry.soundManager.PlayButtonSound();
				StartCoroutine(TransitionOut(backSceneName));
			}
	}
	
	protected void DisplayMenu() {
		// The visible screen area expressed in the strip's own coordinates, used to skip cards
		// that are off screen.
		Rect gRect = new Rect(-menuGroup.x, menuYOffset*.5f-menuGroup.y, GUIBehaviour.WIDTH, GUIBehaviour.HEIGHT);
		
		GUI.BeginGroup(menuGroup);
		for(int i = 0; i < menuItems.Count; i++) {
			MenuItemBehaviour mi = menuItems[i];
			if(CheckRectOverlap(gRect, mi.groupRect))
				mi.Display(i == currIndex && !isTransitioning && menuItemsEnabled);
		}
		GUI.EndGroup();
	}
	
	protected bool CheckRectOverlap(Rect r1, Rect r2) {
	    // Strict comparisons mean rects that only share an edge do not count as overlapping.
	    return (r2.xMax > r1.xMin && r2.xMin < r1.xMax && r2.yMax > r1.yMin && r2.yMin < r1.yMax);	
	}
	
	protected void DisplayScrollBar() {
		GUI.BeginGroup(scrollBarGroupRect);		
		switch(type) {
		case DRAG_TYPE.HORIZONTAL:
			Rect sliderIconRect = new Rect(scrollBarRect.x-scrollItemSize*.2f, scrollBarRect.y+scrollBarRect.height*.5f, scrollItemSize, scrollItemSize*.75f);
			// Spreads the icons along the slider. Example: with width 375, an icon width of 80 and
			// 5 cards, they sit (375 - 48) / 4 = 81.75 px apart.
			float spacing = (scrollBarRect.width-sliderIconRect.width*.6f) / (menuItems.Count-1);
			for(int i = 0; i < menuItems.Count; i++) {
				GUI.DrawTexture(sliderIconRect, sliderIconTexture);
				if(GUI.Button(sliderIconRect, string.Empty)) {
					SnapTo(i);
					Registry.soundManager.PlayButtonSound();
					// Holds off drag handling for the snap's duration so the release of this click
					// does not run HandleSnapping.
					dragTimer = transitionTime;
				}
				sliderIconRect.x += spacing;
			}
			// The slider's return value is not used, so it only shows scrollBarValue and user
			// input on it has no effect.
			GUI.HorizontalSlider(scrollBarRect, scrollBarValue, 0f, menuItems.Count-1);
			break;
		case DRAG_TYPE.VERTICAL:
			sliderIconRect = new Rect(scrollBarRect.x+scrollBarRect.width*.5f, scrollBarRect.y-scrollItemSize*.2f, scrollItemSize, scrollItemSize*.75f);
			spacing = (scrollBarRect.height-sliderIconRect.height*.5f) / (menuItems.Count-1);
			for(int i = 0; i < menuItems.Count; i++) {
				GUI.DrawTexture(sliderIconRect, sliderIconTexture);
				if(GUI.Button(sliderIconRect, string.Empty)) {
					SnapTo(i);
					Registry.soundManager.PlayButtonSound();
					dragTimer = transitionTime;
				}
				sliderIconRect.y += spacing;
			}
			GUI.VerticalSlider(scrollBarRect, scrollBarValue, 0f, menuItems.Count-1);
			break;
		}
		GUI.EndGroup();
	}
	#endregion
}
