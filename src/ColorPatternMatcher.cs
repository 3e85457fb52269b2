/*
 * Collects one character per popped blob into a rolling string and records a pattern's unlock stat
 * the first time that pattern appears in it. Awake sizes the rolling window from the longest
 * pattern, and Start hooks the puzzle's new-game event so each game begins with an empty string.
 */
using UnityEngine;
using System;

[Serializable]
public class ColorPattern
{
    public string pattern;
    public StatNames unlock;
}

/**
 * Tracks the colours of popped blobs and unlocks a stat when a pattern is matched
 */
public class ColorPatternMatcher : MonoBehaviour
{
    private static ColorPatternMatcher instance = null;

    public ColorPattern[] patterns;

    private string currentPattern = string.Empty;
    private int maxPatternLength;
    Puzzle puzzle;
    Puzzle.NewGameCallback newGameCallback;

    void Start()
    {
        newGameCallback = new Puzzle.NewGameCallback(NewGame);
        Puzzle.GetPuzzle().RegisterNewGameCallback(newGameCallback);
    }

    void NewGame(Puzzle puzzle)
    {
        currentPattern = string.Empty;
    }

    void Awake()
    {
        Logger.Assert(instance == null, "Can't allocate two instances of a singleton!");
        instance = this;

        // The window is as long as the longest pattern, so any pattern can still fit in it;
        // patterns must be assigned before Awake runs.
        maxPatternLength = 0;

        for (int i = 0; i < patterns.Length; ++i)
        {
            if (patterns[i].pattern.Length > maxPatternLength)
                maxPatternLength = patterns[i].pattern.Length;
        }
    }

    public static ColorPatternMatcher GetInstance()
    {
        return instance;
    }

    public void PoppedBlob(BoardObject.BoardColor color)
    {
        string charStr = BoardObject.BoardColorToChar(color);

        if (charStr != null)
        {
            currentPattern += charStr;
            for (int i = 0; i < patterns.Length; ++i)
            {
                if (currentPattern.Contains(patterns[i].pattern))
                {
                    // A pattern that is already unlocked is skipped and leaves the string intact;
                    // only a fresh unlock clears it.
                    if (Statistics.GetInstance().GetLong(patterns[i].unlock) <= 0)
                    {
                        Statistics.GetInstance().Record(patterns[i].unlock, 1);
                        currentPattern = string.Empty;
                    }
                }
            }

            // We chop off the front of the string so that we don't add pattern 1.5 times
            if (currentPattern.Length > maxPatternLength)
            {
                // One character is added per call, so the string is at most one over the limit;
                // dropping the first keeps the newest, e.g. limit 3, "abcd" becomes "bcd".
                currentPattern = currentPattern.Substring(1, maxPatternLength);
            }
        }
    }
}
