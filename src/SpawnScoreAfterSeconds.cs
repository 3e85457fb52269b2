/*
 * Shows a floating score popup and adds its score to the puzzle once timeToSpawnText seconds have
 * passed after Start. The popup goes under a chosen parent, or under the score's scoreAddedParent
 * by default, and copies mainText's color. Callers set the score, text, color and parent before
 * the timer runs out.
 */
using UnityEngine;
public class SpawnScoreAfterSeconds : MonoBehaviour {
  public GameObject scoreText;
  public UILabel mainText;
  public float timeToSpawnText;
  private Color32 myColor;
  private float timer;
  private bool spawned;
  private Puzzle puzzle;
  private int score;
  void Start() {
    timer = timeToSpawnText + Time.time;
    puzzle = Puzzle.GetPuzzle();
  }
  void Update(){
    // The spawned flag makes the score addition and the popup happen once only.
    if(timer < Time.time && !spawned) {
      puzzle.Score.AddScore(score, false);
      if(scoreParent == null){
        scoreParent = puzzle.Score.scoreAddedParent;
      }
      GameObject popup = NGUITools.AddChild(scoreParent, scoreText);
      popup.transform.localPosition = transform.localPosition; 
      TweenPosition tweenPos = popup.GetComponentInChildren<TweenPosition>();
      if(tweenPos != null){
        // The tween's to value is treated as an offset from this object's position. A to of
        // (0,50,0) at (10,20,0) becomes (10,70,0).
        tweenPos.from = transform.localPosition;
        tweenPos.to = new Vector3(transform.localPosition.x + tweenPos.to.x, transform.localPosition.y + tweenPos.to.y, transform.localPosition.z + tweenPos.to.z);
      }
      UILabel scoreLabel = popup.GetComponentInChildren<UILabel>();
      if(scoreLabel){
        scoreLabel.text =  "+" + Utils.FormatNumber(score);
        scoreLabel.color = mainText.color;
      }
      spawned = true;
    }
  }
  
  public void SetTextOfThis(string text){
    UILabel label = GetComponentInChildren<UILabel>();
    label.text = Localization.instance.Get(text);
  }
  
  public void SetScoreToShow(float scoreAmount){
    // The float is rounded up and then down to a multiple of 1000: 2500.2 becomes 2501, then 2000.
    int nextScore = Mathf.CeilToInt(scoreAmount);
    score = nextScore - (nextScore % 1000);
  }
  public void SetScoreToShow(int scoreAmount){
    score = scoreAmount;
  }
  
  public void SetParent(GameObject theParent){
    scoreParent = theParent;
  }
  
  private GameObject scoreParent;
  public void SetColor(Color32 col){
    mainText.color = col;
  }
}
