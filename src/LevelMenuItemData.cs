/*
 * Holds a level card's layout, textures, star count and best-time text outside the MonoBehaviour,
 * so a list of these can be stored in Registry. Display draws the card inside its groupRect each
 * GUI pass and reports a tap through wasTouched.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelMenuItemData {
	public string title = "Title";
	public string description = "Description of the level!";
	
	public int indexInMenu;
	
	public Texture2D bgTexture;
	public Texture2D emptyStarTexture;
	public Texture2D filledStarTexture;
	public Texture previewImageTexture;
	public Texture2D lockTexture;
	public Texture2D lockOverlay;
	
	public string levelSceneName = "level";
	
	public int numStars = 3;
	public int numStarsCollected;
	
	public bool displayBestTime = true;
	
	public Rect bgRect;
	public Rect groupRect;
	public Rect lockRect;
	
	public List<Rect> starRects = new List<Rect>();
	
	public float starSize;
	
	public Rect imageRect;
	public Rect titleRect;
	public Rect descriptionRect;
	public Rect bestTimeRect;
	public string bestTime;
	
	public bool wasTouched;
	
	public void Display(bool isActive, bool isSelectable) {
		GUI.BeginGroup(groupRect);
		
		// The preview, or an empty box when none is set, is drawn first so bgTexture lies over it.
		if(previewImageTexture != null) GUI.DrawTexture(imageRect, previewImageTexture);
		else GUI.Box(imageRect, string.Empty);
		
		GUI.DrawTexture(bgRect, bgTexture);
		
		GUI.Label(titleRect, title, Registry.skin.label);
		GUI.Label(descriptionRect, description, Registry.skin.customStyles[1]);
		
		if(displayBestTime) GUI.Label(bestTimeRect, bestTime, Registry.skin.customStyles[1]);
		
		// Cleared on every call, so wasTouched is true only during the GUI pass in which the
		// button was pressed.
		wasTouched = false;
		// Locked or inactive cards draw no button and cannot be tapped.
		if(isActive && isSelectable && GUI.Button(bgRect, string.Empty)) {
			Registry.soundManager.PlayButtonSound();
			wasTouched = true;
		}
		
		// The first numStarsCollected stars are filled; starRects must hold at least numStars
		// entries.
		for(int i = 0; i < numStars; i++) {
			GUI.DrawTexture(starRects[i], i < numStarsCollected ? filledStarTexture : emptyStarTexture);
		}
		
		if(!isSelectable) {
			if(lockOverlay != null) GUI.DrawTexture(bgRect, lockOverlay);
			if(lockTexture != null) GUI.DrawTexture(lockRect, lockTexture);
		}
		
		GUI.EndGroup();
	}
	
	public void UpdatePosY(float pos) {
		groupRect.y = pos;
	}
	public void UpdatePosX(float pos) {
		groupRect.x = pos;
	}
}
