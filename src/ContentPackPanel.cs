/*
 * Builds the pack browser list. Pack info events from the pack manager fill separate official and
 * custom dictionaries keyed by creator, with each creator's packs sorted by name. The UI is then
 * rebuilt as one creator entry per official creator, plus a single community entry when any custom
 * creator exists. Awake sets the static instance, subscribes to the events and asks for custom
 * packs. Rebuilding is skipped while the object is inactive and runs again on enable.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContentPackPanel : MonoBehaviour
{
	public static ContentPackPanel instance;

	public Transform holder;

	private Dictionary<string, List<PackInfo>> officialPacksOrderedByCreator = new Dictionary<string, List<PackInfo>>();

	public Dictionary<string, List<PackInfo>> customPacksOrderedByCreator = new Dictionary<string, List<PackInfo>>();

	private List<string> officialCreators;

	private List<string> customCreators;

	private List<string> minimisedCreators;

	private string selectedCreator;

	private void Awake()
	{
		instance = this;
		officialCreators = new List<string>();
		customCreators = new List<string>();
		minimisedCreators = new List<string>();
		officialPacksOrderedByCreator = new Dictionary<string, List<PackInfo>>();
		customPacksOrderedByCreator = new Dictionary<string, List<PackInfo>>();
		PackInfoManager.OnCustomPackInfoReturned += CreateCustomPackList;
		PackInfoManager.OnPackInfoReturned += CreatePackList;
		PackInfoManager.OnCustomPackAdded += CustomPackAdded;
		// Custom packs are requested here only when the manager instance already exists at Awake.
		if (PackInfoManager.instance != null)
		{
			PackInfoManager.instance.GetAllCustomPacks();
		}
	}

	private void OnEnable()
	{
		CreatePackListUI();
	}

	private void OrderOfficialPacks(PackInfo[] packs)
	{
		// The dictionary is replaced rather than added to, so each call reflects only the given
		// array; a creator seen twice is grouped under one key.
		officialPacksOrderedByCreator = new Dictionary<string, List<PackInfo>>();
		for (int i = 0; i < packs.Length; i++)
		{
			if (!officialPacksOrderedByCreator.ContainsKey(packs[i].Creator))
			{
				officialPacksOrderedByCreator.Add(packs[i].Creator, new List<PackInfo>());
			}
			officialPacksOrderedByCreator[packs[i].Creator].Add(packs[i]);
		}
		officialCreators = officialPacksOrderedByCreator.Keys.ToList();
		officialCreators.Sort();
		// A fixed creator is always listed, with an empty pack list if it had no packs. It is
		// appended after sorting, so it lands last when it is absent from the input.
		if (!officialCreators.Contains("Quavobex"))
		{
			officialCreators.Add("Quavobex");
			officialPacksOrderedByCreator.Add("Quavobex", new List<PackInfo>());
		}
		foreach (string packCreator in officialCreators)
		{
			officialPacksOrderedByCreator[packCreator].Sort((PackInfo a, PackInfo b) => a.Name.CompareTo(b.Name));
		}
	}

	private void OrderCustomPacks(PackInfo[] packs)
	{
		Debug.Log("Ordering custom packs");
		customPacksOrderedByCreator = new Dictionary<string, List<PackInfo>>();
		for (int i = 0; i < packs.Length; i++)
		{
			if (!customPacksOrderedByCreator.ContainsKey(packs[i].Creator))
			{
				customPacksOrderedByCreator.Add(packs[i].Creator, new List<PackInfo>());
			}
			customPacksOrderedByCreator[packs[i].Creator].Add(packs[i]);
		}
		customCreators = customPacksOrderedByCreator.Keys.ToList();
		customCreators.Sort();
		foreach (string packCreator in customCreators)
		{
			customPacksOrderedByCreator[packCreator].Sort((PackInfo a, PackInfo b) => a.Name.CompareTo(b.Name));
		}
		CreatePackListUI();
	}

	private void CreatePackList(PackInfo[] packs)
	{
		OrderOfficialPacks(packs);
		CreatePackListUI();
	}

	private void CreatePackListUI()
	{
		if (!base.gameObject.activeInHierarchy || !base.gameObject.activeSelf)
		{
			return;
		}
		UIUtilities.ClearButtons(holder);
		for (int j = 0; j < officialCreators.Count; j++)
		{
			CreateCreator(officialCreators[j]);
		}
		// All custom creators share this one entry rather than getting one entry each.
		if (customCreators.Count > 0)
		{
			CreateCreator("Community Packs");
		}
	}

	private void CreateCustomPackList(PackInfo[] packs)
	{
		OrderCustomPacks(packs);
	}

	private void CustomPackAdded()
	{
		// Rebuilds from the manager's community pack list. OrderCustomPacks already rebuilds the
		// UI, so the following call builds it a second time.
		OrderCustomPacks(PackInfoManager.instance.GetCommunityPacks().ToArray());
		CreatePackListUI();
	}

	private void CreateCreator(string creatorName)
	{
		(Object.Instantiate(Resources.Load("Prefabs/CreatorUI"), holder) as GameObject).GetComponent<PackCreatorUI>().Initialize(creatorName);
	}
}
