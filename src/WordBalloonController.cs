/*
 * Drives a speech balloon that shows a sequence of phrases while animating a talking character.
 * Update calls ShowNewPhrase whenever no phrase is running and the sequence isn't complete.
 * ShowNewPhrase picks the text and starts the NewPhrase coroutine, which animates the balloon in
 * and sets the label. In automatic mode NewPhrase then retracts and clears the balloon, schedules
 * the next phrase through timer and clears speechInProgress. In manual mode the balloon stays up
 * until ManualAdvance, InterruptText or InterjectText calls StopSpeech, which halts the coroutine
 * and retracts the balloon. Blinks and worried brows run on their own separate timer.
 */
using UnityEngine;
using System.Collections;

public class WordBalloonController : MonoBehaviour 
{
	public enum MenuType 
	{
		GameSetup = 0,
		Options = 1,
		Achievements = 2,
		Stats = 3,
		GameOver = 4,
		StoreUpgrades = 5,
		News = 6,
		StoreInventory = 7,
		StoreMalwear = 8,
		MainMenu = 9,
		MissionScreen = 10,
		MissionMenuComplete = 11,
		GameplayHint = 12,
		
	};
	
	public string[] menuText;
	public MenuType menuType;
	
	public bool manuallyAdvanceText;
	
	public bool SpeakingComplete { get { return speakingComplete; } }
	/// <summary>
	/// In manual mode with three entries, this turns true once the third line is shown, while that
	/// line's balloon may still be up.
	/// </summary>
	public bool AllTextShown { get { return manuallyAdvanceText && currentText == menuText.Length; } }
	
	public string[] TextSequence
	{
		get
		{
			return menuText;
		}
		// StopSpeech marks the sequence complete only if speech was running, so speakingComplete
		// is cleared afterwards to let Update start the new sequence after the initial delay.
		set
		{
			//	Set the new text sequence
			menuText = value;
			
			//	Stop the current menu screen from running
			StopSpeech();
			
			//	Flag the next sequence to start
			speakingComplete = false;
			
			//	Start the first text in the new sequence
			timer = Time.time + initialDelayBeforeFirstBalloon;
			currentText = 0;
			
			
			
		}
		
	}
		
	public UILabel descriptionText;
	
	public MalFacialAnimationUI malFaceAnim;
	public Animation malBodyAnim;
	public float minimumBlinkDelay;
	public float maximumBlinkDelay;
	
	public float initialDelayBeforeFirstBalloon;
	public float delayBetweenWordBaloons;
	public float displayTextTime;
	public float wordBalloonRetractedBeatTime;
	
	public Animation animator;
	
	public AudioClip balloonInSFX;
	public AudioClip balloonOutSFX;
	
	/// <summary>
	/// Holds the absolute Time.time after which an automatic phrase may start.
	/// </summary>
	float timer;
	/// <summary>
	/// Indexes the next menuText entry in manual mode and is advanced as each entry is shown.
	/// </summary>
	int currentText;
	
	protected AudioDirector audioDirector;
	
	bool firstTimeMenuText;
	
	/// <summary>
	/// Starts at zero, so the first Update with a body animation triggers a blink at once.
	/// </summary>
	float currentBlinkDelay;
	
	bool speakingComplete;
	bool speechInProgress;
	
	TextManager textManager;
	
	public float mouthAnimationDelay;
	
	string currentBodyClip;
	
	/// <summary>
	/// Alternates automatic phrases between generic and gameplay text.
	/// </summary>
	bool chooseTextToggle;
	
	// Use this for initialization
	void Start () 
	{
		speakingComplete = false;
		speechInProgress = false;
		chooseTextToggle = false;
		
		textManager = TextManager.GetInstance();
		
		timer = Time.time + initialDelayBeforeFirstBalloon;
		currentText = 0;
		
		audioDirector = AudioDirector.GetDirector();
		
		if (animator)
		{
			animator.Play("WordBalloonOut");
			// Jumps to the end of the out clip, using animator.clip's length, so the balloon
			// starts retracted instead of sliding out.
			animator["WordBalloonOut"].time = animator.clip.length;
		}
		
		if (malBodyAnim)
		{
			// Layer 1 lets blink and brows play over the talk and idle clips on layer 0, since
			// Play stops only clips on the same layer.
			malBodyAnim["blink"].layer = 1;
			
			malBodyAnim["worry_brows"].layer = 1;
		}
	}
	
	
	
	// Update is called once per frame
	void Update () 
	{
		
		if (!speechInProgress && !speakingComplete)
		{
			// Manual sequences show their first line at once; later manual lines wait for
			// ManualAdvance, whatever the timer says (OnEnable zeroes it).
			if ( manuallyAdvanceText ? currentText == 0 : timer < Time.time)
			{
				ShowNewPhrase();
			}
		}		
		
		
		if (malBodyAnim)
		{
			if (Time.time > currentBlinkDelay)
			{
				// The integer Range excludes 5, giving 0 to 4: worried brows one time in five, a
				// blink otherwise.
				int blinkOrWorry = Random.Range(0, 5);
				
				if (blinkOrWorry == 0)
				{
					malBodyAnim.Play("worry_brows");
				}
				else
				{
					malBodyAnim.Play("blink");
				}
					
				
				currentBlinkDelay = Time.time + Random.Range(minimumBlinkDelay, maximumBlinkDelay);
			}
		}
	}
	
