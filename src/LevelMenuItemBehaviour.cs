/*
 * A level card. Awake sizes it from the screen and aspect ratio, lays out its picture, text, stars
 * and best time inside it, reads the saved stars and best time, and copies everything into a
 * LevelMenuItemData. Each frame Display refreshes the data's position and index and lets it draw.
 * A tap recorded by the data leads to Select, which stores the level choice in Registry and starts
 * the menu's exit to the game scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelMenuItemBehaviour : MenuItemBehaviour {
	
	public string title = "Title";
	public string description = "Description of the level!";
	
	public string levelSceneName = "level";
	
	public Texture2D bgTexture;
	public Texture2D emptyStarTexture;
	public Texture2D filledStarTexture;
	public Texture previewImageTexture;
	public bool displayBestTime = true;
	
	public int numStars = 3;
	protected int numStarsCollected;
	
	protected Rect bgRect;
	
	protected List<Rect> starRects = new List<Rect>();
	protected float starSize;
	
	protected Rect imageRect;
	protected Rect titleRect;
	protected Rect descriptionRect;
	protected Rect bestTimeRect;
	protected string bestTime;
	
	public LevelMenuItemData levelData; //Data class to be stored in Registry
	
	private void Awake() {
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		
		// The width is always 70% of the screen, and the height shrinks on narrower ratios: 70%,
		// 65% or 60%.
		if(GUIBehaviour.aspectRatio > 1.6f) {
			groupRect.width = screenWidth*.7f;
			groupRect.height = screenHeight*.7f;
		} else if(GUIBehaviour.aspectRatio > 1.4f) {
			groupRect.width = screenWidth*.7f;
			groupRect.height = screenHeight*.65f;
		} else {
			groupRect.width = screenWidth*.7f;
			groupRect.height = screenHeight*.6f;
		}
		
		lockRect = new Rect(groupRect.width/2f - 20f, groupRect.height/2f, screenWidth*.1f, screenHeight*.2f);
		
		bgRect = new Rect(0f, 0f, groupRect.width, groupRect.height);
		
		starSize = bgRect.width*.09f;
		// Centres the stars in a five-star slot. Example: with 3 stars the row is shifted by one
		// star size and starts at 45% of the width plus that shift.
		float startXOffset = (5-numStars)*starSize / 2f;
		for(int i = 0; i < numStars; i++) {
			starRects.Add(new Rect(startXOffset+bgRect.width*.45f + starSize*i, bgRect.height*.685f, starSize, starSize));
		}
		
		numStarsCollected = SaveUtility.GetStarsCollected(levelSceneName);
		
		imageRect = new Rect(bgRect.width*.07f, bgRect.height*.125f, bgRect.width*.325f, bgRect.height*.45f);
		titleRect = new Rect(bgRect.width*.44f, bgRect.height*.18f, bgRect.width*.46f, bgRect.height*.15f);
		descriptionRect = new Rect(bgRect.width*.44f, bgRect.height*.35f, bgRect.width*.46f, bgRect.height*.35f);
		bestTimeRect = new Rect(bgRect.width*.1f, bgRect.height*.65f, bgRect.width*.3f, bgRect.height*.2f);
		
		// Fractional seconds are dropped. Example: 125 gives mins 2, tens (125 % 60) / 10 = 0,
		// ones 5, so the text is "Best: 2:05". A negative value gives an empty string.
		int time = (int)SaveUtility.GetBestTime(levelSceneName);
		if(time >= 0) {
			int mins = time / 60;
			int tens = (time%60) / 10;
			int ones = (time%10);
			bestTime = "Best: " + mins + ":" + tens + "" + ones;
		} else {
			bestTime = string.Empty;
		}
		
		// Runs before CreateMenu assigns indexInMenu and the card's offset, so Display has to
		// refresh those in the data.
		CopyToData();
	}
	
	public void CopyToData() {
		levelData = new LevelMenuItemData();
		levelData.groupRect = groupRect;
		levelData.indexInMenu = indexInMenu;
		
		levelData.bgTexture = bgTexture;
		levelData.emptyStarTexture = emptyStarTexture;
		levelData.filledStarTexture = filledStarTexture;
		levelData.title = title;
		levelData.description = description;
		levelData.previewImageTexture = previewImageTexture;
		
		levelData.levelSceneName = levelSceneName;
		
		levelData.numStars = numStars;
		levelData.numStarsCollected = numStarsCollected;
		levelData.displayBestTime = displayBestTime;
		
		levelData.bgRect = bgRect;
		levelData.starSize = starSize;
		// The list itself is shared with the data, not copied, because List is a reference type.
		levelData.starRects = starRects;
		levelData.imageRect = imageRect;
		levelData.titleRect = titleRect;
		levelData.bestTimeRect = bestTimeRect;
		levelData.bestTime = bestTime;
		levelData.descriptionRect = descriptionRect;
		levelData.lockRect = lockRect;
		levelData.lockTexture = lockTexture;
		levelData.lockOverlay = lockOverlay;
	}
	
	public override void Display(bool isActive) {
		
		base.Display(isActive);
		
		// CreateMenu sets the card's position and index after Awake, so they are pushed into the
		// data before each draw.
		levelData.groupRect = groupRect;
		levelData.indexInMenu = indexInMenu;
		levelData.Display(isActive, isSelectable);
		if(levelData.wasTouched) {
			Select();
		}
	}
	
	public override void Select() {
		base.Select();
		Registry.selectedLevelIndex = indexInMenu;
		Registry.levelSceneNameToBeLoaded = levelSceneName;
		Registry.levelSelectionMenuSceneName = Application.loadedLevelName;
		// Runs the menu's coroutine on this card's object, after the choice is stored in Registry
		// for the game scene.
		StartCoroutine(menu.TransitionOut(Registry.SCENE_GAME));
	}
}
