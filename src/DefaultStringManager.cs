/*
 * Keeps one lazily created instance that maps string IDs to localized text from a per-language
 * Resources asset. The first GetString call runs Init, which reads the saved language from
 * config.dat and loads that table. LoadDataFile can be called again later to switch languages.
 */
using UnityEngine;
using System.Collections.Generic;

public class DefaultStringManager
{
	private static DefaultStringManager mInstance;
	// instance for singleton
	public static DefaultStringManager Instance 
	{
		get 
		{
			if (mInstance == null)
			{
				mInstance = new DefaultStringManager();
			}
			return mInstance;
		}
	}		

	private bool isInitialized = false;
	/// <summary>
	/// Indexed by the Language value cast to int, so the order must follow the Language enum.
	/// </summary>
	private string[] fileNames = 
	{
		"Datas/Korean/DefaultStringsKR",
		"Datas/English/DefaultStringsEN",
		"Datas/French/DefaultStringsFR",
		"Datas/German/DefaultStringsDE",
		"Datas/Japanese/DefaultStringsJP",
		"Datas/Spanish/DefaultStringsES",
		"Datas/Italian/DefaultStringsIT",
		"Datas/ChineseSimplified/DefaultStringsCN",
		"Datas/ChineseTraditional/DefaultStringsTW",
		"Datas/Russian/DefaultStringsRU"
	};
	public Dictionary<string, string> strings = new Dictionary<string, string>();

	
	public void Init()
	{
		// The flag is set before loading, so even if loading throws, later GetString calls do not
		// run Init again.
		isInitialized = true;

		// 이전 언어 설정을 읽어옴
		Config config = new Config();
		config.Load(Application.persistentDataPath + "/config.dat");

		LoadDataFile((Language)config.language);
	}
	
	public void LoadDataFile(Language language)
	{
		string fileName = (fileNames != null) ? fileNames[(int)language] : string.Empty;
		if (string.IsNullOrEmpty(fileName))
		{
			return;
		}
		
		// 언어가 변경될 수 있으니 이전 내용을 삭제하고, 다시 읽음
		strings.Clear();
		
		DefaultStrings defaultStrings = Resources.Load(fileName, typeof(DefaultStrings)) as DefaultStrings;
		DefaultStringsData[] dataArray = defaultStrings.dataArray;
		if (dataArray != null)
		{
			for (int i = 0 ; i < dataArray.Length ; ++i)
			{
				// Dictionary.Add throws on a repeated ID, unlike DocumentManager, which skips
				// repeats.
				strings.Add(dataArray[i].ID, dataArray[i].TEXT);
			}
		}
	}	
	
	public string GetString(string id)
	{
		if (!isInitialized)
		{
			Init();
		}
		
		if (string.IsNullOrEmpty(id))
		{
			return string.Empty;
		}
		
		if (!strings.ContainsKey(id))
		{
			return string.Empty;
		}
		
		return strings[id];
	}
}
