/*
 * Measures frame rate at runtime and picks a graphics tier from it. Awake registers one persistent
 * instance, lowers texture resolution on short screens and restores saved frame-rate statistics.
 * Callers begin measuring with StartSampling, and Update counts frames into the newest sample,
 * stopping itself after one second. StopSampling reduces all stored samples to a mean and a mean
 * absolute deviation. SetSampledQuality saves both and maps them to a tier, screen scale and
 * anti-aliasing cap, while ResetQuality restores the starting state and discards samples.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class QualityControlManager : MonoBehaviour
{
	private static readonly string SAMPLED_FPS_MEAN_NAME = "sampledQualityMean";
	private static readonly string SAMPLED_FPS_DEVIATION_NAME = "sampledQualityDeviation";	
	
	public enum DeviceQuality
	{
		VeryLow = 0,
		Low,
		Normal	
	}

	public class FrameSample
	{
		public int frameCount;
		public double accumulatedTime;
		public double fps;
		public bool valid;

		public FrameSample()
		{
			this.frameCount = 0;
			this.accumulatedTime = 0.0;
			this.fps = 0.0;
			this.valid = false;
		}
	}
	
	private int maxMip = 0;
	
	private List< FrameSample > frameSamples = new List< FrameSample >();
	private bool shouldSample = false;
	private double sampledFPSMean = 0.0;
	private double sampledFPSDeviation = 0.0;
	
	private float screenSize = 1.0f;
	
	private DeviceQuality deviceQuality = DeviceQuality.Normal;
	private DeviceQuality initialDeviceQuality = DeviceQuality.Normal;
	
	private bool useDynamicBatching = true;
	private bool batchEnvironmentObjects = true;
	
	private bool hasDeviceSampling = false;
	
	private int initialAAQuality = 0;
	
	private static QualityControlManager instance = null;
	
	private static readonly float SIZE_ADJUST_NORMAL = 1.0f;
	private static readonly float SIZE_ADJUST_SMALL = 0.875f;
	private static readonly float SIZE_ADJUST_VERY_SMALL = 0.75f;
	
	public static QualityControlManager GetInstance()
	{
		return instance;
	}
	
	public DeviceQuality Quality
	{
		get
		{
			return deviceQuality;
		}
	}
	
	public bool UseDynamicBatching
	{
		get
		{
			return useDynamicBatching;
		}	
	}
	
	public bool BatchEnvironmentObjects
	{
		get
		{
			return batchEnvironmentObjects;
		}	
	}
	
	public bool HasDeviceSampling( out double mean, out double deviation )
	{
		if( hasDeviceSampling )
		{
			mean = sampledFPSMean;
			deviation = sampledFPSDeviation;
		}
		else
		{
			mean = 0.0;
			deviation = 0.0;
		}
		
		return hasDeviceSampling;
	}
	
	public void ResetQuality()
	{
		this.deviceQuality = this.initialDeviceQuality;
		
		QualitySettings.antiAliasing = this.initialAAQuality;
		
		this.screenSize = SIZE_ADJUST_NORMAL;
		
		this.SetResolution( Screen.width, Screen.height );
		
		this.frameSamples.Clear();
	}
	
	void Awake()
	{
		DontDestroyOnLoad( gameObject );
		
		Logger.Assert( instance == null, "Can't allocate two instances of a singleton!" );
		
		instance = this;
		
		// Screens 960 pixels tall or less skip one mip level, and 480 or less skip two, so a
		// 720-pixel screen gets maxMip 1.
		if( Screen.height <= 960 )
		{
			maxMip = 1;
			
			if( Screen.height <= 480 )
			{
				maxMip = 2;
			}
		}
		
		// GPUs whose name contains Mali get both batching options switched off, and the read-only
		// properties expose this to other code.
		if( SystemInfo.graphicsDeviceName.Contains( "Mali" ) )
		{
			useDynamicBatching = false;
			batchEnvironmentObjects = false;
		}
		
		hasDeviceSampling = false;
		
		QualitySettings.masterTextureLimit = maxMip;
		QualitySettings.pixelLightCount = 0;
		
		QualitySettings.antiAliasing = this.initialAAQuality;
		
		this.deviceQuality = this.initialDeviceQuality;
		
		string savedValue;
		// Saved statistics only count when both parse to non-NaN values; the tier is then applied
		// at once, which also saves them again.
		if( LocalStorage.Load( SAMPLED_FPS_MEAN_NAME, out savedValue ) )
		{		
			sampledFPSMean = double.Parse( savedValue );
			if( !Double.IsNaN( sampledFPSMean ) )
			{
				if( LocalStorage.Load( SAMPLED_FPS_DEVIATION_NAME, out savedValue ) )
				{
					sampledFPSDeviation = double.Parse( savedValue );
					if( !Double.IsNaN( sampledFPSDeviation ) )
					{
						hasDeviceSampling = true;
						
						this.SetSampledQuality();
					}
				}
			}
		}
		
		Logger.Log( "Quality setting. Max mip: " + maxMip + ", screen adjust: " + screenSize + ", quality: " + deviceQuality );
	}
	
	void Update()
	{
		// Only the newest sample, at index 0, accumulates frames. Once its time passes one second,
		// StopSampling runs, so each sample covers roughly a second of frames.
		if( shouldSample && this.frameSamples.Count > 0 )
		{
			this.frameSamples[0].frameCount += 1;
			this.frameSamples[0].accumulatedTime += Time.deltaTime;
			
			if( this.frameSamples[0].accumulatedTime > 1.0f )
			{
				this.StopSampling();
			}
		}
	}
	
	public void StartSampling()
	{
		// Older samples stay behind the new one, so each StopSampling averages over every sample
		// taken since the last ResetQuality.
		this.frameSamples.Insert( 0, new FrameSample() );
		this.shouldSample = true;
	}
	
	public void StopSampling()
	{
		if( shouldSample )
		{
			this.shouldSample = false;
			
			this.sampledFPSMean = 0.0;
			this.sampledFPSDeviation = 0.0;
			
			int validSampleCount = 0;
			
			for( int i = 0; i < this.frameSamples.Count; ++i )
			{
				// A sample counts only if it ran longer than 1/60 s; 45 frames over 1.01 s gives
				// about 44.6 fps.
				if( this.frameSamples[i].frameCount >= 0 && this.frameSamples[i].accumulatedTime > 1.0/60.0 )
				{
					this.frameSamples[i].fps = this.frameSamples[i].frameCount / this.frameSamples[i].accumulatedTime;
					this.sampledFPSMean += this.frameSamples[i].fps;
					
					validSampleCount += 1;
					
					this.frameSamples[i].valid = true;
				}
			}
			
			if( validSampleCount > 0 )
			{
				this.sampledFPSMean /= validSampleCount;
				
				for( int i = 0; i < this.frameSamples.Count; ++i )
				{
					if( this.frameSamples[i].valid )
					{
						// Deviation is the mean absolute distance from the mean, not a standard
						// deviation: samples of 40 and 50 fps give mean 45 and deviation 5.
						this.sampledFPSDeviation += Mathf.Abs( (float)( this.sampledFPSMean - this.frameSamples[i].fps ) );
						
					}
				}
				
				this.sampledFPSDeviation /= validSampleCount;
				
				this.hasDeviceSampling = true;
			}
		}
	}
	
	public void SetSampledQuality()
	{
		if( !Double.IsNaN( this.sampledFPSMean ) )
		{
			// save sampling
			LocalStorage.Save( SAMPLED_FPS_MEAN_NAME, this.sampledFPSMean.ToString() );
			LocalStorage.Save( SAMPLED_FPS_DEVIATION_NAME, this.sampledFPSDeviation.ToString() );
			
			// Mean minus deviation picks the tier: 45 - 5 = 40 is Normal, 28 - 4 = 24 is Low, and
			// below 20 is VeryLow. A VeryLow or Low starting tier caps the result whatever the
			// frame rate.
			double lowerBoundEstimate = this.sampledFPSMean - this.sampledFPSDeviation;
			if( this.initialDeviceQuality == DeviceQuality.VeryLow || lowerBoundEstimate < 20.0 )
			{
				this.screenSize = SIZE_ADJUST_VERY_SMALL;
				this.deviceQuality = DeviceQuality.VeryLow;
				
				// Anti-aliasing never rises above its starting level; each tier only lowers the
				// allowed maximum, to 0, 2 or 4.
				QualitySettings.antiAliasing = Mathf.Min( this.initialAAQuality, 0 );
			}
			else if( this.initialDeviceQuality == DeviceQuality.Low || lowerBoundEstimate < 30.0 )
			{
				this.screenSize = SIZE_ADJUST_SMALL;
				this.deviceQuality = DeviceQuality.Low;
				
				QualitySettings.antiAliasing = Mathf.Min( this.initialAAQuality, 2 );
			}
			else
			{
				this.screenSize = SIZE_ADJUST_NORMAL;
				this.deviceQuality = DeviceQuality.Normal;
				
				QualitySettings.antiAliasing = Mathf.Min( this.initialAAQuality, 4 );
			}
		}
		
		Logger.Log( "SetSampledQuality " + this.sampledFPSMean + " fps, " + this.sampledFPSDeviation + " dev, " + this.deviceQuality + ", " + this.screenSize + " (" + SystemInfo.deviceModel + ")" );
	}
	
	void SetResolution( int width, int height )
	{
		Screen.SetResolution( width, height, true );
	}
}
