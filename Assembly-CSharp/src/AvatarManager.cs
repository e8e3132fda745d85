/*
 * Keeps the game's avatars in two static dictionaries that share one string key: AvatarDataList
 * holds the saved AvatarData records and AvatarList holds the live AvatarController for each key.
 * A new resident gets a random gender, parts and name, is registered in both dictionaries and is
 * written to the database. Visitors, transient avatars and VIPs are only built and animated and
 * are never registered. RestoreAvatar rebuilds every controller from the data records, so
 * AvatarList can be cleared and refilled from AvatarDataList. Awake sets Instance, which the
 * static creation methods use to reach avatarPrefab, and it pre-fills the object pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarManager : MonoBehaviour
{
	/// <summary>
	/// Set only by the first Awake, and later instances leave it unchanged; Instance returns null
	/// until then, and CreateAvatar and CreateVIP dereference it.
	/// </summary>
	private static AvatarManager self = null;
	/// <summary>
	/// Compared against the number of AvatarDataList records only, so visitors and other
	/// unregistered avatars do not count toward it.
	/// </summary>
	public const int MAX_AVATAR = 1000;
	
	private const int POOL_INIT_AVATAR = 10;
	public GameObject avatarPrefab = null;
	public AudioClip seAddFloor = null;
	/// <summary>
	/// GenerateAvatarName also reads this map to reject keys that are already taken.
	/// </summary>
	public static Dictionary<string, AvatarData> AvatarDataList = new Dictionary<string, AvatarData>();
	public static Dictionary<string, AvatarController> AvatarList = new Dictionary<string, AvatarController>();
	
	public static AvatarManager Instance
	{
		get {
			return self;
		}
	}

	public static void ClearDataList()
	{
		AvatarDataList.Clear();
	}
	
	public static AvatarData GetAvatarData(string key)
	{
		if (!AvatarDataList.ContainsKey(key)) return null;
		
		return AvatarDataList[key];
	}
	
	public static int AvatarCount
	{
		get
		{
			return AvatarDataList.Count;
		}
	}
	
	/// <summary>
	/// With 999 records one more resident can be added; with 1000 AddAvatar returns false.
	/// </summary>
	public static bool IsAddAvatar()
	{
		return AvatarDataList.Count < MAX_AVATAR;
	}
	

	public static void ClearAvatarList()
	{
		AvatarList.Clear();
	}
	
	public static AvatarController GetAvatarController(string key)
	{
		if(!AvatarList.ContainsKey(key)) return null;

		return AvatarList[key];
	}
	
	/// <summary>
	/// Returns null for an unknown key, and RemoveAvatar uses that to skip keys that have no live
	/// controller.
	/// </summary>
	public static GameObject GetAvatar(string key)
	{
		if(!AvatarList.ContainsKey(key)) return null;
		
		return AvatarList[key].AvatarGameObject;
	}
	
	void Awake()
	{
		if (self == null) {
			self = this;
		}
		
		// オブジェクトプールマネージャーを有効化
		ObjectPoolManager.EnablePoolManager();
		
		// オブジェクトプールに予め生成しておくオブジェクト
		ObjectPoolManager.PrePooled(avatarPrefab, POOL_INIT_AVATAR);
	}
	
  	/// <summary>
  	/// Pooled objects are taken from ObjectPoolManager and go back through DestroyPooled;
  	/// CreateVisitor passes false to get a plain Instantiate copy instead.
  	/// </summary>
  	public static GameObject CreateAvatarObject (GameObject prefab, bool isPool = true)
	{
  		GameObject obj = null;
  		if (isPool) {
  			obj = ObjectPoolManager.CreatePooled(prefab);
  		} else {
	  		// Instantiate the object
	    	obj = Object.Instantiate(prefab) as GameObject;
  		}
    	
    	return obj;
	}
 
	/// <summary>
	/// Does nothing once the business tutorial is finished. Otherwise the first unfinished step of
	/// t_Staff1, t_Staff2 and t_Staff3 forces Food and Entertainment to 9, 8 or 7 and Service and
	/// Retail to 0. When isFinish is true that step is also marked finished, so three residents
	/// added in a row get 9, then 8, then 7.
	/// </summary>
	private static void TutorialAvatar(AvatarData avatarData, bool isFinish)
	{
		if (TutorialManager.IsFinishBusinessTutorial()) {
			return;
		}
		
		string tutorialId = string.Empty;
		if (!TutorialManager.IsFinish("t_Staff1")) {
			avatarData.Food = 9;
			avatarData.Entertainment = 9;
			avatarData.Service = 0;
			avatarData.Retail = 0;
			avatarData.FavoriteIndustry = (int)FloorData.EIndustryType.eFood;
			tutorialId = "t_Staff1";
		} else if (!TutorialManager.IsFinish("t_Staff2")) {
			avatarData.Food = 8;
			avatarData.Entertainment = 8;
			avatarData.Service = 0;
			avatarData.Retail = 0;
			avatarData.FavoriteIndustry = (int)FloorData.EIndustryType.eFood;
			tutorialId = "t_Staff2";
		} else if (!TutorialManager.IsFinish("t_Staff3")) {
			avatarData.Food = 7;
			avatarData.Entertainment = 7;
			avatarData.Service = 0;
			avatarData.Retail = 0;
			avatarData.FavoriteIndustry = (int)FloorData.EIndustryType.eFood;
			tutorialId = "t_Staff3";
		}
		if (isFinish) {
			TutorialManager.Finish(tutorialId);
		}
	}
	
	/// <summary>
	/// Returns false when the cap is reached or the resident cannot be built. It returns true
	/// otherwise, including when only a visitor is shown. A resident is created only when
	/// targetFloor is a residential floor whose IsStay is true.
	/// </summary>
	public bool AddAvatar(int targetFloor, bool isSNS = false, bool isTutorial = false, string snsId = "")
	{
  		GameObject obj = null;
		bool isVisitorOnly = true;
		
		FloorData floorData = FloorManager.GetFloorData(targetFloor);
		if (IsAddAvatar()) {
  			if (floorData != null && floorData.IsResidential()) {
  				ResidentialFloorData data = (ResidentialFloorData)floorData;
  				if (data.IsStay()) {
  					isVisitorOnly = false;
  				}
  			}
		} else {
			return false;
		}
		
		// For a resident, the steps run in this order: build the object, generate the data and
		// key, place the avatar on the floor, register it, set up the controller, then persist it.
		if (!isVisitorOnly) {
			string key = null;
	    	obj = CreateAvatarObject(avatarPrefab);
	    	AvatarController controller = obj.GetComponent<AvatarController>();
	    	if(controller == null) return false;
			AvatarData data = null; 
	    	if (isSNS) {
	    		data = SNSController.GenerateSNSAvatar(controller, snsId);
	    		key = snsId;
	    	} else {
	    		// GenerateAvatar fills key through ref with a name-based key that is absent from
	    		// AvatarDataList.
	    		data = GenerateAvatar(controller, ref obj, ref key, 0);
	    	}
			if (data == null) return false;
			TutorialAvatar(data, true);
			// BelongFloor returns the avatar's slot on the floor, which is stored in the record
			// and later used by InitPosition.
			int localOrder = FloorManager.BelongFloor(targetFloor, key, obj);
			data.LocalOrderInFloor = localOrder;
			data.InvolvedFloor = targetFloor;
			data.DrawingFloor = targetFloor;
			data.DataKey = key;
			
			// Dictionaryに追加
			AvatarDataList.Add(key, data);
			
			// Both this record's Add and AvatarList.Add below throw if the key is already present.
			controller.Setup(key, data, false, "Default");
			controller.PlayAnimation("wait", true, 1f, WrapMode.Loop);
			controller.InitPosition(localOrder);
			AvatarList.Add(key, controller);
			if (isSNS) {
				controller.ShowSNS(data.FacebookId, data.TwitterId);
			}
			
			// Runs only after both dictionaries hold the key, so the stored record matches the
			// in-memory one.
			CrazyTowerDatabaseHelper.Instance.InsertAvatarInfo(data);
			BriterenSoundManager.playSe(seAddFloor, 1f, 1f, false);
		} else {
			// The visitor is a pooled object with an empty goods image name, and no reference to
			// it is kept here.
			obj = CreateAvatarObject(avatarPrefab);
			if (obj != null) {
				AvatarController ac = obj.GetComponent<AvatarController>();
				if (ac != null) {
					ac.SetVisitor(string.Empty, false);
				}
			}
		}
		
		return true;
	}
	
  	/// <summary>
  	/// Not pooled. Returns null when the object or its AvatarController is missing.
  	/// </summary>
  	public AvatarController CreateVisitor(string goodsImgName, bool isCrazyMenu)
	{
		GameObject obj = CreateAvatarObject(avatarPrefab, false);
		if (obj != null) {
			AvatarController ac = obj.GetComponent<AvatarController>();
			if (ac != null) {
				ac.SetVisitor(goodsImgName, isCrazyMenu);
				return ac;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Rebuilds one saved resident. Jobless avatars are drawn on InvolvedFloor; employed ones are
	/// drawn on WorkFloor, and their WorkIndustry is refreshed from that floor's data.
	/// </summary>
	private void AddAvatar(string key, AvatarData avatarData)
	{
		GameObject newAvatarObject = CreateAvatarObject(avatarPrefab);
		if (newAvatarObject == null) return;
		AvatarController controller = newAvatarObject.GetComponent<AvatarController>();
		int targetFloor = avatarData.InvolvedFloor;
		if (!avatarData.IsJobless()) {
			FloorData fd = FloorManager.GetFloorData(avatarData.WorkFloor);
			if (fd != null) {
				avatarData.WorkIndustry = fd.IndustryType;
			}
			targetFloor = avatarData.WorkFloor;
		}
		
  		avatarData.DrawingFloor = targetFloor;
		
		// Parented under the target floor before Setup, so the following position and animation
		// calls act within that floor.
		newAvatarObject.transform.parent = FloorManager.GetFloorTransform(targetFloor);
		controller.Setup(key, avatarData, false, "Default");
		controller.BuildAvatar(avatarData, true);
		if (avatarData.IsNormal) {
			// Display names are rebuilt only for normal avatars with no Facebook or Twitter id;
			// SNS avatars show their SNS badge instead.
			if (string.IsNullOrEmpty(avatarData.FacebookId) && string.IsNullOrEmpty(avatarData.TwitterId)) {
				if (!string.IsNullOrEmpty(avatarData.LastNameId) && !string.IsNullOrEmpty(avatarData.FirstNameId)) { 
					// A JP-culture last name puts the last name first in AvatarNameJ; otherwise
					// the first name comes first. AvatarNameE always puts the first name first.
					if (AvatarLibrary.GetAvatarName(avatarData.LastNameId).NameCul == "JP") {
						avatarData.AvatarNameJ = AvatarLibrary.GetAvatarName(avatarData.LastNameId).NameJPN + " " + AvatarLibrary.GetAvatarName(avatarData.FirstNameId).NameJPN;
					} else {
						avatarData.AvatarNameJ = AvatarLibrary.GetAvatarName(avatarData.FirstNameId).NameJPN + " " + AvatarLibrary.GetAvatarName(avatarData.LastNameId).NameJPN;
					}
					avatarData.AvatarNameE= AvatarLibrary.GetAvatarName(avatarData.FirstNameId).NameENG + " " + AvatarLibrary.GetAvatarName(avatarData.LastNameId).NameENG;
				}
			} else {
				controller.ShowSNS(avatarData.FacebookId, avatarData.TwitterId);
			}
		}
		// The AvatarList.Add that follows throws on a key already present, which is why
		// RestoreAvatar clears the list first.
		controller.InitPosition(avatarData.LocalOrderInFloor);
		controller.PlayAnimation("wait", true, 1f, WrapMode.Loop);
		
		// Dictionaryに追加
		AvatarList.Add(key, controller);
	}
	
	/// <summary>
	/// AddAvatar changes only fields of each record and never the dictionary, so enumerating Keys
	/// stays valid. Tension is recalculated after every controller exists.
	/// </summary>
	public void RestoreAvatar()
	{
		ClearAvatarList();
		
		foreach(string key in AvatarDataList.Keys)
		{
			AddAvatar(key, AvatarDataList[key]);
		}
		UpdateTension();
	}
	
	/// <summary>
	/// Builds a random avatar that is not stored in either dictionary. Tutorial stats are applied
	/// without finishing the step. A gender of 0 lets GenerateAvatar choose one.
	/// </summary>
	public static GameObject CreateAvatar(bool isElevator, int gender = 0)
	{
		GameObject newAvatarObject = CreateAvatarObject(Instance.avatarPrefab);
		AvatarController avatarCtrl = newAvatarObject.GetComponent<AvatarController>();
	    string key = null;
		AvatarData avatarData = GenerateAvatar(avatarCtrl, ref newAvatarObject, ref key, gender);
		TutorialAvatar(avatarData, false);
		avatarCtrl.Setup(key, avatarData, true, "Default");
		if (isElevator) {
		    avatarCtrl.PlayAnimation("ride", false, 1f, WrapMode.Loop);
		} else {
		    avatarCtrl.PlayAnimation("wait", false, 1f, WrapMode.Loop);
		}
		
		return newAvatarObject;
	}
	
	/// <summary>
	/// Logs an error and returns null for an unknown VIP name; the key passed to Setup is the VIP's
	/// AvatarId.
	/// </summary>
	public static GameObject CreateVIP(string vipName, bool isRideElevator)
	{
		AvatarData data = VIPLibrary.GetData(vipName);
		if (data == null) {
			Debug.LogError("Missing VIP Data: "+vipName);
			return null;
		}
		
    	GameObject newAvatarObject = CreateAvatarObject(Instance.avatarPrefab);
		AvatarController avatarCtrl = newAvatarObject.GetComponent<AvatarController>();
		avatarCtrl.SetSprite(data, Color.white, true);
		avatarCtrl.Setup(data.AvatarId, data, true, "Default");
		if (isRideElevator) {
		    avatarCtrl.PlayAnimation("ride", false, 1f, WrapMode.Loop);
		} else {
		    avatarCtrl.PlayAnimation("dash", false, 1f, WrapMode.Loop);
		}
		
		return newAvatarObject;
	}

	private static AvatarData GenerateAvatar(AvatarController avatarCtrl, ref GameObject avatarObject, ref string key, int gender = 0)
	{
		// Range(1, 100) on ints yields 1 to 99, so when gender is 0, values 1 to 19 give gender 1
		// (19 in 99), 20 to 59 give 2 (40 in 99) and 60 to 99 give 3 (40 in 99).
		int rate = UnityEngine.Random.Range(1, 100);
		if (gender != 0) {
			// A gender asked for by the caller is kept.
		} else if (rate < 20) {
			gender = 1;
		} else if (rate < 60) {
			gender = 2;
		} else if (rate < 100) {
			gender = 3;
		} else {
			gender = 1;
		}
		
		AvatarData avatarData = new AvatarData();
		
		key = GenerateAvatarName(avatarData, gender);
		
		AvatarBodyData body = (AvatarBodyData)AvatarPartsManager.Instance.RandomParts(2, gender, true);
		AvatarHeadData head = (AvatarHeadData)AvatarPartsManager.Instance.RandomParts(1, gender, true);
		avatarData.InitSetting();
		avatarData.Setup(body);
		avatarData.HeadId = head.Id;
		avatarData.AvatarId = body.Id;
		avatarCtrl.BuildAvatar(avatarData, false);
		
		// Read after BuildAvatar so that the record keeps the colour the controller chose.
		avatarData.DressColor = avatarCtrl.DressColor;
		
		AvatarEquipmentData equip = null;
		// Range(0, 2) returns 0 or 1, so each of the two extra equipment parts is added
		// independently with even odds.
		if (UnityEngine.Random.Range(0, 2) == 1) {
			equip = (AvatarEquipmentData)AvatarPartsManager.Instance.RandomParts(3, gender, true);
			avatarCtrl.EquipParts(equip);
			avatarData.SetupParts(equip);
		}
		if (UnityEngine.Random.Range(0, 2) == 1) {
			equip = (AvatarEquipmentData)AvatarPartsManager.Instance.RandomParts(4, gender, true);
			avatarCtrl.EquipParts(equip);
			avatarData.SetupParts(equip);
		}
	
		return avatarData;
	}
	
	/// <summary>
	/// Returns the avatar key, which is lastNameId followed by firstNameId. The format "{0:1000}"
	/// writes a literal 1 and then three padded digits, so 42 becomes "1042". With "0000", 42
	/// becomes "0042". Picking repeats until both names share a culture and the key is unused.
	/// </summary>
	private static string GenerateAvatarName(AvatarData avd, int gender)
	{
		string key = string.Empty;
		string lastNameId = string.Empty;
		string firstNameId = string.Empty;
		
		AvatarName firstName = null;
		AvatarName lastName = null;
		bool isUnique = false;
		while (!isUnique) {
			
			int nameIndex = 0;
			
			// Gender 1 draws last names from NameRange[1] with the 1 prefix; all other genders use
			// NameRange[0] with zero padding.
			if (gender == 1) {
				nameIndex = UnityEngine.Random.Range(0, AvatarLibrary.NameRange[1]);
				lastNameId = string.Format("{0:1000}", nameIndex);
			} else {
				nameIndex = UnityEngine.Random.Range(0, AvatarLibrary.NameRange[0]);
				lastNameId = string.Format("{0:0000}", nameIndex);
			}
			
			// Each gender draws from its own first-name table. For example, gender 2 with index 7
			// gives "3007".
			switch (gender) {
			case 1:
				nameIndex = UnityEngine.Random.Range(0, AvatarLibrary.NameRange[2]);
				firstNameId = string.Format("{0:2000}", nameIndex);
				break;
				
			case 2:
				nameIndex = UnityEngine.Random.Range(0, AvatarLibrary.NameRange[3]);
				firstNameId = string.Format("{0:3000}", nameIndex);
				break;
				
			case 3:
				nameIndex = UnityEngine.Random.Range(0, AvatarLibrary.NameRange[4]);
				firstNameId = string.Format("{0:4000}", nameIndex);
				break;
			default:
				// An unknown gender is switched to 1 for the next pass, and firstNameId keeps its
				// previous value during this pass.
				Debug.LogWarning("None Gender Update Unknow: "+gender);
				gender = 1;
				break;
			}
			
			firstName = AvatarLibrary.GetAvatarName(firstNameId);
			lastName = AvatarLibrary.GetAvatarName(lastNameId);
			// A pair is accepted only when both names share a culture. For example, "1042" and
			// "2007" give the key "10422007", which is kept only if no record already uses it.
			if (firstName.NameCul == lastName.NameCul) {
				key = lastNameId + firstNameId;
				if (!AvatarDataList.ContainsKey(key)) {
					isUnique = true;
				}
			}
		}
		
		avd.FirstNameId = firstNameId;
		avd.LastNameId = lastNameId;
		if (AvatarLibrary.GetAvatarName(lastNameId).NameCul == "JP") {
			avd.AvatarNameJ = lastName.NameJPN + " " + firstName.NameJPN;
		} else {
			avd.AvatarNameJ = firstName.NameJPN + " " + lastName.NameJPN;
		}
		avd.AvatarNameE= firstName.NameENG + " " + lastName.NameENG;
		
		return key;
	}
	

	/// <summary>
	/// The indexer throws KeyNotFoundException for an unregistered id. A null parent keeps the
	/// current parent, and the avatar is marked as out of the elevator.
	/// </summary>
	public static void ChangeFloor(string avatarId, int order, Transform parent)
	{
		AvatarController ctrl = AvatarList[avatarId];
		
		if (parent != null) {
			ctrl.Parent = parent;
		}
		ctrl.InitPosition(order);
		ctrl.PlayAnimation("wait", true, 1f, WrapMode.Loop);
		ctrl.IsInElevator = false;
	}
	

     /// <summary>
     /// Acts only when a live controller exists. The object goes back to the pool and the key
     /// leaves both dictionaries.
     /// </summary>
     public static void RemoveAvatar(string key)
     {
	    GameObject avatar = GetAvatar(key);
	     if (avatar != null) {
			ObjectPoolManager.DestroyPooled(avatar, true);
	     	AvatarDataList.Remove(key);
			AvatarList.Remove(key);
	     }
     }
     
     /// <summary>
     /// True as soon as any non-null record is normal; false for an empty list.
     /// </summary>
     public static bool IsNormalAvatar()
     {
     	foreach (AvatarData a in AvatarDataList.Values) {
     		if (a != null && a.IsNormal) {
     			return true;
     		}
     	}
     	return false;
     }
     
     /// <summary>
     /// Each record adds (InvolvedFloor - FloorManager.FloorOffset) * 50. For example, floor 15 gives
     /// (15 - 10) * 50 = 250, and floors below 10 lower the total.
     /// </summary>
     public static int CalcHouseRent()
     {	
     	int rent = 0;
     	foreach(AvatarData a in AvatarDataList.Values)
     	{
     		if (a != null) {
     			int floorSeq = a.InvolvedFloor - FloorManager.FloorOffset;
     			rent += floorSeq*50;
     		}
     	}
     	
     	return rent;
     }

	public static void UpdateTension()
	{
		foreach(AvatarData a in AvatarDataList.Values)
		{
			if (a != null) {
				a.UpdateTension();
			}
		}
	}
	
	/// <summary>
	/// Matches on DrawingFloor, the floor where the avatar is shown, rather than InvolvedFloor.
	/// </summary>
	public static void FloorTensionUp(int floor)
	{
		foreach(AvatarData a in AvatarDataList.Values)
		{
			if (a != null && a.DrawingFloor == floor) {
				a.SuperHighTension();
			}
		}
	}
	
	public static void AllSuperHighTension()
	{
		foreach(AvatarData a in AvatarDataList.Values)
		{
			if (a != null) {
				a.SuperHighTension();
			}
		}
	}
	
	public static void AllTensionDown()
	{
		foreach(AvatarData a in AvatarDataList.Values)
		{
			if (a != null) {
				a.TensionDown();
			}
		}
	}
	
	/// <summary>
	/// Counts records whose Tension equals the given value exactly; null records are skipped.
	/// </summary>
	public static int CountTension(int tension)
	{
		int count = 0;
		foreach(AvatarData a in AvatarDataList.Values)
		{
			if (a != null && a.Tension == tension) {
				count++;
			}
		}
		return count;
	}
}
