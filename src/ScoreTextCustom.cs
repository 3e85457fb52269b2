/*
 * Holds the object at its TweenScale start size with the tween disabled, then enables the tween
 * once timeBeforeScale seconds have passed since Start; without a TweenScale it does nothing.
 */
using UnityEngine;
public class ScoreTextCustom : MonoBehaviour {
  public float timeBeforeScale;
  private TweenScale myTweenScale;
  private float timer;
  void Start () {
    myTweenScale = GetComponent<TweenScale>();
    if(myTweenScale){
      myTweenScale.enabled = false;
      transform.localScale = myTweenScale.from;
      timer = Time.time + timeBeforeScale;
    }
  }
  void Update () {
    if(Time.time >= timer && myTweenScale){
      myTweenScale.enabled = true;
    }
  }
}
