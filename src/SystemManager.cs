/*
 * Records the device's screen size, classifies the hardware, and changes the render resolution and
 * frame rate. Initialize must run before the resolution methods, because they read the device
 * height and origin size it stores. Each resolution method caps the height and derives a width
 * that keeps the origin aspect ratio. It then stores DeviceRatio as the device height divided by
 * the new height.
 */
using UnityEngine;

public class SystemManager
{
	public enum SystemSpec
	{
		Inexecutable,
		LowSpec,
		FullSpec
	}
	
	public SystemSpec specs = SystemSpec.FullSpec;

	public int originWidth { get; private set; }
	public int originHeight { get; private set; }
	
	public bool fullScreen { get; private set; }

	public int DeviceScreenWidth { get; private set; }
	public int DeviceScreenHeight { get; private set; }

	private float mDeviceRatio = 1.0f;
	public float DeviceRatio { get { return mDeviceRatio; } }

	/// <summary>
	/// Until Initialize runs, the origin size is the current screen size and fullScreen is false.
	/// </summary>
	public SystemManager()
	{
		this.originWidth = Screen.width;
		this.originHeight = Screen.height;
		
		this.fullScreen = false;
	}
	
	
	public void Initialize(bool landscapeMode)
	{
		this.DeviceScreenWidth = Screen.width;
		this.DeviceScreenHeight = Screen.height;
		
		// In landscape the longer side becomes the width, whatever the current orientation.
		if (landscapeMode) {
			int first = Screen.width;
			int second = Screen.height;
			
			this.originWidth = Mathf.Max (first, second);
			this.originHeight = Mathf.Min (first, second);
		} else {
			this.originWidth = Screen.width;
			this.originHeight = Screen.height;
		}
		
		this.specs = GetSystemSpec ();
		this.fullScreen = Screen.fullScreen;

		// Keeps the screen from dimming or sleeping.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	public static SystemSpec GetSystemSpec()
	{
		// Memory is in megabytes and frequency in megahertz. Under 512 MB cannot run; under 1024
		// MB, or at most 1000 MHz, counts as low spec.
		if (SystemInfo.systemMemorySize < 1 * 512)
			return SystemSpec.Inexecutable;
		if (SystemInfo.systemMemorySize < 1 * 1024)
			return SystemSpec.LowSpec;
		
		if (SystemInfo.processorFrequency <= 1000)
			return SystemSpec.LowSpec;
		
		return SystemSpec.FullSpec;
	}

	public void SetResolusion(int width, int height)
	{
		Screen.SetResolution (width, height, this.fullScreen);
	}

	public void SetResolusionAspectRatio(float aspectRatio)
	{
		int height = this.originHeight;
		// Width is rounded to the nearest pixel; a height of 1080 with ratio 1.5 gives 1620.
		int width = (int)(height * aspectRatio + 0.5f);

		this.mDeviceRatio = (float)this.DeviceScreenHeight / height;

		Screen.SetResolution(width, height, this.fullScreen);
	}

	public void SetResolusionNative()
	{
		this.mDeviceRatio = (float)this.DeviceScreenHeight / this.originHeight;
		
		Screen.SetResolution(this. originWidth, this. originHeight, this. fullScreen);
	}
	
	public void SetResolusionSD()
	{
		int height = Mathf.Min (this.originHeight, 480);
		int width = this.GetWidth (height);

		this.mDeviceRatio = (float)this.DeviceScreenHeight / height;
		
		Screen.SetResolution (width, height, this.fullScreen);
	}
	public void SetResolusionHD()
	{
		// Example: a 2560x1440 origin on a 1440-high device gives 1280x720 and a DeviceRatio of 2.
		// A smaller origin keeps its own height.
		int height = Mathf.Min (this.originHeight, 720);
		int width = this.GetWidth(height);

		this.mDeviceRatio = (float)this.DeviceScreenHeight / height;
		
		Screen.SetResolution (width, height, this.fullScreen);
	}
	public void SetResolusionFHD()
	{
		int height = Mathf.Min (this.originHeight, 1080);
		int width = this.GetWidth (height);

		this.mDeviceRatio = (float)this.DeviceScreenHeight / height;
		
		Screen.SetResolution (width, height, this.fullScreen);
	}
	public void SetResolusionQHD()
	{
		int height = Mathf.Min (this.originHeight, 1440);
		int width = this.GetWidth (height);

		this.mDeviceRatio = (float)this.DeviceScreenHeight / height;
		
		Screen.SetResolution (width, height, this.fullScreen);
	}
	
	public int GetWidth(int height)
	{
		return (int)(this.originWidth * ((float)height / this.originHeight));
	}
	
	public void SetFrameRate(int frameRate)
	{
		// Unity ignores targetFrameRate while vSync is on, so vSync is switched off first.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = frameRate;
	}
}
