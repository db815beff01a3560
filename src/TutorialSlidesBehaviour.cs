using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Swipeable tutorial pages drawn as one strip; dragging shifts the strip and release either snaps
/// to a neighbour or back to the current slide.
/// </summary>
public class TutorialSlidesBehaviour : GUIBehaviour
{
	// slides
	public List<Texture2D> tutorialSlides = new List<Texture2D>();
	protected List<Rect> tutorialSlideRects = new List<Rect>();
	
	
	// background
	protected Rect bgRect;
	public Texture2D bgTexture;
	
	// back button
	protected Rect backButtonRect;
	public Texture2D backButton;
	
	// play button
	protected bool transitionedIn;	// specific param for this menu
	public Texture2D playButtonTexture;
	protected Rect playButtonRect;
	
	// start over button
	public Texture2D startOverTexture;
	protected Rect startOverRect;
	
	// locals
	protected float backButtonIn;
	
	// slides
	protected Rect slideGroupRect;	// this moves all slides as a whole to the left or the right
	/// <summary>
	/// Index of the slide centred on screen; stays between 0 and slide count minus one.
	/// </summary>
	protected int currentSlide;
	protected float slideOffset;	// how far we've moved from current slide's center
	/// <summary>
	/// Half a tenth of the screen width; a release with a smaller drag snaps back instead of
	/// paging.
	/// </summary>
	protected float moveTreshold;	// how many pixels we need to move the slides (before we let go) to actually trigger a movement to next / prev slide
	/// <summary>
	/// Set when a release or start-over starts a tween; cleared only by the tween's completion
	/// callback, so drags are ignored mid-tween.
	/// </summary>
	protected bool touchDisabled;	// touch is disabled on move
	public float prevMouseX;		// how much we've moved the mouse OR finger, previous frame's position
	public float currMouseX;		// how much we've moved the mouse OR finger, frame's position
	
	// these are the default param values, they differ in different menus
	protected float transitionTime = 0.5f;
	protected float transitionStaggerTime = 0.25f;
	protected iTween.EaseType easeIn = iTween.EaseType.spring;
	protected iTween.EaseType easeOut = iTween.EaseType.easeInExpo;
	
	void Start()
	{
		// background
		bgRect = new Rect(0, 0, WIDTH, HEIGHT);
		
		// back button
		backButtonRect = new Rect(0, 0, TENTH_HEIGHT * 2, TENTH_HEIGHT * 2);
		// Starts just below the screen so TransitionMenuIn can slide it up to backButtonIn.
		backButtonRect.y = HEIGHT;	// animate into view
		// Leaves 65% of the button's height visible, 35% below the bottom edge.
		backButtonIn = HEIGHT - backButtonRect.height * 0.65f;
		
		// slides
		for (int i = 0; i < tutorialSlides.Count; i++)
		{
			// Slide i sits i screen widths to the right inside the group, so shifting the group by
			// one WIDTH shows the next slide.
			tutorialSlideRects.Add(new Rect(i * WIDTH, 0, WIDTH, HEIGHT));
		}
		
		
		// buttons
		float slidesLength = (tutorialSlides.Count - 1) * WIDTH;
		// Placed relative to the last slide's left edge, so the play and start-over buttons only
		// appear on the final slide.
		playButtonRect = new Rect(slidesLength + QUARTER_WIDTH * 1.5f, HALF_HEIGHT, QUARTER_WIDTH, QUARTER_HEIGHT / 2);
		startOverRect = Helper.CopyRect(playButtonRect);
		startOverRect.height = TENTH_HEIGHT;
		startOverRect.y += playButtonRect.height * 1.5f;
		
		// Begins one screen width to the right, off screen; TransitionMenuIn tweens it to 0.
		slideGroupRect = new Rect(WIDTH, 0, tutorialSlides.Count * WIDTH, HEIGHT);	// animate into view
		
		moveTreshold = TENTH_WIDTH/2;
	}
	
	public override void Update()
	{	
		base.Update();
		
		// Starts the entrance once on the first Update and not in Start, after the base Update has
		// run.
		if (transitionedIn == false)
		{
			StartCoroutine(TransitionMenuIn());
			transitionedIn = true;
		}
		
		HandleSlideDragging();
	}
	
	public override void OnGUI()
	{
		base.OnGUI();
		
		GUI.DrawTexture(bgRect, bgTexture);
		DisplaySlides();
		
		GUI.DrawTexture(backButtonRect, backButton);
		if(GUI.Button(backButtonRect, string.Empty))
		{
			Registry.soundManager.PlayButtonSound();
			
			StartCoroutine(TransitionMenuOut(Registry.SCENE_MAIN_MENU));
		}
	}
	
