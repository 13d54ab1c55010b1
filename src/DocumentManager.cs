/*
 * DocumentInfo holds one document's id, type, title and description; DocumentManager fills a
 * dictionary of them from a per-language Resources asset and looks them up by id.
 */
using UnityEngine;
using System.Collections.Generic;

public class DocumentInfo
{
	public int id;
	public int type;
	public string title;
	public string desc;
	
	public DocumentInfo(int id, int type, string title, string desc)
	{
		this.id = id;
		this.type = type;
		this.title = title;
		this.desc = desc;
	}
}

public class DocumentManager
{	
	public Dictionary<int, DocumentInfo> docsInfos = new Dictionary<int, DocumentInfo>();
	private string[] fileNames;
	
	public DocumentManager(string[] fileNames)
	{
		this.fileNames = fileNames;
	}
	
	public void LoadDataFile(Language language)
	{
		// The constructor's array is indexed by Language, so it must follow that enum's order; a
		// null array loads nothing.
		string fileName = (fileNames != null) ? fileNames[(int)language] : string.Empty;
		if (string.IsNullOrEmpty(fileName))
		{
			return;
		}
		
		// Clearing comes before the load, so an asset that fails to load leaves the dictionary
		// empty.
		docsInfos.Clear();
		
		Documents documents = Resources.Load(fileName, typeof(Documents)) as Documents;
		if (documents != null)
		{
			for (int i = 0 ; i < documents.dataArray.Length ; ++i)
			{
				// The first row with a given ID wins; later duplicates are skipped.
				if (!docsInfos.ContainsKey(documents.dataArray[i].ID))
				{
					docsInfos.Add(documents.dataArray[i].ID, new DocumentInfo(documents.dataArray[i].ID,
						 documents.dataArray[i].TYPE, documents.dataArray[i].TITLE,
						 documents.dataArray[i].DESC));
				}
			}
		}
	}
	
	public DocumentInfo GetDocumentInfo(int id)
	{
		if (docsInfos.ContainsKey(id))
		{
			return docsInfos[id];
		}
		
		return null;
	}
}
