/*
 * Holds the player's graphics, sound, language, joypad and miscellaneous settings and stores them
 * as a text file of name=value lines. The constructor runs SetDefault, which also picks language
 * and voice from the system language, so a new instance always starts with every field set. Load
 * then overwrites only the fields named in the file and leaves defaults for anything absent. Save
 * and Load both find public instance fields by reflection, so any new public field automatically
 * becomes a saved key.
 */
using UnityEngine;
using System.Text;
using System.IO;
using System;
using System.Reflection;

public class Config
{	
	// Properties - Graphic
	public int controlType = 2;
	public float controlSensitivity = 1.0f;
	public int resolution = 3;
	public int frameRates = 60;
	public int textureQuality = 0;
	public int antiAliasing = 1;
	public int anisotropicFiltering = 0;
	public int blendWeights = 4;
	public bool screenEffect = true;
	public float gamma = 0;

	// Properties - Sound
	public bool enableSound = true;
	public bool enableMusic = true;
	public float musicVolume = 0.7f;
	
	// Properties - Language
	public int language;
	public int voice;
	
	// Properties - Control
	public int joypadHor2 = 3;
	public int joypadVer2 = 4;
	public int joypadRun = 330;
	public int joypadHide = 331;
	public int joypadLighter = 332;
	public int joypadSelect = 333;
	public int joypadCancel = 334;
	public int joypadInven = 335;
	
	// Properties - Others
	public bool disableTutorial = false;
	public bool disablePrologue = false;
	public bool lowSpecMode = false;
	public bool bloomEffect = true;
	public bool depthOfField = false;

	public Config() 
	{
		SetDefault();
	}
	
	public void SetDefault() 
	{
		language = (int)GetLanguage();
		voice = (int)GetVoice();
		
		controlType = 2;
		controlSensitivity = 1.0f;
		resolution = 3;
		frameRates = 60;
		textureQuality = 0;
		antiAliasing = 1;
		anisotropicFiltering = 0;
		blendWeights = 4;
		screenEffect = true;
		gamma = 0;
		
		enableSound = true;
		enableMusic = true;
		musicVolume = 0.7f;
		
		joypadHor2 = 3;
		joypadVer2 = 4;
		joypadRun = 330;
		joypadHide = 331;
		joypadLighter = 332;
		joypadSelect = 333;
		joypadCancel = 334;
		joypadInven = 335;

		disableTutorial = false;
		disablePrologue = false;
		lowSpecMode = false;
		bloomEffect = true;
		depthOfField = false;
	}


	#region Static Methods
	/// <summary>
	/// Both Chinese and ChineseSimplified map to simplified Chinese, and any system language not
	/// listed falls back to English.
	/// </summary>
	public static Language GetLanguage() 
	{
		switch( Application.systemLanguage )
		{
		case SystemLanguage.Korean:
			return Language.Korean;
		case SystemLanguage.French:
			return Language.French;
		case SystemLanguage.German:
			return Language.German;
		case SystemLanguage.Japanese:
			return Language.Japanese;
		case SystemLanguage.Spanish:
			return Language.Spanish;
		case SystemLanguage.Italian:
			return Language.Italian;
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.Chinese:
			return Language.ChineseSimplified;
		case SystemLanguage.ChineseTraditional:
			return Language.ChineseTraditional;	
		default:
			return Language.English;
		}	
	}
	
	/// <summary>
	/// Only Korean has its own voice here; every other system language gets English voice.
	/// </summary>
	public static Language GetVoice() 
	{
		switch( Application.systemLanguage )
		{
		case SystemLanguage.Korean:
			return Language.Korean;
		default:
			return Language.English;
		}
	}
	#endregion
	
	
	#region (Config) Read & Write file
	public void Load(string fileName) 
	{
		// A missing file leaves the current values, normally the defaults, untouched.
		if( !File.Exists (fileName) )
		{
			return;
		}
		
		// ===============================================================
		
		StreamReader reader = new StreamReader(fileName);
		Type type = this.GetType();
		
		while (!reader.EndOfStream) 
		{
			string line = reader.ReadLine();
			// For a line like musicVolume=0.5 this gives the key and the value text; a line with
			// no '=' is skipped.
			string[] split = line.Split('=');
			
			if( split.Length < 2 )
				continue;
			
			// Keys that match no public instance field are ignored.
			FieldInfo field = type.GetField(split[0], BindingFlags.Public | BindingFlags.Instance);
			
			if( field == null )
				continue;
			
			if( field.FieldType == typeof(bool) ) 
			{
				// Only the exact text True, as bool.ToString writes it in Save, reads as true;
				// anything else reads as false.
				field.SetValue(this, split[1] == "True");
			} 
			else if( field.FieldType == typeof(int) ) 
			{
				// Ints and floats go through GameHelper's parsers; a field of any other type would
				// be left unchanged.
				field.SetValue(this, GameHelper.ToInt(split[1]));
			} 
			else if( field.FieldType == typeof(float) ) 
			{
				field.SetValue(this, GameHelper.ToFloat(split[1]));
			}
		}
		
		reader.Close();	
	}

	public void Save(string fileName)
	{
		// The file is rebuilt from scratch on every save.
		if( File.Exists(fileName) ) 
			File.Delete(fileName);
		
		// ===============================================================
		
		StreamWriter writer = new StreamWriter(fileName);
		StringBuilder builder = new StringBuilder();
		Type type = this.GetType();
		
		FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
		
		for (int index = 0; index < fields.Length; index++) 
		{
			// Clearing the builder keeps each written line to a single field.
			builder.Length = 0;
			
			builder.Append(fields[index].Name)
				   .Append("=")
				   .Append(fields[index].GetValue(this).ToString());
			writer.WriteLine(builder);
		}
		
		writer.Close();
	}
	#endregion
}
