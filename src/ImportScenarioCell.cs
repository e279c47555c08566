using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list cell for one importable scenario. Cells are pooled so they are reused instead of
/// destroyed.
/// </summary>
public class ImportScenarioCell : MonoBehaviour
{
	#region  UI elements

	[Header("UI elements")]
	[SerializeField] UILabel scenarioTitleLabel;
	[SerializeField] UITexture scenarioTexture;
	[SerializeField] UIButton button;

	#endregion

	#region  UI delegates

	public List<EventDelegate> OnCellClick{
		get{
			return button.onClick;
		}
	}

	#endregion

	public string ScenarioTitle{
		get{ return scenarioTitleLabel.text; }
	}
	public ulong PublishedFileID{
		get{ return publishedFileID; }
	}

	public Texture ScenarioTexture{
		get{ return scenarioTexture.mainTexture; }
		set{ scenarioTexture.mainTexture = value; }
	}

	#region  New code

	/// <summary>
	/// Static, so the pool is shared by every caller and outlives any single list.
	/// </summary>
	private static IList<ImportScenarioCell> importScenarioCellObjectPool = new List<ImportScenarioCell>();

	private ulong publishedFileID;

	public void PopulateWithData(string titleText, ulong publishedFileID)
	{
		this.scenarioTitleLabel.text = titleText;
		this.publishedFileID = publishedFileID;
		// Clears the texture from a recycled cell so it does not briefly show the image of its
		// previous scenario.
		this.scenarioTexture.mainTexture = null;
	}

	/// <summary>
	/// Only deactivates the cell. The caller must stop using it; one destroyed later with its
	/// list is dropped from the pool by CreateObject.
	/// </summary>
	public static void PoolObject(ImportScenarioCell importScenarioCellObject)
	{
		importScenarioCellObject.gameObject.SetActive(false);
		importScenarioCellObjectPool.Add(importScenarioCellObject);
	}

	/// <summary>
	/// The prefab is used only when the pool is empty. A reused cell keeps its old parent and data
	/// until PopulateWithData runs.
	/// </summary>
	public static ImportScenarioCell CreateObject(ImportScenarioCell prefab)
	{
		ImportScenarioCell importScenarioCell;

		// Cells destroyed with the list or scene that held them are dropped, not reused.
		while (importScenarioCellObjectPool.Count > 0 && importScenarioCellObjectPool[0] == null)
		{
			importScenarioCellObjectPool.RemoveAt(0);
		}

		if (importScenarioCellObjectPool.Count > 0)
		{
			// Reuse an exisitng one
			importScenarioCell = importScenarioCellObjectPool[0];
			importScenarioCellObjectPool.RemoveAt(0);
			importScenarioCell.gameObject.SetActive(true);
		}
		else
		{
			// Create a new object.
			GameObject newImportScenarioCellObject = GameObject.Instantiate(prefab.gameObject);
			importScenarioCell = newImportScenarioCellObject.GetComponent<ImportScenarioCell>();
		}

		return importScenarioCell;
	}

	#endregion
}
