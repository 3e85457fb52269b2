using UnityEngine;

public class MathfxExt
{
    /// <summary>
    /// Circinterpolates between [start] and [end] by [value], appropriately for radians. Similar to turning a clock hand.
    /// </summary>
    public static float ClerpRadians(float start, float end, float value)
    {
        float min = 0.0f;
        float max = Mathf.PI*2;
        // Half a turn is pi. A gap larger than this is taken the short way across the 0/2pi seam.
        // For example, start 0.1 and end 6.0 moves negatively. The result is not wrapped and can
        // leave [0, 2pi).
        float half = Mathf.Abs((max - min) / 2.0f);
        float retval = 0.0f;
        float diff = 0.0f;
        if ((end - start) < -half)
        {
            diff = ((max - start) + end)*value;
            retval = start + diff;
        }
        else if ((end - start) > half)
        {
            diff = -((max - end) + start)*value;
            retval = start + diff;
        }
        else retval = start + (end - start) * value;
        return retval;
    }
    
    public static float DirectionalAngleDelta (float first, float second, bool forward) {
		// Both angles are normalised to [0, 360).
		first = Mathf.Repeat (first, 360.0f);
		second = Mathf.Repeat (second, 360.0f);
		
        // Example: first 350 and second 10 give a forward delta of 20 and an around delta of 340.
        float delta = second - first;
        float delta_around = first + 360.0f - second;
        if ( second < first ){
            delta_around = first - second;
            delta = second + 360.0f - first;
        }
		
        return forward ? delta : delta_around;
	}
	
	
	// Like MoveTowards, but in a direction one way around a circle (since negating
	// the input distance doesn't give you that effect)
	
	public static float MoveTowardsAngleDirection (float current, float target, float maxDelta, bool forward) {
		// The result stays in [0, 360) and never passes the target, even across the wrap. Example:
		// current 350, target 10 and maxDelta 30 wrap to 20, which is past 10, so 10 is returned.
		current = Mathf.Repeat (current, 360.0f);
		target = Mathf.Repeat (target, 360.0f);
		
		float result = current;
		
		if (forward){
			if (current <= target)
			{
				if (current + maxDelta >= target) result = target;
				else result = current + maxDelta;
			}
			else if (current + maxDelta < 360.0f) result = current + maxDelta;
			else
			{
				float wrapped = Mathf.Repeat (current + maxDelta, 360.0f);
				
				if (wrapped < target) result = wrapped;
				else result = target;
			}
		}
		else{
			if (current >= target)
			{
				if (current - maxDelta <= target) result = target;
				else result = current - maxDelta;
			}
			else if (current - maxDelta > 0.0f) result = current - maxDelta;
			else
			{
				float wrapped = Mathf.Repeat (current - maxDelta, 360.0f);
				
				if (wrapped > target) result = wrapped;
				else result = target;
			}
		}
		
		
		return result;
	}
    
    // clamps the value of a vector in the range defined by the two other vectors.
    public static Vector3 ClampVector(Vector3 vec, Vector3 min, Vector3 max){
        // Expects min to be no greater than max on each axis.
        Vector3 result;
        
        result.x = Mathf.Clamp(vec.x, min.x, max.x);
        result.y = Mathf.Clamp(vec.y, min.y, max.y);
        result.z = Mathf.Clamp(vec.z, min.z, max.z);

        return result;
    }
    
}
