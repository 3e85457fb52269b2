/*
 * Shows one of two object groups depending on whether the Facebook interface reports a login. On
 * every enable both groups are hidden at once, and a coroutine picks the group to show one frame
 * later.
 */
using UnityEngine;
using System.Collections;

public class GameOverLoginCheck : MonoBehaviour
{
    #region Fields
    public GameObject   loggedInObjs;
    public GameObject   loggedOutObjs;
    public FacebookInterface facebookInterface;
    #endregion

    #region Methods
    void OnEnable()
    {
        //Initialize
        Utils.SetActiveRecursively(loggedInObjs, false);
        Utils.SetActiveRecursively(loggedOutObjs, false);

        StartCoroutine(CheckStatus());
    }

    public IEnumerator CheckStatus()
    {
        yield return null;

        // Both groups are hidden again before one is shown, so exactly one group ends up visible
        // even if the state changed during the wait.
        Utils.SetActiveRecursively(loggedInObjs, false);
        Utils.SetActiveRecursively(loggedOutObjs, false);

        if (facebookInterface.LoggedIn())
        {
            Utils.SetActiveRecursively(loggedInObjs, true);
        }
        else
        {
            Utils.SetActiveRecursively(loggedOutObjs, true);
        }
    }
    #endregion
}