	public void HandleSlideDragging()
	{
		// A press that starts during a transition is still taken, so that a drag held past it moves
		// from its own start.
		bool pressStarts = Application.isEditor ? Input.GetMouseButtonDown(0) : Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;
		if (touchDisabled && !pressStarts)	// there's a transition going on
			return;
		
		// Mouse dragging, emulating touch drag
		if (Application.isEditor)
		{
			// Editor only: the mouse stands in for a single finger.
			if (Input.GetMouseButtonDown(0))
			{
				currMouseX = Input.mousePosition.x;
				prevMouseX = currMouseX;
			}
			else if (Input.GetMouseButton(0))
			{
				prevMouseX = currMouseX;
				currMouseX = Input.mousePosition.x;
				// Adds the per-frame delta so the total drag since press builds up in slideOffset.
				slideOffset += (currMouseX - prevMouseX);
				
				UpdateSlidesPosX(slideOffset);
			}
			else if (Input.GetMouseButtonUp(0))
			{
				HandleSlideTransition();
			}
		}
		else
		{
			// touchpad dragging section here
			if (Input.touchCount > 0)
			{
				// Only the first finger drives the drag; other touches are ignored.
				Touch touch = Input.GetTouch(0);
				if(touch.phase == TouchPhase.Began)
				{
					currMouseX = touch.position.x;
					prevMouseX = currMouseX;
				}
				else if(touch.phase == TouchPhase.Moved)
				{
					prevMouseX = currMouseX;
					currMouseX = touch.position.x;
					slideOffset += (currMouseX - prevMouseX);
					
					UpdateSlidesPosX(slideOffset);
				}
				else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					HandleSlideTransition();
				}
			}
		}
	}
	
	// transition between menu locations
	public void UpdateSlidesPosX(float pos)
	{
		// Example: on slide 2 with a 1024 px screen and a -100 px drag, x = -100 - 2048 = -2148.
		slideGroupRect.x = pos - (currentSlide * WIDTH);
		print(slideGroupRect.x);
	}
	public void UpdateSlidesPosY(float pos)
	{
		slideGroupRect.y = pos;
	}
	
	/// <summary>
	/// Chooses the tween target by drag direction and distance; edge slides can't page further, so
	/// they snap back.
	/// </summary>
	public void HandleSlideTransition()
	{
		if (slideOffset < -moveTreshold && currentSlide < tutorialSlides.Count - 1)
		{
			// transition to this slide
			TransitionUIElement(slideOffset, -WIDTH, transitionTime, easeIn, "UpdateSlidesPosX", "IncreaseCurrentSlide");
			
			print("next");
			Registry.soundManager.Play("Woosh");
		}
		else if (slideOffset > moveTreshold && currentSlide > 0)
		{
			// transition to this slide
			TransitionUIElement(slideOffset, WIDTH, transitionTime, easeIn, "UpdateSlidesPosX", "DecreaseCurrentSlide");
			
			print("prev");
			Registry.soundManager.Play("Woosh");
		}
		else
		{
			// jump back to the current slide, reset its position
			print(slideOffset);
			TransitionUIElement(slideOffset, 0, transitionTime, easeIn, "UpdateSlidesPosX", "EnableTouch");
			print("current");
		}
		
		// Disables touch until the tween's completion callback, and zeroes the offset because the
		// tween now owns the position.
		touchDisabled = true;
		slideOffset = 0;
	}
	
	/// <summary>
	/// Completion callback named by string in TransitionUIElement; renaming breaks the tween
	/// callback silently.
	/// </summary>
	public void IncreaseCurrentSlide()
	{
		EnableTouch();
		
		// Guard keeps the index in range even if the callback fires more often than expected.
		if (currentSlide < tutorialSlides.Count - 1)
			currentSlide ++;
	}
	public void DecreaseCurrentSlide()
	{
		EnableTouch();
		
		if (currentSlide > 0)
			currentSlide --;
	}
	
	public void DisplaySlides()
	{
		// Buttons sit inside the group, so their rects are group-relative and move with the
		// slides.
		GUI.BeginGroup(slideGroupRect);
			for(int i = 0; i < tutorialSlides.Count; i ++)
			{
				// display slides
				GUI.DrawTexture(tutorialSlideRects[i], tutorialSlides[i]);
			}
			
			// play button
			GUI.DrawTexture(playButtonRect, playButtonTexture);
			if(GUI.Button(playButtonRect, string.Empty))
			{
				Registry.soundManager.PlayButtonSound();
				
				StartCoroutine(TransitionMenuOut(Registry.SCENE_WEEK_SELECT));
			}
			
			// start over
			GUI.DrawTexture(startOverRect, startOverTexture);
			if(GUI.Button(startOverRect, string.Empty))
			{
				Registry.soundManager.PlayButtonSound();
				
				touchDisabled = true;
				
				currentSlide = 0;
				// currentSlide is already 0, so UpdateSlidesPosX sets x equal to the tweened
				// value, running from the current x to 0.
				TransitionUIElement(slideGroupRect.x, 0, transitionTime, easeIn, "UpdateSlidesPosX", "EnableTouch");
			}
			
		
		GUI.EndGroup();
	}
	
	public void EnableTouch()
	{
		touchDisabled = false;
	}
	public void UpdateBackPos(float pos)
	{
		backButtonRect.y = pos;
	}
	
	// transitions
	private IEnumerator TransitionMenuIn()
	{
		// Waits a stagger before the slides fly in, then brings the back button up after them.
		yield return new WaitForSeconds(transitionStaggerTime);
		TransitionUIElement(WIDTH, 0, transitionTime, easeIn, "UpdateSlidesPosX");
		yield return new WaitForSeconds(transitionTime);
		TransitionUIElement(HEIGHT, backButtonIn, transitionTime, easeIn, "UpdateBackPos");
	}
	/// <summary>
	/// Reverse order of entry: button down, then slides drop off the bottom, and the scene changes
	/// only after both tweens finish.
	/// </summary>
	private IEnumerator TransitionMenuOut(string toScene)
	{
		TransitionUIElement(backButtonIn, HEIGHT, transitionTime, easeOut, "UpdateBackPos");
		yield return new WaitForSeconds(transitionTime);
		TransitionUIElement(0, HEIGHT * 2, transitionTime, easeOut, "UpdateSlidesPosY");
		yield return new WaitForSeconds(transitionTime);
		
		Application.LoadLevel(toScene);
	}
}