	void OnEnable()
	{
		firstTimeMenuText = true;
		
		
		// Start runs after the first OnEnable and overwrites this with the initial delay, so the
		// zero only skips the wait on later re-enables.
		timer = 0;
		
		// Manual sequences keep their position across a disable and re-enable.
		if (!manuallyAdvanceText)
		{
			currentText = 0;
		}
	}
	
	void OnDisable()
	{
		// If the coroutine was halted mid-phrase, this flag would stay true and Update would never
		// start another phrase.
		speechInProgress = false;
	}
	
	string GetRandomBodyAnimation()
	{
		string returnAnimation = "talk_a";
		
		int randomValue = Random.Range(0, 5);
		
		switch(randomValue)
		{
			case 0:
				returnAnimation = "talk_a";
				break;
			case 1:
				returnAnimation = "talk_b";
				break;
			case 2:
				returnAnimation = "talk_c";
				break;
			case 3:
				returnAnimation = "talk_d";
				break;
			case 4:
				returnAnimation = "talk_e";
				break;
			default:
				returnAnimation = "talk_a";
				break;
		}
		
		return returnAnimation;
	}
	
	void PlayRandomBodyAnimation()
	{
		if (malBodyAnim)
		{
			//	Don't interrupt the current clip
			if (currentBodyClip == string.Empty || !malBodyAnim[currentBodyClip].enabled)
			{
				currentBodyClip = GetRandomBodyAnimation();
				
				
				malBodyAnim.Play(currentBodyClip);				
			}
		}
	}
	
	
	void StopSpeech()
	{
		if (speechInProgress)
		{
			// Stopping by name works because every NewPhrase coroutine is started by name.
			StopCoroutine("NewPhrase");
			
			// Keeps Update from starting another phrase at once; callers that continue clear it
			// again.
			speakingComplete = true;
			
			if (malFaceAnim)
			{
				malFaceAnim.FaceDefault();
			}
			
			if (malBodyAnim)
			{
				malBodyAnim.PlayQueued("idle");	
			}			
			
			if (animator)
			{
				animator.Play("WordBalloonOut");
			}				
			
			speechInProgress = false;
		}
	}
	
	
	/// <summary>
	/// With three entries, the third ManualAdvance after the first line finds the index at the end,
	/// and ShowNewPhrase then marks speaking complete.
	/// </summary>
	public void ManualAdvance()
	{		
		StopSpeech();
		
		speakingComplete = false;
			
		ShowNewPhrase();
	}
	
	/// <summary>
	/// In manual mode the manual branch of ShowNewPhrase still wins, so the new menu type only
	/// changes automatic text.
	/// </summary>
	public void InterruptText( MenuType newMenuType )
	{
		StopSpeech();
		
		speakingComplete = false;	
		
		firstTimeMenuText = true;
		
		menuType = newMenuType;
		
		ShowNewPhrase();
	}
	
	
	public void InterjectText( string text )
	{
		StopSpeech();
		
		speakingComplete = false;	
		
		// The next automatic phrase after the interjection will be the menu-specific one.
		firstTimeMenuText = true;
		
		StartCoroutine("NewPhrase", text);
	}
	
	
	
	void ShowNewPhrase()
	{
		string balloonText = null;
		
		if (manuallyAdvanceText)
		{
			if (currentText < menuText.Length)
			{
				balloonText = Localization.instance.Get(menuText[currentText]);	
				
				currentText++;
			}
		}
		else if (firstTimeMenuText)
		{
			balloonText = textManager.GetMenuSpecificText(menuType);
			
			firstTimeMenuText = false;
		}
		else if (!chooseTextToggle)
		{
			balloonText = textManager.GetRandomGenericMenuText();
				
			chooseTextToggle = true;
		}
		else
		{
			balloonText = textManager.GetRandomGameplayText();
				
			chooseTextToggle = false;
		}
				
		//	Display the next text phrase
		if (balloonText != null)
		{
			StartCoroutine("NewPhrase", balloonText);
		
			currentBodyClip = string.Empty;
			
			PlayRandomBodyAnimation();
			
			if (malBodyAnim)
			{
				malBodyAnim.PlayQueued("idle");	
			}
		}
		else
		{
			speakingComplete = true;
		}
	}
	
	
	
	
	IEnumerator NewPhrase(string text)
	{
		// In manual mode nothing clears this until StopSpeech, which stops Update from queuing
		// more lines.
		speechInProgress = true;
		if (animator)
		{
			animator.Play("WordBalloonIn");
		}
		
		audioDirector.PlayOneShot(balloonInSFX, true);
		
		//	Assign the new text to the UI label
		descriptionText.text = text;
		
		if (malFaceAnim)
		{
			malFaceAnim.FaceDefault();
		}
		
		if (animator)
		{
			yield return new WaitForSeconds(animator.clip.length);
		}
		
		if (!manuallyAdvanceText)
		{
		
			//	Display the text for a short while
			yield return new WaitForSeconds(displayTextTime);
			
			if (animator)
			{
				animator.Play("WordBalloonOut");
				audioDirector.PlayOneShot(balloonOutSFX, true);	
				// Waits out the retract animation plus a short beat before clearing the label.
				yield return new WaitForSeconds(animator.clip.length + wordBalloonRetractedBeatTime);
			}
			
			//	Clear out the text in the UI label
			descriptionText.text = string.Empty;
			
			//	Set a delay to the next phrase that is displayed
			timer = Time.time + delayBetweenWordBaloons;
			
			speechInProgress = false;
		}
		
	}

}
