using UnityEngine;
using System;

/// <summary>
/// A resident's record: names, skills, flat and job, mood (tension) and worn parts. Floors are
/// floor numbers (10 + sequence); the job is kept by the shop floors (WorkFloor 0: jobless).
/// </summary>
public class AvatarData : AvatarParts
{
	public enum ETension
	{
		eLow = 0,
		eNormal = 1,
		eHigh = 2,
		eHighMax = 3,
	}

	// AvatarType values
	public const int TypeNormal = 0;
	public const int TypeLover = 1;
	// game seconds for the mood to take one step back toward normal
	public const int TensionStepSeconds = 600;

	public string AvatarId { get; set; }
	public string DataKey { get; set; }
	public string AvatarNameJ { get; set; }
	public string AvatarNameE { get; set; }
	public string LastNameId { get; set; }
	public string FirstNameId { get; set; }
	public string FacebookId { get; set; }
	public string TwitterId { get; set; }
	public int AvatarType { get; set; }
	public int Gender { get; set; }
	public int MaxCraziness { get; set; }

	public int Food { get; set; }
	public int Entertainment { get; set; }
	public int Service { get; set; }
	public int Retail { get; set; }
	public int FavoriteIndustry { get; set; }

	public int LocalOrderInFloor { get; set; }
	public int InvolvedFloor { get; set; }
	int drawingFloor;

	// the floor the avatar is drawn on: the work floor while employed
	public int DrawingFloor
	{
		get { return IsJobless() ? drawingFloor : WorkFloor; }
		set { drawingFloor = value; }
	}

	// the shop floor whose clerk list holds this resident, or 0
	public int WorkFloor
	{
		get { return FloorManager.GetWorkFloor( DataKey ); }
	}

	public int WorkIndustry { get; set; }

	public int Tension { get; set; }
	public DateTime TensionTime { get; set; }

	// the name in the game's language
	public string AvatarName
	{
		get { return LibraryManager.self.GetLanguage() ? AvatarNameJ : AvatarNameE; }
	}

	public bool IsNormal
	{
		get { return AvatarType == TypeNormal; }
	}

	public bool IsLover
	{
		get { return AvatarType == TypeLover; }
	}

	public bool IsJobless()
	{
		return WorkFloor == 0;
	}

	// skills 1 to 9, a favourite industry 1 to 4, normal mood
	public void InitSetting()
	{
		Food = UnityEngine.Random.Range( 1, 10 );
		Entertainment = UnityEngine.Random.Range( 1, 10 );
		Service = UnityEngine.Random.Range( 1, 10 );
		Retail = UnityEngine.Random.Range( 1, 10 );
		FavoriteIndustry = UnityEngine.Random.Range( 1, 5 );
		Tension = ( int )ETension.eNormal;
		TensionTime = FloorManager.Now;
	}

	public void Setup( AvatarBodyData body )
	{
		BodyId = body.BodyId;
		BodyId2 = body.BodyId2;
		LeftArmId = body.LeftArmId;
		LeftArmId2 = body.LeftArmId2;
		RightArmId = body.RightArmId;
		RightArmId2 = body.RightArmId2;
		LeftLegId = body.LeftLegId;
		LeftLegId2 = body.LeftLegId2;
		RightLegId = body.RightLegId;
		RightLegId2 = body.RightLegId2;
		IsBody2SkinColor = body.IsBody2SkinColor;
	}

	// wears the part (null: nothing changes)
	public void SetupParts( AvatarPartsData parts )
	{
		if( parts is AvatarHeadData ) {
			HeadId = parts.Id;
			SkinColor = ( ( AvatarHeadData )parts ).RGBColor;
		}
		else if( parts is AvatarBodyData ) {
			Setup( ( AvatarBodyData )parts );
		}
		else if( parts is AvatarEquipmentData ) {
			switch( ( ( AvatarEquipmentData )parts ).Slot ) {
				case "DecoH": DecoH = parts.Id; break;
				case "DecoB": DecoB = parts.Id; break;
				case "WeaponL": WeaponL = parts.Id; break;
				case "WeaponR": WeaponR = parts.Id; break;
			}
		}
	}

	// the mood goes one step back toward normal for every TensionStepSeconds passed
	public void UpdateTension()
	{
		DateTime now = FloorManager.Now;
		int steps = ( int )( ( now - TensionTime ).TotalSeconds / TensionStepSeconds );
		if( steps <= 0 ) {
			return;
		}
		int normal = ( int )ETension.eNormal;
		if( Tension > normal ) {
			Tension = Mathf.Max( normal, Tension - steps );
		}
		else if( Tension < normal ) {
			Tension = Mathf.Min( normal, Tension + steps );
		}
		TensionTime = TensionTime.AddSeconds( steps * TensionStepSeconds );
	}

	public void SuperHighTension()
	{
		Tension = ( int )ETension.eHighMax;
		TensionTime = FloorManager.Now;
		CrazyTowerDatabaseHelper.Instance.InsertAvatarInfo( this );
	}

	public void TensionDown()
	{
		Tension = Mathf.Max( ( int )ETension.eLow, Tension - 1 );
		TensionTime = FloorManager.Now;
		CrazyTowerDatabaseHelper.Instance.InsertAvatarInfo( this );
	}

	// "tension0" (low) to "tension3" (top); isSmall adds "_s"
	public string GetTensionIconImageName( bool isSmall )
	{
		return "tension" + Tension + ( isSmall ? "_s" : string.Empty );
	}
}
