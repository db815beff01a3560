/*
 * A week card sized to 60% of the screen width, with its height set by aspect ratio. It draws a
 * folder texture plus optional info and lock layers, and when tapped while active it stores the
 * week in Registry, resets the level index and starts the menu's exit to weekSceneName.
 */
using UnityEngine;

public class WeekMenuItemBehaviour : MenuItemBehaviour {
	
	public string weekSceneName = "week";
	
	public Texture2D folderTexture;
	public Texture2D infoTexture;
	
	protected Rect bgRect;
	
	private void Awake() {	
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		
		if(GUIBehaviour.aspectRatio > 1.6f) {
			groupRect.width = screenWidth*.6f;
			groupRect.height = screenHeight*.75f;
		} else if(GUIBehaviour.aspectRatio > 1.4f) {
			groupRect.width = screenWidth*.6f;
			groupRect.height = screenHeight*.65f;
		} else {
			groupRect.width = screenWidth*.6f;
			groupRect.height = screenHeight*.6f;
		}
		
		lockRect = new Rect(groupRect.width/2f - 20f, groupRect.height/2f, screenWidth*.1f, screenHeight*.2f);
		
		bgRect = new Rect(0f, 0f, groupRect.width, groupRect.height);
	}
	
	private void Update() {}
	
	public override void Display(bool isActive) {
		base.Display(isActive);
		GUI.BeginGroup(groupRect);
		
		GUI.DrawTexture(bgRect, folderTexture);
		if(infoTexture != null) GUI.DrawTexture(bgRect, infoTexture);
		
		if(isActive && isSelectable && GUI.Button(bgRect, string.Empty)) {
			Select();
		}
		
		if(!isSelectable) {
			if(lockOverlay != null) GUI.DrawTexture(bgRect, lockOverlay);
			if(lockTexture != null) GUI.DrawTexture(lockRect, lockTexture);
		}
		
		GUI.EndGroup();
	}
	
	public override void Select() {
		// Repeats the check in Display because the menu's forced week advance calls Select
		// directly and could land on a locked week.
		if(!isSelectable) return;
		base.Select();
		
		Registry.soundManager.PlayButtonSound();
		Registry.selectedWeekIndex = indexInMenu;
		// A newly chosen week starts at its first level.
		Registry.selectedLevelIndex = 0;
		StartCoroutine(menu.TransitionOut(weekSceneName));
	}
}
