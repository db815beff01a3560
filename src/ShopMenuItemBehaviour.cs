/*
 * Sizes and draws one shop item card inside the inherited groupRect. Awake works out every rect
 * once from the raw screen size. Display draws the card each frame and, for the active item only,
 * turns the card into a button that shows a purchase prompt.
 */
using UnityEngine;

/**
	Item behaviour for shop menu item for UI. It contains information
	about what item this is representing. If selected, shows a
	confirmation asking whether the user wants to purchase.
*/
public class ShopMenuItemBehaviour : MenuItemBehaviour 
{
	public Texture2D bgTexture;
	public Texture2D itemImageTexture;

	protected Rect bgRect;
	protected Rect imageRect;

	protected Rect nameRect;
	protected Rect descriptionRect;

	public string itemName = "Item name";
	public string description = "Description of the item!";
	public float itemPrice = 1.0f;
	protected Rect priceRect;
	public bool wasTouched;

	public Texture2D confirmationBg;
	public Texture2D purchaseTexture;
	public Texture2D cancelTexture;
	protected Rect confirmationRect;
	protected Rect purchaseRect;
	protected Rect cancelRect;

	private void Awake()
	{
		float width = Screen.width;
		float height = Screen.height;

		//MUST DO THIS SINCE SCREEN DIMENSIONS ARE ONLY UPDATED EACH FRAME, SO WE CANT USE DEFINED WIDTHS!
		if (GUIBehaviour.aspectRatio > 1.6f)
		{
			// The card is always 70% of the screen width, while its height is 70%, 65% or 60%
			// depending on the aspect ratio. For example, 1024x768 (ratio 1.33) falls to the last
			// branch and gives 716.8 by 460.8.
			groupRect.width = width * 0.7f; 
			groupRect.height = height * 0.7f;	
		}
		else if (GUIBehaviour.aspectRatio > 1.4f)
		{
			groupRect.width = width * 0.7f; 
			groupRect.height = height * 0.65f;
		}
		else 
		{
			groupRect.width = width * 0.7f; 
			groupRect.height = height * 0.60f;
		}

		bgRect = new Rect(0,0,groupRect.width,groupRect.height);
		// These rects are fractions of bgRect and are local to the group, because Display draws
		// them between BeginGroup and EndGroup.
		imageRect = new Rect(bgRect.width * 0.07f, bgRect.height * 0.125f, bgRect.width * 0.325f, bgRect.height*0.45f);

		nameRect = new Rect(bgRect.width * 0.44f, bgRect.height*0.18f, bgRect.width * 0.46f, bgRect.height*0.15f);
		descriptionRect = new Rect(bgRect.width * 0.44f, bgRect.height*0.35f, bgRect.width * 0.46f, bgRect.height*0.35f);

		priceRect = new Rect(bgRect.width * 0.1f, bgRect.height*0.65f, bgRect.width * 0.3f, bgRect.height*0.2f);

		// The prompt is 70% of the card wide. Its left edge sits at the screen centre minus 35% of
		// the card width, which centres it horizontally. Purchase and cancel sit just below the
		// screen centre, to the left and right of it.
		confirmationRect = new Rect(width*0.5f - groupRect.width * 0.35f, height * 0.5f - groupRect.height * 0.2f, groupRect.width * 0.7f, groupRect.height*0.4f);

		purchaseRect = new Rect(width*0.5f - confirmationRect.width * 0.5f + confirmationRect.width * 0.05f, height * 0.5f + confirmationRect.height * 0.1f, confirmationRect.width * 0.3f, confirmationRect.height*0.2f);
		cancelRect = new Rect(width*0.5f + confirmationRect.width * 0.05f, height * 0.5f + confirmationRect.height * 0.1f, confirmationRect.width * 0.3f, confirmationRect.height*0.2f);
	}

	public override void Display(bool isActive)
	{
		base.Display(isActive);

		GUI.BeginGroup(groupRect);

		if (itemImageTexture != null)
		{
			GUI.DrawTexture(imageRect, itemImageTexture);	
		}
		else{
			// An empty box stands in for the image when no texture is assigned.
			GUI.Box(imageRect, string.Empty);
		}

		// The background is drawn after the image, so it lies over it.
		GUI.DrawTexture(bgRect, bgTexture);

		GUI.Label(nameRect, itemName);
		GUI.Label(descriptionRect, description, Registry.skin.customStyles[1]);

		// wasTouched is cleared on every call, so it is true only during the frame in which the
		// card is clicked.
		wasTouched = false;

		if (isActive)
		{
			if (GUI.Button(bgRect, string.Empty))
			{
				Registry.soundManager.PlayButtonSound();

				wasTouched = true;
				Debug.Log("Item Selected");
			}
			if (wasTouched)
			{
				GUI.DrawTexture(confirmationRect, confirmationBg);
				GUI.Button(purchaseRect, purchaseTexture);
				GUI.Button(cancelRect, cancelTexture);
			}
			
		}

		GUI.EndGroup();
	}

	public override void Select()
	{
		base.Select();
	}

}
