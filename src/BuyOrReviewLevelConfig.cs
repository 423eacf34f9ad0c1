using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// JsonUtility needs [Serializable] and a public field whose name matches the JSON key, so the
/// expected text is an object like {"levels": [3, 7]}.
/// </summary>
[Serializable]
public class BuyOrReviewLevelConfig
{
	/// <summary>
	/// Parses to a config whose levels list is empty.
	/// </summary>
	public static string EMPTY_JSON = "{\"levels\": []}";

	public List<int> levels = new List<int>();

	public static BuyOrReviewLevelConfig FromJson(string json)
	{
		return JsonUtility.FromJson<BuyOrReviewLevelConfig>(json);
	}
}
