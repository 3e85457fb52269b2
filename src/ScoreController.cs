/*
 * Drives the in-game heads-up display with NGUI labels, sprites and tweens: it keeps the running
 * score, best combo, coin total and level, and shows them with the time, skull, sequence and
 * collectible counters of each mode's HUD panel. Gameplay code awards points and time through it,
 * which spawns floating "+N" labels at a board object's screen position while coroutines count the
 * score label up over several frames. Talk balloons wait in a list in which only the first is
 * shown, and PlayNextQueuedBalloon advances it. Start hides every mode panel, resets score and
 * time, and registers a game-over-screen callback. StartNewGame then picks a fresh coin mask and
 * runs Ready/Set/Go once the puzzle reports a game in progress, and GameOver and
 * SetupGameOverResults close the round.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// A MonoBehaviour, so Unity calls Start once before the first frame, and that call sets up the
/// cached helpers the other methods use.
/// </summary>
public class ScoreController : MonoBehaviour {
	
	public UILabel scoreText;
	public UILabel coinText;
	public UILabel levelText;
	public UILabel timeText;
	public UILabel numberClocksText;
	public UISprite levelBarFlag;
	
	public TweenScale coinScaler;
	public TweenScale timeScaler;
	public TweenScale timeClockScale;
	public TweenColor timeClockColor;
	public TweenScale numberClocksScaler;
	
	public GameObject timeModeHud;
	
	public MeshRenderer columnWarning;
	
	//game over labels	
	public UILabel gameOverScore;
	public UILabel gameOverModeLabel;
	public UILabel gameOverNewRecord;
		
	public FriendsList gameOverLeaderboard;

	//on screen easyModeHud labels
	public GameObject easyModeHud;
	public UILabel easyModeText;	
	public TweenScale shapeBonusScale;
	public TweenRotation easyModeMeterNeedle;
	public GameObject easyModeArrow;
	
	/// <summary>
	/// The last angle sent to SetTachometerArrow or ChangeTachometerArrow, and the angle before it;
	/// ChangeTachometerArrow animates between the two.
	/// </summary>
	private float oldArrowAngle;
	private float newArrowAngle;
	
	//on screen skullModeHud labels
	public GameObject skullModeHud;
	public UILabel skullText;
	public UILabel countdownMostDangerousSkull;
	public UILabel countdownMostDangerousSkull2;
	public TweenColor skullHudColor;
	public TweenScale skullHudScale;
	public GameObject skullModeWarning;
	public GameObject skullModeWarning2;
	public TweenScale skullHudCountScale;
	public GameObject starNotice;
	public GameObject starNotice2;
	public UILabel countdownStarNotice;
	public UILabel countdownStarNotice2;
	
	//on screen normalModeHud labels
	public GameObject normalModeHud;
	public UILabel normalModeText;
	public TweenScale completeScale;
	public UILabel normalModeShapeBonusCount;
	public TweenScale normalModeShapeScale;
	public UISprite[] normalModeHighlights;
	public Animation normalDoor;
	
	/// <summary>
	/// Filled by ShowNormalModeHud(true) from scene objects named "Normal Blob Root 1", "Normal
	/// Blob 1" and so on; ShowSequence and DoSequenceBonusFlash index both lists by the same
	/// position.
	/// </summary>
	List <GameObject> normalModeBlobRoots = new List<GameObject>();
	List <GameObject> normalModeBlobs = new List<GameObject>();
	
	//on screen quickplayModeHud labels
	public GameObject quickplayModeHud;
	public UILabel quickplayStarsCollected;	
	public TweenScale quickplayHudScale;
	
	//on screen fungusModeHud labels
	public GameObject fungusModeHud;
	public UILabel fungusModeMushroomsCollected;	
	public TweenScale fungusHudScale;
	
	//on screen cupcakeModeHud labels
	public GameObject cupcakeModeHud;
	public UILabel cupcakesCollected;	
	public TweenScale cupcakeHudScale;
	
	private bool starNoticeIsOn = false;
	
	//in game bubbles
    List <GameObject> malInGameBubbleText = new List<GameObject>();
	
    //slider for level progress
	public UISlider levelSlider;
	public GameObject levelBG;
	
	private int levelTargetScore;
	private int levelStartingScore;
	
	//the game over card
	public GameObject gameOverWindow;
	
	//fx spawn
    public GameObject powerupFXParent;

	//the SCORE + score message 
	public GameObject scoreAdded;
	public GameObject scoreAddedParent;

	//the TIME + time messages
	public GameObject timeAdded;
	public GameObject timeAddedParent;	
	
	//CPPed COINS + coins messages
	public GameObject coinScoreAdded;	
	
	//TIME UP + time bonus messages
	public GameObject countdownAdded;	
	
	//level up text
	public GameObject levelUpText;
    public GameObject levelUpParent;
    public Vector3 levelUpBalloonOffset;	
    public GameObject levelUpBigText;		
    /// <summary>
    /// Big center texts created by LevelUpBigText, LastWaveBigText and RemainingFruitBigText;
    /// GameOver destroys any still in this list.
    /// </summary>
    List <GameObject> levelUpCenterText = new List<GameObject>();
	public GameObject gameOverBigText;		
	public GameObject lastWaveText;		
	public Vector3 gameOverBigTextOffset;		
	
	//hud anchors
	public GameObject bottomParent;
	public GameObject centerParent;
	public GameObject rightParent;
	public GameObject topRightParent;
	public GameObject topLeftParent;
	public GameObject bottomRightParent;
	public GameObject bottomLeftParent;
	public GameObject topCenterParent;
	
	public GameObject fruitSmashHammer;
	
    /// <summary>
    /// Puts the balloon at the head of the queue without changing whether it is active, whereas
    /// ChatterText and LevelUpText append and hide every balloon except the first.
    /// </summary>
    public void PushWordBalloonToStack (GameObject balloon)
    {
        malInGameBubbleText.Insert(0, balloon);
    }
	
	//level property setters
	public int Level {		
		get { return level; }
		set {		
			// With no rules object the label and flag stay as they were, and 25 is the fallback
			// maximum. A maximum of 2 clears the label instead of printing it; otherwise level 3
			// with a maximum of 10 shows "3/10" through the localized format.
			GameRules rules = Puzzle.GetPuzzle().Rules;
			level = value;
			int max = 25;			
			if (rules != null) {
				max = rules.maxLevelToWin;
				
				if (max != 2) {//then no "until the end" level printed at all
					string format = Localization.instance.Get("LevelFormat");
					string levelcur = level.ToString() + "/" + max;
					levelText.text = string.Format(format, levelcur);
                } else {
					levelText.text = string.Empty;
				}
				
				//if only one more level to go, or this IS the last level
				if (level+1 == max && max != 2) {
					// With a maximum of 10 the flag turns on at level 9. Only ResetScore turns it
					// off again.
					levelBarFlag.enabled = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Writes only the remaining count into the localized "FruitHUD" format.
	/// </summary>
	public void SetQuickplayText(int left, int total) {
		string format = Localization.instance.Get("FruitHUD");
		levelText.text = string.Format(format, left);
	}
	
	/// <summary>
	/// Shows the total and restarts the pulse tween from its start; AddMushroomCount and
	/// AddCupcakesCount do the same for their panels.
	/// </summary>
	public void AddStarCount(int total) {					
		if (total == 0) {
			quickplayStarsCollected.text = total.ToString();			
		} else {
			quickplayStarsCollected.text = total.ToString();
		}
		
		quickplayHudScale.Reset();
		quickplayHudScale.Play(true);
	}	
	
	public void AddMushroomCount(int total) {					
		if (total == 0) {
			fungusModeMushroomsCollected.text = total.ToString();			
		} else {
			fungusModeMushroomsCollected.text = total.ToString();
		}
		
		fungusHudScale.Reset();
		fungusHudScale.Play(true);
	}
	
	public void AddCupcakesCount(int total) {					
		if (total == 0) {
			cupcakesCollected.text = total.ToString();			
		} else {
			cupcakesCollected.text = total.ToString();
		}
		
		cupcakeHudScale.Reset();
		cupcakeHudScale.Play(true);
	}	
	
    //score properties	
    //we need to be able to return long values
	private long score;	
	/// <summary>
	/// Long, because totals can exceed the int range; it changes only through AddScore(long, bool)
	/// and ResetScore.
	/// </summary>
	public long Score {
		get {return score;}
	}
    //we need to be able to return long values
	private long combo;
	public long Combo {
		get {return combo;}
	}
	
	/// <summary>
	/// coins feeds the visible label, while cShadow holds the same total XORed with shadowMask; the
	/// Coins property and the game-over tally decode cShadow rather than reading coins.
	/// </summary>
	private int coins;
	private int cShadow;
	private int shadowMask;
	
	public int Coins {
		// Zero is returned whenever cShadow is zero, which is what SetupGameOverResults leaves
		// behind after clearing it.
		get { return cShadow != 0 ? cShadow ^ shadowMask : 0; }
	}
	
	private int level;
	
	private bool isHighScore;
	
	private bool scalingScore;
	
	// timer colors
	TweenColor timeTextColor;
	Color timeDefaultColor;
	Vector3 timeDefaultScale;
	bool timerIsLow;
	
	// used for determination if we need to play time added anim
	float prevTime;
	bool timeIncreased;
	
	//audio
	AudioDirector audioDirector;
	
	public AudioClip readySFX;
	public AudioClip goSFX;
	public AudioClip newHighScoreSFX;
	
	//this will call back when the game over screen and all its animations are complete
	GameFlowController.GameOverScreenReadyCallback gameOverScreenReadyCallback;
	
	/// <summary>
	/// Set by GameOver and cleared by StartNewGame; while set, AddScore starts no chatter balloons.
	/// </summary>
	bool 	gameIsOver = false;
	/// <summary>
	/// AddScore starts chatter when Random.Range(0, this) returns 0, so a value of 4 gives roughly
	/// one chance in four per call and a value of 1 gives a balloon every call.
	/// </summary>
	public int inGameChatterRandomness;
	
	GameObject[] animatedCharacters;
	
	TextManager textManager;
	int lastInGameChatter = 0;

	public Animation[] HUDAnimation;
	public AnimationClip HUDDownClip;
	public AnimationClip HUDUpClip;

    public float comboCountUpDelay;
    public float comboCountHoldDelay;
    public float highScorePayoutVisibleTime;
    /// <summary>
    /// The fraction of an award added per count-up step; 0.1 with an award of 250 steps by 25.
    /// </summary>
    public float scoreCountUpIncrement;
	public float readySetGoHoldTime;
	
	public GameObject readySetGoText;
	/// <summary>
	/// True while the Ready/Set/Go coroutine has its text showing, so HideHUDImmediately and
	/// ShowHUD can hide and restore it mid-sequence.
	/// </summary>
	private bool readySetGoOn;
	
	//editor colors for scoring
	public Color32 orangeColor;
	public Color32 greenColor;
	public Color32 blueColor;
	public Color32 yellowColor;
	public Color32 whiteColor;
	public Color32 redColor;
	public Color32 pinkColor;
	public Color32 purpleColor;
	public Color32 moonColor;
	public Color32 brownColor;
	public Color32 turquoiseColor;
	
	public GameObject cameraLensDripFX;
	/// <summary>
	/// AddScore spawns a lens drip when its numBlobs argument reaches this value.
	/// </summary>
	public int numberInChainToSpawnDripFX;
	
	public Puzzle puzzle;

	//theoretically, descending ranks...
	public enum ScoreType{
		/// <summary>
		/// AddScore picks the floating label prefab from this; Boost also turns the label red and
		/// places it above the screen center.
		/// </summary>
		Score, Coin, Time, Countdown, Boost
	}
	
	//big center texts
	public void LevelUpBigText() {
		// The prefab's AspectRatioScale is recalculated right after creation, before the text is
		// set.
		GameObject bigText = NGUITools.AddChild(centerParent, levelUpBigText);
		UILabel text = bigText.GetComponentInChildren<UILabel>();
		
		AspectRatioScale scale = bigText.GetComponentInChildren<AspectRatioScale>();
		scale.CalculateScale();
		
		text.text = Localization.instance.Get("NextWave");
		levelUpCenterText.Add(bigText);
	}
	
	/// <summary>
	/// Same as LevelUpBigText but with the lastWaveText prefab and the "LastWave" string.
	/// </summary>
	public void LastWaveBigText() {
		GameObject bigText = NGUITools.AddChild(centerParent, lastWaveText);
		UILabel text = bigText.GetComponentInChildren<UILabel>();
		
		AspectRatioScale scale = bigText.GetComponentInChildren<AspectRatioScale>();
		scale.CalculateScale();
		
		text.text = Localization.instance.Get("LastWave");
		levelUpCenterText.Add(bigText);
	}
	
	/// <summary>
	/// Reuses the lastWaveText prefab with the caller's text in pink, and points its colour tween
	/// from that pink at alpha 225 to alpha 0 so the label fades out.
	/// </summary>
	public void RemainingFruitBigText(string text) {
		GameObject bigText = NGUITools.AddChild(centerParent, lastWaveText);
		UILabel label = bigText.GetComponentInChildren<UILabel>();
		
		AspectRatioScale scale = bigText.GetComponentInChildren<AspectRatioScale>();
		scale.CalculateScale();
		
		label.color = new Color32(255, 200, 225, 255);
		label.text = text;
		
		TweenColor fade = bigText.GetComponentInChildren<TweenColor>();
		fade.from = new Color32(255, 200, 225, 225);
		fade.to = new Color32(255, 200, 225, 0);
		
		levelUpCenterText.Add(bigText);
	}
	
	//on table vs level up bubble text
	public void ChatterText() {
		// Picks a random chatter key; a repeat of the previous pick moves to the next index,
		// wrapping. With 5 entries and a last pick of 4, a roll of 4 becomes 0. Since
		// lastInGameChatter starts at 0, a first roll of 0 also becomes 1.
		int chatterIndex = UnityEngine.Random.Range(0, textManager.inGameChatter.Length);
		if (chatterIndex == lastInGameChatter) {
			chatterIndex = (chatterIndex + 1) % textManager.inGameChatter.Length;
		}
		lastInGameChatter = chatterIndex;
		
		string chatter = Localization.instance.Get(textManager.inGameChatter[chatterIndex]);
		
		GameObject balloon = NGUITools.AddChild(levelUpParent, levelUpText);
		// The offset is subtracted in world space, then z is forced to 0 so the balloon sits on
		// the UI plane.
		balloon.transform.position -= levelUpBalloonOffset;
		balloon.transform.position = new Vector3(balloon.transform.position.x, balloon.transform.position.y, 0f);
		
		UILabel label = balloon.GetComponentInChildren<UILabel>();
		label.text = chatter;
		
		//only the first balloon in the queue is visible
		if (malInGameBubbleText.Count > 0) {
			// A balloon joins the queue hidden whenever another is already queued;
			// PlayNextQueuedBalloon later reveals it.
			Utils.SetActiveRecursively(balloon, false);
		}
		malInGameBubbleText.Add(balloon);
	}
	
	/// <summary>
	/// Same queueing as ChatterText but with caller-supplied text that is not localized here.
	/// </summary>
	public void LevelUpText(string text) {
		GameObject balloon = NGUITools.AddChild(levelUpParent, levelUpText);
		balloon.transform.position -= levelUpBalloonOffset;
		balloon.transform.position = new Vector3(balloon.transform.position.x, balloon.transform.position.y, 0f);
		
		UILabel label = balloon.GetComponentInChildren<UILabel>();
		label.text = text;
		
		if (malInGameBubbleText.Count > 0) {
			Utils.SetActiveRecursively(balloon, false);
		}
		malInGameBubbleText.Add(balloon);
	}
	
	/// <summary>
	/// Sets gameIsOver first so later AddScore calls stop starting chatter, then hides the column
	/// and skull warnings.
	/// </summary>
	public void GameOver(FailStateNames failState) {
		gameIsOver = true;
		
		ShowColumnWarning(false);
		ShowSkullWarning(false);
		
		// This balloon is never added to the queue, so the queue clearing below leaves it on
		// screen.
		GameObject balloon = NGUITools.AddChild(levelUpParent, levelUpText);
		balloon.transform.position -= levelUpBalloonOffset;
		
		UILabel label = balloon.GetComponentInChildren<UILabel>();
		string textKey = string.Empty;
		
		if (failState == FailStateNames.TutorialWon) {
			textKey = "TutorialPassed";
		} else if (failState == FailStateNames.MaxLevelReached) {
			textKey = textManager.GetGameOverWinText();
		} else {
			// Random.Range(0, 3) returns 0, 1 or 2, so the fail-specific line is used about one
			// time in three and the generic line otherwise.
			int useSpecificText = UnityEngine.Random.Range(0, 3);
			if (useSpecificText == 0) {
				switch (failState) {
					case FailStateNames.BlobsOverflow:
						textKey = textManager.GetGameOverBlobText();
						break;
					case FailStateNames.TimeUp:
						textKey = textManager.GetGameOverTimedText();
						break;
					case FailStateNames.CountdownExpired:
						textKey = textManager.GetGameOverSkullText();
						break;
					case FailStateNames.FruitOverflow:
						textKey = textManager.GetGameOverFruitText();
						break;
					default:
						textKey = textManager.GetGameOverGenericText();
						break;
				}
			} else {
				textKey = textManager.GetGameOverGenericText();
			}
		}
		
		label.text = Localization.instance.Get(textKey);
		
		// Destroys every queued balloon and big center text so none appears after the game-over
		// balloon.
		if (malInGameBubbleText.Count > 0) {
			foreach (GameObject queued in malInGameBubbleText) {
				Destroy(queued);
			}
			malInGameBubbleText.Clear();
		}
		
		if (levelUpCenterText.Count > 0) {
			foreach (GameObject centerText in levelUpCenterText) {
				Destroy(centerText);
			}
			levelUpCenterText.Clear();
		}
	}
	
	//sequence bonus
	public void SequenceBonusHighlight(int num) {
		// num must be a valid index into normalModeHighlights; SequenceBonusHighlightReset and
		// DoSequenceBonusFlash turn all of them off again.
		normalModeHighlights[num].enabled = true;
	}
	
	public void SequenceBonusHighlightReset() {
		for (int i = 0; i < normalModeHighlights.Length; i++) {
			normalModeHighlights[i].enabled = false;
		}
	}
	
	/// <summary>
	/// The flash waits for one blob scale tween, taken from the first blob, and then holds for the
	/// "complete" scale tween's duration; with no blobs the wait is zero.
	/// </summary>
	public void SequenceBonus(NormalGameRules rules) {
		float wait = 0f;
		float duration = 0f;
		
		duration += completeScale.duration;
		
		if (normalModeBlobs.Count != 0) {
			TweenScale blobScale = normalModeBlobs[0].GetComponentInChildren<TweenScale>();
			if (blobScale != null) {
				wait += blobScale.duration;
			}
		}
		
		StartCoroutine(DoSequenceBonusFlash(rules, wait, duration));
	}
	
	/// <summary>
	/// Flashes every blob's colour tweens starting from the blob's current sprite colour, stops
	/// them, plays the door animation, clears the highlights, shows "SequenceComplete" for 0.6
	/// seconds and asks the rules for a new sequence.
	/// </summary>
	public IEnumerator DoSequenceBonusFlash(NormalGameRules rules, float wait, float duration) {
		yield return new WaitForSeconds(wait);
		
		for (int i = 0; i < normalModeBlobs.Count; i++) {
			TweenColor[] tweenColors = normalModeBlobs[i].GetComponentsInChildren<TweenColor>();
			for (int j = 0; j < tweenColors.Length; j++) {
				tweenColors[j].from = normalModeBlobs[i].GetComponent<UISprite>().color;
				tweenColors[j].enabled = true;
				tweenColors[j].Reset();
				tweenColors[j].Play(true);
			}
		}
		
		// The tweens are reset and disabled after the hold so the blobs stay still until the next
		// flash.
		yield return new WaitForSeconds(duration);
		
		for (int i = 0; i < normalModeBlobs.Count; i++) {
			TweenColor[] tweenColors = normalModeBlobs[i].GetComponentsInChildren<TweenColor>();
			for (int j = 0; j < tweenColors.Length; j++) {
				tweenColors[j].Reset();
				tweenColors[j].enabled = false;
			}
		}
		
		normalDoor.Play();
		
		for (int i = 0; i < normalModeHighlights.Length; i++) {
			normalModeHighlights[i].enabled = false;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		normalModeText.text = Localization.instance.Get("SequenceComplete");
		normalModeText.enabled = true;
		completeScale.Reset();
		completeScale.enabled = true;
		completeScale.Play(true);
		
		yield return new WaitForSeconds(0.6f);
		
		// The new sequence is picked only after the completion text has shown, and ShowSequence
		// repaints the blobs from it.
		rules.PickNewSequence();
		rules.ShowSequence();
		normalModeText.enabled = false;
	}
	
	/// <summary>
	/// Destroys the visible head balloon and activates the next one, if any; an empty queue is
	/// ignored.
	/// </summary>
	public void PlayNextQueuedBalloon() {
		if (malInGameBubbleText.Count > 0) {
			Destroy(malInGameBubbleText[0]);
			malInGameBubbleText.RemoveAt(0);
			
			if (malInGameBubbleText.Count > 0) {
				Utils.SetActiveRecursively(malInGameBubbleText[0], true);
			}
		}
	}

	/// <summary>
	/// Maps board colours to inspector-set colours; any colour not listed, including White, falls
	/// back to whiteColor.
	/// </summary>
	public Color32 BoardColorToColor32(BoardObject.BoardColor color) {
		switch (color) {
			case BoardObject.BoardColor.Orange:
				return orangeColor;
			case BoardObject.BoardColor.Green:
				return greenColor;
			case BoardObject.BoardColor.Blue:
				return blueColor;
			case BoardObject.BoardColor.Yellow:
				return yellowColor;
			case BoardObject.BoardColor.Red:
				return redColor;
			case BoardObject.BoardColor.Purple:
				return purpleColor;
			case BoardObject.BoardColor.Pink:
				return pinkColor;
			case BoardObject.BoardColor.Moon:
				return moonColor;
			case BoardObject.BoardColor.Brown:
				return brownColor;
			case BoardObject.BoardColor.Turquoise:
				return turquoiseColor;
			default: 
				return whiteColor;
		}
	}
	
	public void SpawnDripFX(BoardObject.BoardColor myColor) {
		// Spawned at a fixed world position with no parent, and tinted with the board colour's
		// start colour.
		GameObject dripFX = UnityEngine.Object.Instantiate(cameraLensDripFX, new Vector3(0,0, 1.875f), Quaternion.identity) as GameObject;
		ParticleSystem particles = dripFX.GetComponent<ParticleSystem>();
		particles.startColor = BoardColorToColor32(myColor);
	}
	
	//add points without moving/resizing the scorepoints - used for level up, ema score
	public void AddScore(long newScore, Transform blob, ScoreType scoreType, int numBlobs, bool canBeCombo){
		// Awards of zero or less skip the label and the score change, but the chatter roll below
		// still runs.
		if(newScore > 0){
			// The blob's world position is projected to screen space by the main game camera, then
			// turned back into world space by the UI camera, so the label appears over the blob.
			Vector3 blobPos = puzzle.MainCamera.camera.WorldToScreenPoint( blob.position );
			Camera uiCamera = NGUITools.FindCameraForLayer( scoreAdded.layer );
	
			GameObject labelPrefab;
			Color32 drawColor = whiteColor;
			bool moveToCenterTop = false;
			
            // Boost reuses the score prefab but is drawn red and placed at the center anchor
            // instead of over the blob.
            switch (scoreType)
            {
                case ScoreType.Score:
                    labelPrefab = scoreAdded;
                    break;
                case ScoreType.Coin:
                    labelPrefab = coinScoreAdded;
                    break;
                case ScoreType.Time:
                    labelPrefab = timeAdded;
                    break;
                case ScoreType.Countdown:
                    labelPrefab = countdownAdded;
                    break;
                case ScoreType.Boost:
                    labelPrefab = scoreAdded;
                    drawColor = redColor;
                    moveToCenterTop = true;
                    break;
                default:
                    labelPrefab = scoreAdded;
                    break;
            }

            GameObject scoreParent;

            if (!moveToCenterTop)
            {
                scoreParent = NGUITools.AddChild(scoreAddedParent, labelPrefab);
                blobPos.z = 0;

                Vector3 newScorePos = uiCamera.ScreenToWorldPoint(blobPos);
                scoreParent.transform.position = newScorePos;
            }
            else
            {
                // Boost labels ignore the blob position and sit 200 local units below the center
                // anchor.
                scoreParent = NGUITools.AddChild(centerParent, labelPrefab);
                blobPos.z = 0;
                scoreParent.transform.localPosition -= new Vector3(0, 200, 0);
            }

            UILabel label = scoreParent.GetComponentInChildren<UILabel>();

            // A blob carrying a BoardObject colours the label with its board colour, overriding
            // the red chosen for Boost; other transforms use drawColor.
            BoardObject board = blob.GetComponent<BoardObject>();
            if (board)
            {
                BoardObject.BoardColor myColor = board.color;
                if (numBlobs >= numberInChainToSpawnDripFX)
                {
                    SpawnDripFX(myColor);
                }
                label.color = BoardColorToColor32(myColor);
            }
            else
            {
                label.color = drawColor;
            }

            // The prefab's tween "to" is treated as an offset: it is added to the label's current
            // position, so the label drifts by that amount from wherever it was placed.
            TweenPosition tweener = scoreParent.GetComponentInChildren<TweenPosition>();
            if (tweener != null)
            {
                tweener.from = tweener.position;
                tweener.to = new Vector3(tweener.position.x + tweener.to.x, tweener.position.y + tweener.to.y, tweener.position.z + tweener.to.z);
            }

            if (label != null)
            {
                label.text = "+" + Utils.FormatNumber(newScore);
            }
			
			AddScore(newScore, canBeCombo);
		}
		
		// The chat roll happens only when the rules show the HUD and the game is not over.
		int randomInGameChatter = UnityEngine.Random.Range(0, inGameChatterRandomness);
        if (randomInGameChatter == 0 && puzzle.Rules.ShowHUD() && !gameIsOver)
        {
            ChatterText();
        }
	}
	
	//add points without moving/changing the scorepoints - used for cascades
	public void AddScore(long newScore, bool isCombo) {
		// The total changes at once; only the label animates, through CountUpScore.
		score += newScore;
		
		// Starting the coroutine by name lets StopCoroutine by name cancel a count-up still
		// running, so each award restarts the count from score minus that award.
		StopCoroutine("CountUpScore");
		StartCoroutine("CountUpScore", newScore);
		
		// combo holds the largest single combo award this game; the HighCombo statistic is updated
		// the same way across games.
		if (newScore > combo&& isCombo) {
			combo = newScore;
		}
		
		long highCombo = Statistics.GetInstance().GetLong(StatNames.HighCombo);
		if (newScore > highCombo && isCombo) {
			Statistics.GetInstance().Record(StatNames.HighCombo, newScore);
		}
	}
	
	/// <summary>
	/// Counts from score - newScore up to score. With scoreCountUpIncrement 0.1 and an award of
	/// 250, the step is 25 and the label shows 11 values about 0.01 seconds apart.
	/// </summary>
	IEnumerator CountUpScore(long newScore) {
		long finalScore = score;
		long tempScore = score - newScore;
		
		// CeilToInt keeps the step at least 1 for any positive award and increment.
		long increment = Mathf.CeilToInt(newScore * scoreCountUpIncrement);

		long i = tempScore;
		while (i <= finalScore) {
			tempScore = i;			
			scoreText.text = Utils.FormatNumber(tempScore);
			yield return new WaitForSeconds(.01f);
			
			i += increment;
		}
		
		// The loop can stop below the total when the step does not divide the award, so the exact
		// score is written last.
		scoreText.text = Utils.FormatNumber(score);
	}
    
	//level progress
	
	public void AdjustLevelSlider(float percentage) {
		
		// A target of 0 snaps the bar to 0.001 unless it is full; any other target animates from
		// the current value.
		float currentSlider = levelSlider.sliderValue;
		
		if (percentage == 0 && currentSlider != 1) {//bar reds out then, hide it

			levelSlider.sliderValue = .001f;
			
		} else {
			StartCoroutine(AdjustLevelSliderDynamically(percentage, currentSlider));
		
		}
	}
	
	/// <summary>
	/// Same 0 rule as AdjustLevelSlider, but other values are set at once without animation.
	/// </summary>
	public void SetLevelSlider(float percentage) {
		
		float currentSlider = levelSlider.sliderValue;
		
		if (percentage == 0 && currentSlider != 1) {//bar reds out then, hide it

			levelSlider.sliderValue = .001f;
			
		} else {

			levelSlider.sliderValue = percentage;
			
		}
	}
	
	/// <summary>
	/// Targets above 1 are clamped to 1. Each 0.01-second step adds diff / 24 (0.4 seconds at 60
	/// steps per second), so going from 0.2 to 0.5 takes about 24 steps of 0.0125.
	/// </summary>
	IEnumerator AdjustLevelSliderDynamically(float newSlider, float oldSlider) {

		float transitionTime = .4f;
		
		if (newSlider > 1) {
			newSlider = 1;
		}
		
		// A target below the current value means the bar has passed a level, so it restarts from
		// 0.001 and fills up to the new value.
		if (oldSlider > newSlider) {
			//"wrap" around, showing a little red
			oldSlider = .001f;
			
		}
		
		float diff = newSlider - oldSlider;
		float increment = diff / transitionTime;
		
		float i = 0f;
		while (i < diff) {
			
			levelSlider.sliderValue = oldSlider + i;
			
			yield return new WaitForSeconds(.01f);
			i += increment / 60;
			
		}
		
		// A bar that reads exactly 1 afterwards is emptied to 0.001.
		if (levelSlider.sliderValue == 1) {
			levelSlider.sliderValue = .001f;
		}
		
	}
	
	//shape bonus label
	public void ShowShapeCount(int shapeCount) {		
		
		// Shows the easy-mode shape count and restarts its pulse tween.
		easyModeText.text = Utils.FormatNumber(shapeCount);
			
		shapeBonusScale.Reset();
		shapeBonusScale.Play(true);
	}
	
	//sequence label
	public void ShowSequence(string sequence) {
		
		// Each character sets one blob. An uppercase letter means that blob blinks, and the
		// character uppercased picks its colour through BoardObject.CharToBoardColor; characters
		// past the blob count are ignored.
		for (int i = 0; i < sequence.Length; i++) {
			bool blink = char.IsUpper(sequence[i]);
			string val = sequence.Substring(i,1).ToUpper();
			Color32 color = BoardColorToColor32(BoardObject.CharToBoardColor(val));	
			
			// Index i is used in both normalModeBlobs and normalModeBlobRoots, so the two lists
			// must line up; both are filled by ShowNormalModeHud(true).
			if (i < normalModeBlobs.Count) {
				
				normalModeBlobs[i].GetComponent<UISprite>().color = color;
				
				TweenScale[] tweens = normalModeBlobRoots[i].GetComponentsInChildren<TweenScale>();
				Animation[] anim = normalModeBlobRoots[i].GetComponentsInChildren<Animation>();
					
				if (blink) {
					for (int j = 0; j < tweens.Length; j++) {
						// A tween is replayed forward only when it is disabled or not yet at its
						// "to" scale, so repeated calls with the same sequence don't restart a
						// blink that is already showing.
						if (tweens[j].enabled == false || tweens[j].scale != tweens[j].to) {
							tweens[j].enabled = true;
							tweens[j].Play(true);
						}
					}
					for (int j = 0; j < anim.Length; j++) {
						if (!anim[j].isPlaying) {
							anim[j].enabled = true;
							anim[j].Play();
						}
					}							
				} else {
					for (int j = 0; j < tweens.Length; j++) {
						// Non-blinking blobs play their tweens back toward "from" and stop their
						// animations, again only when not already there.
						if (tweens[j].enabled == false || tweens[j].scale != tweens[j].from) {
							tweens[j].enabled = true;
							tweens[j].Play(false);
						}
					}
					for (int j = 0; j < anim.Length; j++) {
						if (anim[j].isPlaying) {
							anim[j].enabled = true;
							anim[j].Stop();
						}
					}						
				}
			}
		}
	}

	//skull count label
	public void AddSkull(int skulls) {
		// Sets the count and restarts the colour, scale and count pulse tweens together.
		skullText.text = skulls.ToString();
		
		skullHudColor.Reset();
		skullHudColor.Play(true);
		
		skullHudScale.Reset();
		skullHudScale.Play(true);
		
		skullHudCountScale.Reset();
		skullHudCountScale.Play(true);
    }
	
	public void TallySkulls()
	{
		skullText.text = "0";
	}	
	
	//tachometer indicator
	public void SetTachometerArrow(float newAngle) {
		// Records the angle so a later ChangeTachometerArrow animates from it, and snaps the arrow
		// there at once.
		newArrowAngle = newAngle;
		
		Quaternion newRotation = Quaternion.identity;
		newRotation.eulerAngles = new Vector3(0,0,newAngle);
		easyModeArrow.transform.rotation = newRotation;		
	}	
	
	
	/// <summary>
	/// Animation runs only when the angle changes; calling it twice in a row with 60 leaves the
	/// arrow still the second time.
	/// </summary>
	public void ChangeTachometerArrow(float newAngle) {
		oldArrowAngle = newArrowAngle;
		newArrowAngle = newAngle;
		
		if (newArrowAngle != oldArrowAngle) {	
			StartCoroutine(TachometerInterpolate(oldArrowAngle, newArrowAngle));
		}		
	}
	
	/// <summary>
	/// Moves the arrow in 30 equal steps about 0.01 seconds apart, so going from 0 to 90 degrees
	/// turns it 3 degrees per step; a decrease rotates back from the old angle the same way.
	/// </summary>
	IEnumerator TachometerInterpolate(float oldRotation, float rotation) {
		
		float transitionTime = 30f;
		float difference;
		float increment;
		
		Quaternion tempRotation = Quaternion.identity;
		
		if (oldRotation > rotation) {
			difference = oldRotation - rotation;
			increment = difference / transitionTime;
			
			float i = 0f;
			while (i < difference) {
	
				tempRotation.eulerAngles = new Vector3(0, 0, oldRotation - i);
				easyModeArrow.transform.rotation = tempRotation;		
				
				yield return new WaitForSeconds(.01f);
				i += increment;

			}
		} else {
			difference = rotation - oldRotation;		
			increment = difference / transitionTime;
			
			float i = 0f;
			while (i < difference) {
	
				tempRotation.eulerAngles = new Vector3(0, 0, i + oldRotation);
				easyModeArrow.transform.rotation = tempRotation;		
				
				yield return new WaitForSeconds(.01f);
				i += increment;
				
			}
		}		
		
		easyModeArrow.transform.rotation = tempRotation;		
	}

	
	/// <summary>
	/// Places a "+time" label over the blob using the same camera projection as AddScore.
	/// </summary>
	public void AddTime(int moreTime, Transform blob) {
		
		Vector3 blobPos = puzzle.MainCamera.camera.WorldToScreenPoint( blob.position );
		Camera uiCamera = NGUITools.FindCameraForLayer( timeAdded.layer );
		GameObject timeParent = NGUITools.AddChild(timeAddedParent, timeAdded);
		
		blobPos.z = 0;
		
		Vector3 timePos = uiCamera.ScreenToWorldPoint( blobPos );
		timeParent.transform.position = timePos;
				
		UILabel label = timeParent.GetComponentInChildren<UILabel>();
		
		TweenPosition tweener = timeParent.GetComponentInChildren<TweenPosition>();
		if (tweener != null) {
			tweener.from = tweener.position;
			tweener.to = new Vector3(tweener.position.x + tweener.to.x, tweener.position.y + tweener.to.y, tweener.position.z + tweener.to.z);
		}
		
		if (label != null) {
			// Values below 10 get a leading zero: 5 becomes "+0:05" and 15 becomes "+0:15".
			if (moreTime < 10) {
				label.text = "+0:0" + moreTime.ToString();
			} else {
				label.text = "+0:" + moreTime.ToString();
			}
		}

		// While the low-time pulse runs, SetTime has the scaler in PingPong, so it is left alone;
		// otherwise it plays once and its style is set back to Once.
		if (!timerIsLow) {
			timeScaler.Reset();
			timeScaler.Play(true);
			timeScaler.style = UITweener.Style.Once; //otherwise it will keep going
		}
	}
	
	//label coins
	public void AddCoins(int newCoins) {
		// Updates the visible total, then the masked copy. With mask M and an encoded 0 (that is,
		// M), adding 5 gives ((M ^ M) + 5) ^ M = 5 ^ M, which decodes to 5.
		coins += newCoins;
		coinText.text = Utils.FormatNumber(coins);
		cShadow = ((cShadow ^ shadowMask) + newCoins) ^ shadowMask;
		
		coinScaler.Reset();
		coinScaler.Play(true);
	}
	
	/// <summary>
	/// Plays the HUD-up clip on every HUD animation; rules that hide the HUD skip this, as do
	/// ShowHUD and HideHUDImmediately.
	/// </summary>
	public void HideHUD() {
		
		if (puzzle.Rules.ShowHUD() && HUDAnimation.Length > 0) {			
			for (int i = 0; i < HUDAnimation.Length; i++) {
				ActiveAnimation.Play(HUDAnimation[i], HUDUpClip.name, AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DoNotDisable);
			}			
		}
	}

	//when nothing is happening, we need to get up and outta the way
	public void HideHUDImmediately() {		
		// Same as HideHUD, but each animation's "HUDmoveUp" state then jumps to its end so the HUD
		// is out of view at once, and a running Ready/Set/Go text is hidden too.
		if (puzzle.Rules.ShowHUD() && HUDAnimation.Length > 0) {
			for (int i = 0; i < HUDAnimation.Length; i++) {
				ActiveAnimation.Play(HUDAnimation[i], HUDUpClip.name, AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DoNotDisable);
				//for show
				HUDAnimation[i]["HUDmoveUp"].normalizedTime = 1f;
			}
		}
		
		if (readySetGoOn) {
			Utils.SetActiveRecursively(readySetGoText, false);
		}
	}
	
	/// <summary>
	/// Plays the HUD-down clip and shows the Ready/Set/Go text again if its sequence is still
	/// running.
	/// </summary>
	public void ShowHUD() {
		
		if (puzzle.Rules.ShowHUD() && HUDAnimation.Length > 0) {
			for (int i = 0; i < HUDAnimation.Length; i++) {
				ActiveAnimation.Play(HUDAnimation[i], HUDDownClip.name, AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.EnableThenPlay, AnimationOrTween.DisableCondition.DoNotDisable);
			}
		}
		
		if (readySetGoOn) {
			Utils.SetActiveRecursively(readySetGoText, true);
		}
	}	
	
	//the game over screen 
	public void SetupGameOverResults(bool highScore, bool weeklyHigh, long initialRank, long initialXp, long newXp)
	{
		// Plays every tweener on the game-over window, then fills the score and record labels. A
		// weekly record also sets isHighScore, so GameOverScreenReady plays the high-score sound
		// for either kind of record.
		UITweener[] tweeners = gameOverWindow.GetComponents<UITweener>();
		for (int i = 0; i < tweeners.Length; i++) {
			tweeners[i].Play(true);
		}
		
		gameOverScore.text = Utils.FormatNumber(score);
		if(highScore) {
			this.isHighScore = true;
			gameOverNewRecord.text = Localization.instance.Get("NewRecord");
		} else if(weeklyHigh) {
			this.isHighScore = true;
			gameOverNewRecord.text = Localization.instance.Get("WeeklyRecord");
		} else {
			gameOverNewRecord.text = string.Empty;
		}

		// The tally receives the decoded coin total before the coin fields are cleared below.
		TallyEndTotals totaler = gameOverWindow.GetComponent<TallyEndTotals>();
		totaler.SetUp(cShadow ^ shadowMask, initialRank, initialXp, newXp);
		
		//reset coins
		coins = 0;
		// Clearing cShadow to 0 makes the Coins property return 0 until StartNewGame sets a new
		// mask.
		cShadow = 0;
	}
	
	/// <summary>
	/// Registered in Start as the game-over-screen callback; it plays the high-score sound only
	/// when SetupGameOverResults flagged a record.
	/// </summary>
	void GameOverScreenReady() {
		
		if (this.isHighScore)
			{
				audioDirector.PlayOneShot(newHighScoreSFX, true);
			}
	}
	
	/// <summary>
	/// Points the game-over leaderboard at the given statistic and shows the mode name.
	/// </summary>
	public void ShowFinalResults(string description, long finalValue, string gameMode, StatNames leaderboardStat)
	{
		gameOverLeaderboard.LeaderboardStat = leaderboardStat;
		gameOverModeLabel.text = gameMode;
	}
	
	public void ShowColumnWarning(bool visible) {
		columnWarning.enabled = visible;
	}
	
	/// <summary>
	/// Negative counts show as 0, so -3 displays "0"; the labels are only written while the warning
	/// is visible.
	/// </summary>
	public void CountdownWarning(bool visible, GameObject mostDeadly, int mostDeadlyNum)
	{
		ShowSkullWarning(visible);
		
		int countdown = Mathf.Max(mostDeadlyNum, 0);
		
		if (visible) {
			countdownMostDangerousSkull.text = countdown.ToString();					
			countdownMostDangerousSkull2.text = countdown.ToString();						
		}
	}
	
	/// <summary>
	/// Same clamping as CountdownWarning, for the two star notice labels.
	/// </summary>
	public void StarCountdownNotice(bool visible, GameObject mostDeadly, int mostDeadlyNum)
	{
		ShowStarNotice(visible);
		
		int countdown = Mathf.Max(mostDeadlyNum, 0);
		
		if (visible) {
			countdownStarNotice.text = countdown.ToString();					
			countdownStarNotice2.text = countdown.ToString();						
		}
	}	

	//hud modes
	public void ResetEasyMode() {
		ShowEasyModeHud(false);
	}

	public void ResetNormalMode() {
		ShowNormalModeHud(false);
	}
	
	public void ResetQuickplayMode() {
		ShowQuickplayModeHud(false);
	}	
	
	public void ResetFungusMode() {
		ShowFungusModeHud(false);
	}	
	
	public void ResetCupcakeMode() {
		ShowCupcakeModeHud(false);
	}
	
	//score stuff	

	//resets to 0, level to 1	
	public void ResetScore() {
		// Level = 1 runs the Level setter, which refreshes the level label from the current rules.
		score = 0;
		combo = 0;
		Level = 1;
		
		levelBarFlag.enabled = false;
		// The slider's full width follows the level background's x scale minus 8.
		levelSlider.fullSize = new Vector2(levelBG.transform.localScale.x - 8, levelSlider.fullSize.y);
		levelSlider.sliderValue = .001f;
		
		skullText.text = string.Empty;
		
        scoreText.text = score.ToString();
        ShowSkullModeHud(false);

		ResetQuickplayMode();
		ResetFungusMode();
		ResetCupcakeMode();

		Utils.SetActiveRecursively(readySetGoText, false);

		Utils.SetActiveRecursively(fruitSmashHammer, false);
		// Destroys the freeze-drop cap from StartFreezeDropMode if one exists.
		if(spawnedFreezeDropCap != null)
			Destroy(spawnedFreezeDropCap);

        // Stops a Ready/Set/Go still running; this works because StartNewGame starts it by name.
        StopCoroutine("StartNewGameReadySetGo");
        readySetGoOn = false;
    }

	//time stuff
	
	//resets to ""	
	public void ResetTime() {
		// Clears the time display and its low-time pulse. timeTextColor is null-checked because
		// Start calls this before caching that component.
		timeText.text = string.Empty;
		numberClocksText.text = "0";
		ShowTimeModeHud(false);
		
		timerIsLow = false;
		if (timeTextColor) {
			timeTextColor.enabled = false;
			timeText.color = timeDefaultColor;
		}
		timeClockColor.enabled = false;
		timeClockColor.color = timeClockColor.from;
		timeClockScale.enabled = false;
		timeScaler.enabled = false;
	}

	public void IncrementNumberClocks (int num){
		// The "#,#" custom format renders 0 as an empty string and 1234 with a group separator.
		numberClocksText.text = num.ToString("#,#");
		numberClocksScaler.Reset();
		numberClocksScaler.Play(true);
    }
	
	/// <summary>
	/// Must run at the start of each round: it zeros the coins, draws a new mask and clears the
	/// over and record flags and the balloon list.
	/// </summary>
	public void StartNewGame(){		

		coins = 0;
		coinText.text = "0";
		
		// Random.Range on ints excludes its upper bound, so the mask falls between 2^30 - 1 and
		// 2^31 - 3, always positive and within int range.
		shadowMask = UnityEngine.Random.Range(0, 1024*1024*1024-1) + 1024*1024*1024-1;		
		// Encodes a zero total, so the Coins property decodes to 0.
		cShadow = 0 ^ shadowMask;
		
		gameIsOver = false;
		isHighScore = false;
		
		// Only the list is cleared here; GameOver is what destroys the queued balloon objects.
		malInGameBubbleText.Clear();
		//hide fruitsmashHammer
		Utils.SetActiveRecursively(fruitSmashHammer, false);
		if(spawnedFreezeDropCap != null)
			Destroy(spawnedFreezeDropCap);
		
		// Started by name so ResetScore can stop it with StopCoroutine.
		if (puzzle.Rules.ShowHUD()) {
			StartCoroutine("StartNewGameReadySetGo");
		}

	}
	
	/// <summary>
	/// Waits a frame at a time until the puzzle reports a game in progress, then 0.75 seconds,
	/// before showing the HUD and the text.
	/// </summary>
	IEnumerator StartNewGameReadySetGo() {

		while (!puzzle.GameInProgress) {
			yield return(null);
		}
		
		yield return new WaitForSeconds(0.75f);
		
		ShowHUD();

		readySetGoOn = true;
		Utils.SetActiveRecursively(readySetGoText, true);
		
		TweenScale zoomOut = readySetGoText.GetComponentInChildren<TweenScale>();
		if (zoomOut) zoomOut.Play(true);
		
		UILabel goText = readySetGoText.GetComponentInChildren<UILabel>();
		goText.text = Localization.instance.Get("Ready");
		audioDirector.PlayOneShot(readySFX, true);
		// Ready and Set both use readySFX and Go uses goSFX. Each word holds for
		// readySetGoHoldTime, so the sequence lasts 0.75 + 3 × hold seconds plus the zoom-out.
		yield return new WaitForSeconds(readySetGoHoldTime);
		audioDirector.PlayOneShot(readySFX, true);
		goText.text = Localization.instance.Get("Set");
		yield return new WaitForSeconds(readySetGoHoldTime);
		audioDirector.PlayOneShot(goSFX, true);
		goText.text = Localization.instance.Get("Go");
		yield return new WaitForSeconds(readySetGoHoldTime);
		
		// When a zoom tween exists it is reversed and waited out before the text is hidden.
		if (zoomOut) {
			zoomOut.Play(false);		
			yield return new WaitForSeconds(zoomOut.duration);
		}
		
		readySetGoOn = false;
		Utils.SetActiveRecursively(readySetGoText, false);
	}		
	
	/// <summary>
	/// Holds the freeze-drop cap so ResetScore, StartNewGame and Start can destroy it.
	/// </summary>
	GameObject spawnedFreezeDropCap;
	
	public GameObject freezeDropCap;
	public GameObject freezeDropSnow;
 
	public void StartFreezeDropMode()
	{
		// Only the cap is kept in spawnedFreezeDropCap; the snow instance is not stored.
		spawnedFreezeDropCap = UnityEngine.Object.Instantiate(freezeDropCap, new Vector3(0,12f,0), Quaternion.identity) as GameObject;
		UnityEngine.Object.Instantiate(freezeDropSnow, new Vector3(0,14f,0), new Quaternion(45f, 0f, 0f, 45f) ); 
	}

	public void ShowTimeUpText()
	{
		GameObject timeUpText = NGUITools.AddChild(centerParent, gameOverBigText);
		// The big-text offset is added in world space before the scale is recalculated.
		timeUpText.transform.position += gameOverBigTextOffset;
		
		AspectRatioScale scale = timeUpText.GetComponentInChildren<AspectRatioScale>();
		scale.CalculateScale();
		
		UILabel text = timeUpText.GetComponentInChildren<UILabel>();
		text.text = Localization.instance.Get("TimeUp");
		
		ZoomOut levelZoom = timeUpText.GetComponentInChildren<ZoomOut>();
		// The prefab's ZoomOut timerStart is set to 2 on each of the three game-over-style texts.
		levelZoom.timerStart = 2f;
	}

	public void ShowGameOverText()
	{
		GameObject gameOverText = NGUITools.AddChild(centerParent, gameOverBigText);
		gameOverText.transform.position += gameOverBigTextOffset;
		
		AspectRatioScale scale = gameOverText.GetComponentInChildren<AspectRatioScale>();
		scale.CalculateScale();
		
		UILabel text = gameOverText.GetComponentInChildren<UILabel>();
		text.text = Localization.instance.Get("GameOver");
		
		ZoomOut levelZoom = gameOverText.GetComponentInChildren<ZoomOut>();
		levelZoom.timerStart = 2f;
	}	
	
	/// <summary>
	/// Unlike ShowTimeUpText and ShowGameOverText, no offset is applied, and the text is drawn in
	/// yellow.
	/// </summary>
	public void ShowMaxedLevelText()
	{
		GameObject maxedLevelText = NGUITools.AddChild(centerParent, gameOverBigText);
		UILabel text = maxedLevelText.GetComponentInChildren<UILabel>();
		
		AspectRatioScale scale = maxedLevelText.GetComponentInChildren<AspectRatioScale>();
		scale.CalculateScale();
		
		text.text = Localization.instance.Get("ReachedMaxLevelWin");
		text.color = new Color32(255, 255, 100, 255);
		
		ZoomOut levelZoom = maxedLevelText.GetComponentInChildren<ZoomOut>();
		levelZoom.timerStart = 2f;
	}	

	//HUD module stuff
	//Easy Mode
	public void ShowEasyModeHud(bool turnon) {

		// The label is set to a single space rather than left empty.
		Utils.SetActiveRecursively(easyModeHud, turnon);
		easyModeText.text = " ";
	}
	
	/// <summary>
	/// Collects objects named key + 1, key + 2 and so on, stopping at the first missing number, so
	/// "Normal Blob 1" and "Normal Blob 2" with no "Normal Blob 3" give two entries. Each found
	/// object has its animations stopped and its tweens reset and disabled.
	/// </summary>
	void AddObjectsToList(string key, List<GameObject> list) {
		int i = 1;
		list.Clear();
		GameObject currObj = null;
		
		while (true) {
			// GameObject.Find returns only active objects, which is why ShowNormalModeHud
			// activates the panel before collecting.
			currObj = GameObject.Find(key + i);
			if (currObj == null) {
				break;
			}
			
			Animation[] anim = currObj.GetComponentsInChildren<Animation>();			
			for (int j=0; j<anim.Length; j++) {
				anim[j].enabled = true;
				anim[j].Stop();
			}
			
			TweenScale[] tweens = currObj.GetComponentsInChildren<TweenScale>();
			for (int j=0; j<tweens.Length; j++) {
				tweens[j].Reset();
				tweens[j].enabled = false;
			}
			
			TweenColor[] tweenColors = currObj.GetComponentsInChildren<TweenColor>();
			for (int j=0; j<tweenColors.Length; j++) {
				tweenColors[j].Reset();
				tweenColors[j].enabled = false;
			}
			
			list.Add(currObj);
			i++;
		}	
	}
	
	/// <summary>
	/// Writes the count only when the label exists, but always restarts the pulse tween.
	/// </summary>
	public void SetNormalModeShapeCount(int count) {
		if (normalModeShapeBonusCount != null) {
			normalModeShapeBonusCount.text = Utils.FormatNumber(count);
		}
		normalModeShapeScale.Reset();
		normalModeShapeScale.Play(true);
	}
	
	//Normal Mode
	public void ShowNormalModeHud(bool turnon) {
		
		// Activates or hides the panel, clears the labels and highlights, then rebuilds the blob
		// lists on show or empties them on hide.
		Utils.SetActiveRecursively(normalModeHud, turnon);
		normalModeText.text = " ";
		
		if (normalModeShapeBonusCount != null) {
			normalModeShapeBonusCount.text = "0";
		}

		for (int i=0;i < normalModeHighlights.Length;i++) {
			normalModeHighlights[i].enabled = false;
		}
		
		if (turnon) {				
			AddObjectsToList("Normal Blob Root ", normalModeBlobRoots);
			AddObjectsToList("Normal Blob ", normalModeBlobs);
			
		} else {
			
			normalModeBlobRoots.Clear();
			normalModeBlobs.Clear();
			
		}
	}
	
	//Time Mode
	public void ShowTimeModeHud(bool turnon) {
		
		Utils.SetActiveRecursively(timeModeHud, turnon);
		
	}
	
	//Quickplay Mode
	public void ShowQuickplayModeHud(bool turnon) {
		
		// The star notices are shown and hidden together with the quickplay panel.
		Utils.SetActiveRecursively(quickplayModeHud, turnon);
		ShowStarNotice(turnon);
		
	}
	
	//Fungus Mode
	public void ShowFungusModeHud(bool turnon) {
		
		Utils.SetActiveRecursively(fungusModeHud, turnon);
		
	}
	//Cupcake Mode
	public void ShowCupcakeModeHud(bool turnon) {
		
		Utils.SetActiveRecursively(cupcakeModeHud, turnon);
		
	}	

	//Skull Mode
	public void ShowSkullModeHud(bool turnon) {
		
		// Toggles the panel together with both warning objects; ShowSkullWarning toggles only the
		// warnings.
		Utils.SetActiveRecursively(skullModeHud, turnon);
		Utils.SetActiveRecursively(skullModeWarning, turnon);
		Utils.SetActiveRecursively(skullModeWarning2, turnon);
		
	}
	
	public void ShowSkullWarning(bool turnon) {
		
		Utils.SetActiveRecursively(skullModeWarning, turnon);
		Utils.SetActiveRecursively(skullModeWarning2, turnon);
		
	}
	
	/// <summary>
	/// Showing a notice that is already active leaves its alpha tweens alone, so a running fade is
	/// not restarted; only an inactive notice is activated and reset.
	/// </summary>
	public void ShowStarNotice(bool turnon)
	{
		if(turnon)
		{
			if(!starNotice.activeInHierarchy)
			{
				Utils.SetActiveRecursively(starNotice, true);
				
				TweenAlpha[] tweens = starNotice.GetComponentsInChildren<TweenAlpha>();
				for (int i = 0; i < tweens.Length; i++) {
					tweens[i].Reset();
				}		
			}

			if(!starNotice2.activeInHierarchy)
			{
				Utils.SetActiveRecursively(starNotice2, true);
				
				TweenAlpha[] tweens = starNotice2.GetComponentsInChildren<TweenAlpha>();
				for (int i = 0; i < tweens.Length; i++) {
					tweens[i].Reset();
				}			
			}			
		}
		else {
			Utils.SetActiveRecursively(starNotice, false);
			Utils.SetActiveRecursively(starNotice2, false);		
		}
	}
	
	//principally used for time mode, but also for easymode CPP wave/x/:xx time display
	public void SetTime(float restSeconds, bool countdown, int timeToStartFlashing) {
		
		// Rounds up, so 65.2 seconds counts as 66, giving 1 minute and 6 seconds.
		int restSecondsInt = Mathf.CeilToInt( restSeconds );
		
		int mins = (restSecondsInt / 60);
		int secs = (restSecondsInt % 60);
		
		// Without countdown the raw float is shown with two decimals: 7.5 becomes "07.50".
		if (!countdown) {
			timeText.text = restSeconds.ToString("00.00");			
		} else {
			// Seconds are padded to two digits, so 66 seconds shows "1:06".
			string zeroStr = "00";
			
			if (secs == 0) {
				zeroStr = "00";
			} else if (secs < 10) {
				zeroStr = "0" + secs.ToString();
			} else {
				zeroStr = secs.ToString();
			}
			
			timeText.text = mins.ToString() + ":" + zeroStr;				

			// manage text pulse
			if (mins == 0 && secs <= timeToStartFlashing) 
			{
				// timerIsLow makes the pulse start only once when the time drops to
				// timeToStartFlashing seconds or less inside the last minute, and stop only once
				// when it leaves that range.
				if (timerIsLow == false) 
				{
					timeTextColor.enabled = true;
					timeClockColor.enabled = true;
					timeClockScale.enabled = true;
					timeScaler.enabled = true;
					timeScaler.style = UITweener.Style.PingPong;
					timerIsLow = true;
				}
			} else {
				
				// Leaving the low range disables the pulse and restores the clock and text
				// colours.
				if (timerIsLow) {
					timeTextColor.enabled = false;
					timeClockColor.enabled = false;
					timeScaler.enabled = false;
					timeClockScale.enabled = false;
					timeClockColor.color = timeClockColor.from;
					timeText.color = timeDefaultColor;
					timerIsLow = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Resets every mode panel, the score and the time before caching the helpers, so those first
	/// resets run without timeTextColor and textManager.
	/// </summary>
	void Start() {

		ResetEasyMode();
		ResetNormalMode();
		ResetQuickplayMode();
		ResetFungusMode();
		ResetCupcakeMode();
		ResetScore();
		ResetTime();
		
		// Sets the same slider width as ResetScore, then AdjustLevelSlider(0) leaves the bar at
		// 0.001 because it is not full.
		levelSlider.fullSize = new Vector2(levelBG.transform.localScale.x - 8, levelSlider.fullSize.y);
		AdjustLevelSlider(0);
		
		ShowEasyModeHud(false);
		ShowNormalModeHud(false);
		ShowTimeModeHud(false);
		ShowSkullModeHud(false);
		ShowQuickplayModeHud(false);
		ShowFungusModeHud(false);
		ShowCupcakeModeHud(false);
		
		Utils.SetActiveRecursively(fruitSmashHammer, false);
		if(spawnedFreezeDropCap != null)
			Destroy(spawnedFreezeDropCap);

		// The text's colour tween is cached here, and its "from" colour becomes the default that
		// ResetTime and SetTime restore.
		timeTextColor = timeText.GetComponent<TweenColor>();
		if (timeTextColor) {
			timeTextColor.enabled = false;
			timeDefaultColor = timeTextColor.from;
		}
		
		timeClockScale.enabled = false;
		timeClockColor.enabled = false;
		timeClockColor.color = timeClockColor.from;
		timeScaler.enabled = false;
		
		columnWarning.enabled = false;
		
		textManager = TextManager.GetInstance();
		lastInGameChatter = 0;

		audioDirector = AudioDirector.GetDirector();
		
		// The delegate is kept in a field, then registered with GameFlowController so
		// GameOverScreenReady runs when the game-over screen is ready.
		gameOverScreenReadyCallback 			= GameOverScreenReady;		
		GameFlowController.GetInstance().RegisterGameOverScreenReadyCallback(gameOverScreenReadyCallback);
		
	}
	
}
