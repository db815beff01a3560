using UnityEngine;

// Base Class of a Menu Item
// Draggable menu items should extend this class
public class MenuItemBehaviour : MonoBehaviour {
	
	public Texture2D lockOverlay;
	public Texture2D lockTexture;
	protected Rect lockRect;
	
	public DraggableSelectionMenuBehaviour menu;
	public int indexInMenu;
	public Rect groupRect;
	
	/// <summary>
	/// Set to false by the lock behaviours in Start; a locked item is drawn with its overlay and
	/// gives no button.
	/// </summary>
	public bool isSelectable = true;
	
	public virtual void Display(bool isActive) {}
	public virtual void Select() {}
}
