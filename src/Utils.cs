/*
 * Static helpers for screen-to-plane projection, time in seconds, hierarchy walks and activation,
 * random picks, letter rotation and culture-aware number formatting. FormatNumber uses the culture
 * that SetNumberFormatLocale last set, and that culture is shared by all callers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Utils
{
	static System.Globalization.CultureInfo currentCulture = new System.Globalization.CultureInfo("en-US");
				
    /// <summary>
    /// Casts a ray from the camera position through the screen point on the near plane and returns
    /// where it meets the plane given by a point and a normal. A ray parallel to the plane divides
    /// by zero and gives non-finite values.
    /// </summary>
    public static Vector3 ScreenPositionToWorldPlane(Vector2 screenPosition, Vector3 pointOnPlane, Vector3 planeNormal, Camera theCamera)
    {
		Vector3 p = theCamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, theCamera.nearClipPlane));
		
        Vector3 ray = (p - theCamera.transform.position).normalized;

        float dist = Vector3.Dot(pointOnPlane - theCamera.transform.position, planeNormal) / Vector3.Dot(ray, planeNormal);

        Vector3 pointInPlane = theCamera.transform.position + ray * dist;

        return pointInPlane;
    }
	
	public static long TimeSinceEpoch()
	{
		// Subtracts a fixed tick offset and divides by 10,000,000 ticks per second, giving whole
		// seconds.
		return (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000;
	}

    public delegate void ChildHandler(GameObject child);

    /// <summary>
    /// Visits the root, then its children depth-first, each parent before its own children. Without
    /// recursive, only the direct children are visited.
    /// </summary>
    public static void IterateChildren(GameObject gameObject, ChildHandler childHandler, bool recursive)
    {
        // Invoke handler for my child object (this also includes the root object)
        childHandler(gameObject);
        // Invoke recursion method for further search
        DoIterate(gameObject, childHandler, recursive);
    }

    private static void DoIterate(GameObject gameObject, ChildHandler childHandler, bool recursive)
    {
        // Cycle through all children
        foreach(Transform childTransform in gameObject.transform)
        {
            // Convert child to game object
            GameObject childObject = childTransform.gameObject;
            childHandler(childObject);
            if (recursive)
            {
                DoIterate(childObject, childHandler, true);
            }
        }
    }
	
	/// <summary>
	/// Picks up to valueCount distinct values from min inclusive to max exclusive; for example, (5,
	/// 10, 3) gives three of 5–9. A count above the range returns the whole shuffled range, and max
	/// below min makes the array size negative, which throws.
	/// </summary>
	public static List<int> RandomNonRepeatingValues(int min, int max, int valueCount)
	{
		int range = max - min; 
		int[] values = new int[range];
		for (int i = 0; i < range; i++)
			values[i] = i + min;
			
		ShuffleArray(values);
		
		List<int> results = new List<int>();
		
		for (int i = 0; (i < valueCount) && (i < values.Length); i++)
			results.Add(values[i]);

		return results;
	}
	
	public static void ShuffleArray<T>(T[] array)
	{
		for (int i = array.Length - 1; i >= 0; i--)
		{
			// Range on ints excludes its upper bound, so j lies in 0..i, which makes this a
			// Fisher–Yates shuffle.
			int j = UnityEngine.Random.Range(0, i + 1);
			T temp = array[i];
			array[i] = array[j];
			array[j] = temp;
		}
	}
	
	/// <summary>
	/// Moves each ASCII letter 13 places around its alphabet, keeping its case and leaving other
	/// characters alone, so applying it twice returns the input.
	/// </summary>
	public static string UTF8Encode(string value)
	{
		char [] buffer = new char[value.Length];
				
		for (int i = 0; i < value.Length; i++)
		{
			int arg = value[i];
			if (arg >= ((int)'a') && arg <= ((int)'z'))
			{
				if (arg > ((int)'m'))
					arg -= 13;
				else
					arg += 13;
			}
			else if (arg >= ((int)'A') && arg <= ((int)'Z'))
			{
				if (arg > ((int)'M'))
					arg -= 13;
				else
					arg += 13;
			}
			buffer[i] = (char)arg;
		}
			
		return new string(buffer);
	}

	public static void SetNumberFormatLocale(string language)
	{
		string culture = "en-US";
		// Languages not listed here fall back to en-US.
		if (language == "de")
			culture = "de-DE";
		else if (language == "fr")
			culture = "fr-FR";
		else if (language == "es")
			culture = "es-ES";
		else if (language == "ru")
			culture = "ru-RU";
		else if (language == "ko")
			culture = "ko-KR";
		else if (language == "ja")
			culture = "ja-JP";
		
		currentCulture = new System.Globalization.CultureInfo(culture);
	}
	
	public static string FormatNumber(long value)
	{
		string formatted;
		// The "#,#" pattern renders zero as an empty string, hence the explicit case. 1234567
		// becomes "1,234,567" in en-US and "1.234.567" in de-DE.
		if (value == 0)
			formatted = "0";
		else
			formatted = value.ToString("#,#", currentCulture);
		
		return formatted;
	}
	
	public static string StripSplitMarkers(string markedString)
	{
		string result = markedString;
			
		result = result.Replace("•", string.Empty);
		result = result.Replace("§", string.Empty);
				
		return result;
	}
				
	public static void SetActiveRecursively(GameObject go, bool active)
	{
	    if(active)
	    {
	        Activate(go.transform);            
	    }
	    else
	    {
	        Deactivate(go.transform);         
	    }
	}
			
	/// <summary>
	/// Activates children before their parent, while Deactivate turns off the parent first and then
	/// its children.
	/// </summary>
	private static void Activate(Transform t)
	{
	    for(int i = 0, count = t.GetChildCount(); i < count; ++i)
	    {
	        Transform child = t.GetChild(i);
	        Activate(child);               
	    }  
	    t.gameObject.SetActive(true);
	}
			
	private static void Deactivate(Transform t)
	{
	    t.gameObject.SetActive(false);
	    for(int i = 0, count = t.GetChildCount(); i < count; ++i)
	    {
	        Transform child = t.GetChild(i);
	        Deactivate(child);    
	    }  
	}
}
