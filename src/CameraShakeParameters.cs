/*
 * Serializable bundle of shake settings, filled in by the constructor in argument order: vertical
 * and horizontal magnitudes in degrees, seconds per shake and a shake count.
 */
using UnityEngine;
using System;

[Serializable]
public class CameraShakeParameters
{
	public float verticalMagnitudeInDegrees;
	public float horizontalMagnitudeInDegrees;
	public float timePerShakeInSeconds;
	public int count;

	public CameraShakeParameters( float verticalMagnitude, float horizontalMagnitude, float timePerShake, int shakeCount )
	{
		this.verticalMagnitudeInDegrees = verticalMagnitude;
		this.horizontalMagnitudeInDegrees = horizontalMagnitude;
		this.timePerShakeInSeconds = timePerShake;
		this.count = shakeCount;
	}
}
